namespace TeltaTro.RasterEngine.UI.Helpers
{
    using TeltaTro.RasterEngine.UI.Preferences;

    /// <summary>
    /// The raster preferences the add-in's commands read, from the user's preferences file.
    /// </summary>
    public static class PreferenceProvider
    {
        /// <summary>
        /// How the raster panels open: docked or floating.
        /// </summary>
        public static WindowMode WindowMode
        {
            get { return PreferenceManager.GetPreferences().Windows.WindowMode; }
        }

        /// <summary>
        /// Whether the map keeps its scale when a docked panel opens.
        /// </summary>
        public static bool IsPreserveMapScale
        {
            get { return PreferenceManager.GetPreferences().Windows.PreserveScale; }
        }

        /// <summary>
        /// Whether the colour button shows the name of the active colour table.
        /// </summary>
        public static bool ShowColorNameEnabled
        {
            get { return PreferenceManager.GetPreferences().Display.ShowColorName; }
        }
    }
}
