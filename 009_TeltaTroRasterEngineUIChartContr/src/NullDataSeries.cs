using System.Windows;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ChartControl
{ 
      /// <summary>
      /// A placeholder series with zero extents and no visual.
      /// </summary>
      public class NullDataSeries : DataSeries
        {
            public NullDataSeries()
            {
                this.SeriesLabel = Strings.ResourceManager.GetString("CrossSection_DataSerise_Label");
                MinX = 0;
                MaxX = 0;
                MinY = 0;
                MaxY = 0;
                // Visual stays null because RenderVisual below does nothing, so callers must allow
                // a null Visual.
                Visual = null;
            }

            /// <summary>
            /// Applies the coefficients to the DrawingVisual offset to minimize the necessity for
            /// redrawing the data points when the only change is panning.
            /// </summary>
            public override void OffsetVisual()
            {
            }

            protected override void RenderVisual(Chart chart)
            {

            }
        }
}
