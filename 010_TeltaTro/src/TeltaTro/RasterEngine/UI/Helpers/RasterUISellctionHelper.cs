/*
 * Holds a rectangular selection as four plain bounds and converts it to a RasterEnvelope, passing
 * the values through unchanged.
 */
namespace TeltaTro.RasterEngine.UI.Helpers
{
    using Common;
    public class RasterUISellctionHelper
    {
        public double XMin { get; set; }

        public double YMin { get; set; }

        public double XMax { get; set; }

        public double YMax { get; set; }


        public RasterUISellctionHelper(double xMin, double yMin, double xMax, double yMax)
        {
            this.XMin = xMin;
            this.XMax = xMax;
            this.YMin = yMin;
            this.YMax = yMax;
        }

        public RasterUISellctionHelper()
        {
        }

        /// <summary>
        /// Copies the bounds into a new envelope in min-x, min-y, max-x, max-y order; it does not
        /// check that each minimum is below its maximum, and a null argument throws.
        /// </summary>
        public static RasterEnvelope ConvertRasterUISelToRasterEnvelop(RasterUISellctionHelper rasterUIObject)
        {
            double xMin = rasterUIObject.XMin;
            double xMax = rasterUIObject.XMax;
            double yMin = rasterUIObject.YMin;
            double yMax = rasterUIObject.YMax;
            RasterEnvelope envelope = new RasterEnvelope(xMin, yMin, xMax, yMax);
            return envelope;
        }
    }
}
