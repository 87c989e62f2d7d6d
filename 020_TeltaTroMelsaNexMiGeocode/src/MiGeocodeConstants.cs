namespace TeltaTro.MelsaNex.MiGeocode
{
    /// <summary>
    /// Values of the request constraints that are sent as numbers
    /// (IGeocodeConstraints.DictionaryUsage, IGeocodeConstraints.GeocodeType).
    /// </summary>
    public static class MiGeocodeConstants
    {
        /// <summary>Which user dictionaries the geocoder matches against.</summary>
        public enum DictionaryStyle
        {
            UseNoDictionary,
        }

        /// <summary>The kind of geocoding asked for.</summary>
        public enum GeocodeType
        {
            Normal,
        }
    }
}
