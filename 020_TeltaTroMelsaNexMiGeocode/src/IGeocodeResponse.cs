/*
 * One geocoded candidate: the matched address parts, the match and result codes, and a coordinate
 * with its spatial reference.
 */
#pragma warning disable 1591
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.MiGeocode
{
    public interface IGeocodeResponse
    {
        string AddressLine1 { get; set; }
        string AddressLine2 { get; set; }

        string CountrySubdivision { get; set; }

        string CountrySecondarySubdivision { get; set; }

        string Municipality { get; set; }

        string MunicipalitySubdivision { get; set; }

        string FormattedAddress { get; set; }
        
        string PostalCode { get; set; }

        string SecondaryPostalCode { get; set; }

        string PlaceName { get; set; }

        string ResultCode { get; set; }

        string Country { get; set; }

        string MatchCode { get; set; }

        bool IsCloseMatch { get; set; }

        /// <summary>
        /// X and Y are only meaningful in the reference system named by SrsName.
        /// </summary>
        double X { get; set; }

        double Y { get; set; }

        string SrsName { get; set; }

        string InputKeyValue { get; set; }

        /// <summary>
        /// Holds server-specific outputs, matching the CustomOutputFields reported by capabilities.
        /// </summary>
        Dictionary<string, string> AdditionalFields { get; set; } 
    }
}
#pragma warning restore 1591
