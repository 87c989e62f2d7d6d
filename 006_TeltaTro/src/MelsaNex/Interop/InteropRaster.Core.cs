using System;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>Called when the core's raster adjustment dialog closes: OK or not, and the translucency set.</summary>
    public delegate void RasterFinishHandler(bool bOK, short sAlpha);

    /// <summary>Called just before the core's raster adjustment dialog closes its window.</summary>
    public delegate void RasterBeforeWindowCloseHandler();

    /// <summary>
    /// The half of InteropRaster that hands a raster layer's image styles to the core: its
    /// translucency, and the colour adjustment dialog the core shows for it.
    /// </summary>
    public partial class InteropRaster
    {
        /// <summary>
        /// Shows the core's adjustment dialog for the layer's image styles; the handlers are
        /// called as it closes. False when the core shows none.
        /// </summary>
        public static bool ShowAdjustStylesDialog(UIntPtr hViewLayer, ImageStylesWrapper imageStyles, short sAlpha, RasterFinishHandler onFinish,
            RasterBeforeWindowCloseHandler onBeforeWindowClose, UIntPtr hOwner, UIntPtr mapId, int layerId)
        {
            _hViewLayer = hViewLayer;
            _imageStylesWrapper = imageStyles;
            _finishCallback = onFinish;
            _beforeWindowCloseCallback = onBeforeWindowClose;
            return Module1.ShowRasterAdjustDialog(hViewLayer, imageStyles.FHandle, sAlpha, hOwner) != 0;
        }

        /// <summary>The translucency (0 to 100) of the layer's image styles.</summary>
        public static void SetRasterTranslucency(UIntPtr hViewLayer, ImageStylesWrapper imageStyles, short sAlpha)
        {
            Module1.SetImageStylesTranslucency(imageStyles.FHandle, sAlpha);
        }

        public static short GetRasterTranslucency(ImageStylesWrapper imageStyles)
        {
            return Module1.GetImageStylesTranslucency(imageStyles.FHandle);
        }
    }
}
