// Stand-in for the raster engine's common types (TeltaTro.RasterEngine.Common): only the members
// the tree calls.
namespace TeltaTro.RasterEngine.Common
{
    /// <summary>The kind of values a raster field holds.</summary>
    public enum RasterFieldType
    {
        Continuous,
        Classified,
        Image,
        ImagePalette,
        Color,
        Mixed,
        R32,
    }

    /// <summary>The kind of values a raster band holds.</summary>
    public enum RasterBandType
    {
        Undefined,
        Numeric,
    }

    /// <summary>How the fields and bands of an output are chosen.</summary>
    public enum FieldBandFilterMode
    {
        UserSelection,
        MultiField,
        MultiBand,
        SingleBand,
    }

    /// <summary>A rectangle in raster coordinates.</summary>
    public class RasterEnvelope
    {
        public RasterEnvelope(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public double XMin { get; private set; }

        public double YMin { get; private set; }

        public double XMax { get; private set; }

        public double YMax { get; private set; }
    }
}
