namespace TeltaTro.RasterEngine.UI.Helpers
{
    /// <summary>
    /// The pages of the raster help collection (miraster.qhc) by topic.
    /// </summary>
    public static class HelpTopicProvider
    {
        private const string HelpPageFormat = "qthelp://miraster/doc/help/{0}/{0}.html";

        /// <summary>
        /// The page of the topic; topics with no page of their own open the introduction.
        /// </summary>
        public static string GetHelpTopicUrl(HelpTopic topic)
        {
            switch (topic)
            {
                case HelpTopic.HelpPreferences:
                    return string.Format(HelpPageFormat, "preferences");
                default:
                    return string.Format(HelpPageFormat, "introduction");
            }
        }
    }
}
