namespace TeltaTro.RasterEngine.UI.Helpers
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Teltatro.MelsaNex.Help;

    /// <summary>
    /// Help, icons and the host's folder for the raster add-in.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Opens the help viewer (in the host's QT folder) at the page of the topic, from the help
        /// collection beside the add-in.
        /// </summary>
        public static void InvokeHelp(int helpTopicId)
        {
            var helpViewer = new HelpViewerInvoker(Path.Combine(GetHostApplicationDirectory(), "QT\\"));
            var helpCollection = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "miraster.qhc");
            if (!helpViewer.InvokeHelp(helpCollection, HelpTopicProvider.GetHelpTopicUrl((HelpTopic)helpTopicId), ""))
            {
                LogUtil.WriteLog(new InvalidOperationException(helpViewer.errMessage));
            }
        }

        /// <summary>
        /// The file of an icon of the add-in: the Images folder beside its assembly.
        /// </summary>
        public static Uri GetImagePathUri(string imageName)
        {
            var folder = Path.GetDirectoryName(typeof(Helper).Assembly.Location);
            return new Uri(Path.Combine(folder, "Images", imageName ?? ""));
        }

        /// <summary>
        /// The folder of the host's executable (the process the add-in runs in).
        /// </summary>
        public static string GetHostApplicationDirectory()
        {
            return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
        }
    }
}
