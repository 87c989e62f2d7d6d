/*
 * Plain settable implementation of the response contract, used to carry one geocoded candidate.
 */
#pragma warning disable 1591
using System.Collections.Generic;


namespace TeltaTro.MelsaNex.MiGeocode
{
    public class ManagedGeocodeResponse : IGeocodeResponse
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }

        public string CountrySubdivision { get; set; }
        public string CountrySecondarySubdivision { get; set; }
        public string Municipality { get; set; }
        public string MunicipalitySubdivision { get; set; }
        public string FormattedAddress { get; set; }
        public string PostalCode { get; set; }
        public string SecondaryPostalCode { get; set; }
        public string PlaceName { get; set; }

        public string ResultCode { get; set; }
        public string Country { get; set; }
        public string MatchCode { get; set; }
        public bool IsCloseMatch { get; set; }

        public double X { get; set; }
        public double Y { get; set; }

        public string SrsName { get; set; }
        public string InputKeyValue { get; set; }
        /// <summary>
        /// Stays null unless a caller assigns a dictionary.
        /// </summary>
        public Dictionary<string,string> AdditionalFields { get; set; }
    }
}
#pragma warning restore 1591
