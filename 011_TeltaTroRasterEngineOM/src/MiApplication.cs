using TeltaTro.RasterEngine.UI.Preferences;

namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// MiApplication class for Preference settings.
    /// </summary>
    public class MiApplication
    {
        /// <summary>
        /// Interface to control TeltaTro Pro from code.
        /// </summary>
        public static TeltaTro.Types.ITeltaTroPro MiApp;

        /// <summary>
        /// Interface to TeltaTro Pro events.
        /// </summary>
        public static TeltaTro.Events.ITeltaTroEvents MiAppEvents;

        /// <summary>
        /// Object of Preferences to Raster Files 
        /// </summary>
        public static RasterFilesPreferences MiRasterFilesPreferences = new RasterFilesPreferences();

        /// <summary>
        /// Object of Raster Preferences 
        /// </summary>
        public static Preferences MiPreferences = new Preferences();

        /// <summary>
        /// Backing field for ExceptionUtility; it stays null until the property is first read.
        /// </summary>
        private static ExceptionManager _exceptionManager;
        /// <summary>
        /// ExceptionManager Object to display exception and messages.
        /// </summary>
        public static ExceptionManager ExceptionUtility
        {
            // The manager is created lazily on first use; the null-coalescing check is not
            // synchronized across threads.
            get
            {
                // In the event that this is first time referenced, 
                // go ahead and initialize it.
                return _exceptionManager ?? (_exceptionManager = new ExceptionManager());
            }
        }
    }
}
