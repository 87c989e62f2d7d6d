#region Using directives

using System.Runtime.InteropServices;

#endregion

namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Provides access to TeltaTro Pro BingGeocode preferences.
    /// Also loads and saves the BingGeocode state in the pref file when requested.
    /// </summary>
    public class BingGeocodePrefs
    {
        #region Members

        /// <summary>
        /// ZoomToBestView has no assignment in the constructor, so it starts as the default bool
        /// value, false.
        /// </summary>
        private bool _bIsBGVisible;
        private bool _bZoomToBestView;

        #endregion

        #region Constructor

        /// <summary>
        /// Provides access to BingGeocode preferences
        /// </summary>
        public BingGeocodePrefs()
        {
            // The dockable window starts hidden.
            _bIsBGVisible = false;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Sets whether the Bing Geocode dockable window is visible or not
        /// </summary>
        [ProPreferenceAttribute(1)]
        public bool IsBGVisible
        {
            // U1 marshals the bool as a single byte for native callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _bIsBGVisible; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _bIsBGVisible = value; }
        }

        /// <summary>
        /// Sets whether Bing Geocode should automatically zoom to the best view of a found result.
        /// </summary>
        [ProPreferenceAttribute(2)]
        public bool ZoomToBestView
        {
            // The getter returns false until a value is set, since the constructor never assigns
            // this field.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _bZoomToBestView; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _bZoomToBestView = value; }
        }
        #endregion
    }
}
