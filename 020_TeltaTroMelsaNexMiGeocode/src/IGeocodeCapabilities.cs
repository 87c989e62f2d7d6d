/*
 * Describes what a geocoding server supports for one country: its custom input and output fields,
 * allowed geocode types and geocoder version.
 */
#pragma warning disable 1591

using System.Collections.Generic;

namespace TeltaTro.MelsaNex.MiGeocode
{
    public interface IGeocodeCapabilities
    {
        string Country { get; set; }
        List<ICustomIOParamsDetails> CustomInputFields { get; set; }
        List<ICustomIOParamsDetails> CustomOutputFields { get; set; }
        /// <summary>
        /// Holds the geocode type names as strings, unlike the integer GeocodeType on the
        /// constraints.
        /// </summary>
        List<string> AllowedGeocodeTypes { get; set; }
        string GeocoderVersion { get; set; }
    }
}
#pragma warning restore 1591
