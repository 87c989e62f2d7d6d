/*
 * Plain settable implementation of the capabilities contract.
 */
#pragma warning disable 1591
using System.Collections.Generic;


namespace TeltaTro.MelsaNex.MiGeocode
{
    public class ManagedGeocodeCapabilities : IGeocodeCapabilities
    {
        public string Country { get; set; }
        /// <summary>
        /// No list is created here, so each list stays null until a caller assigns one.
        /// </summary>
        public List<ICustomIOParamsDetails> CustomInputFields { get; set; }
        public List<ICustomIOParamsDetails> CustomOutputFields { get; set; }
        public List<string> AllowedGeocodeTypes { get; set; }

        public string GeocoderVersion { get; set; }
    }
}
#pragma warning restore 1591
