namespace TeltaTro.RasterEngine.UI.Helpers
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Logs the errors the raster add-in catches, to the trace listeners.
    /// </summary>
    public static class LogUtil
    {
        public static void WriteLog(Exception exception)
        {
            Trace.TraceError("Raster add-in: {0}", exception);
        }
    }
}
