/*
 * Holds static raster interop state shared across calls; OnBeforeRasterWindowClose runs the stored
 * close callback at most once, then clears it, so later calls do nothing until the field is set
 * again.
 */
using System;

using System.Windows.Forms;

using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropRaster
    {
        private static RasterFinishHandler _finishCallback;
        private static RasterBeforeWindowCloseHandler _beforeWindowCloseCallback;
		private static ImageStylesWrapper _imageStylesWrapper;
        private static UIntPtr _hRasterTable;
        private static UIntPtr _hViewLayer;
        private static string _strTempImageFileName;

        public static void OnBeforeRasterWindowClose()
        {
            if (_beforeWindowCloseCallback != null)
            {
                _beforeWindowCloseCallback();
            }
            _beforeWindowCloseCallback = null;
        }
    }
}
