/*
 * Address fields a caller fills in for one geocode request, plus custom fields keyed by name.
 */
#pragma warning disable 1591


using System.Collections.Generic;

namespace TeltaTro.MelsaNex.MiGeocode
{
    public interface IGeocodeRequest
    {
        string AddressLine1 { get; set; }
        string AddressLine2 { get; set; }

        string CountrySubdivision { get; set; }

        string CountrySecondarySubdivision { get; set; }

        string Municipality { get; set; }

        string MunicipalitySubdivision { get; set; }

        string PostalCode { get; set; }

        string SecondaryPostalCode { get; set; }

        string Country { get; set; }

        string PlaceName { get; set; }

        /// <summary>
        /// Holds values for the server-specific inputs that capabilities list as CustomInputFields.
        /// </summary>
        Dictionary<string, string> CustomFields { get; set; }
    }
}
#pragma warning restore 1591
