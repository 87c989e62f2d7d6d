/*
 * Three plain data classes carry a geocoding exchange: a request holding the parts of an input
 * address, a constraints object holding matching options and limits, and a response holding one
 * matched address with its coordinates and match details. Every property is virtual and only reads
 * or writes a private field with no checks, so subclasses can override them and callers may store
 * null or any value. The constructors seed the defaults: the request and response address strings
 * start empty, and the constraint flags start false with fixed numeric and unit defaults. The
 * dictionary fields start null in all three classes.
 */
using System.Collections.Generic;
using System.Linq;


namespace TeltaTro.MelsaNex.MiGeocode
{
    /// <summary>
    /// Fills IGeocodeRequest with one field for each address part; the caller sets the parts it
    /// knows and leaves the rest empty.
    /// </summary>
    public class GenericGeocodeRequest : IGeocodeRequest
    {
        public GenericGeocodeRequest()
        {
            // Every string starts empty, so reading a part that was never set returns "" rather
            // than null.
            _addressLine1 = "";
            _addressLine2 = "";
            _countrySubdivision = "";
            _countrySecondarySubdivision = "";
            _municipality = "";
            _municipalitySubdivision = "";
            _postalCode = "";
            _country = "";
            _secondaryPostalCode = "";
            _placeName = "";
        }

         #region Private attributes
         private string _addressLine1;
         private string _addressLine2;
         private string _countrySubdivision;
         private string _countrySecondarySubdivision;
         private string _municipality;
         private string _municipalitySubdivision;
         private string _postalCode;
         private string _country;
         private string _secondaryPostalCode;
         private string _placeName;
         /// <summary>
         /// Left unset by the constructor, so it stays null until the CustomFields setter assigns a
         /// dictionary.
         /// </summary>
         private Dictionary<string, string> _customFields;
         #endregion

         #region IGeocodeRequest Members
         /// <see cref="IGeocodeRequest.AddressLine1"/>
         public virtual  string AddressLine1 
         {
             // Returns "" until set; the setter keeps whatever it is given, null included.
             get { return _addressLine1; }
             set { _addressLine1 = value; }
         }

         /// <see cref="IGeocodeRequest.AddressLine2"/>
         public virtual  string AddressLine2 
         {
             // Follows the same pattern as AddressLine1: it starts empty and accepts any value.
             get { return _addressLine2; }
             set { _addressLine2 = value; }
         }

         /// <see cref="IGeocodeRequest.CountrySubdivision"/>
         /// <summary>
         /// The State the place is in.
         /// </summary>
         public virtual  string CountrySubdivision 
         {
             // Stored as given, with no check of its content or format.
             get { return _countrySubdivision; }
             set { _countrySubdivision = value; }
         }
         
         /// <see cref="IGeocodeRequest.CountrySecondarySubdivision"/>
         /// <summary>
          /// The county where the place is.
         /// </summary>
         public virtual  string CountrySecondarySubdivision 
         {
             // Empty by default; the setter stores the value unchanged.
             get { return _countrySecondarySubdivision; }
             set { _countrySecondarySubdivision = value; }
         
         }
         
         /// <see cref="IGeocodeRequest.Municipality"/>
         public virtual  string Municipality 
         {
             // Empty by default and stored without trimming or validation.
             get { return _municipality; }
             set { _municipality = value; }
         }
         
         /// <see cref="IGeocodeRequest.MunicipalitySubdivision"/>
         public virtual  string MunicipalitySubdivision 
         {
             // Empty by default; it is independent of Municipality and is not checked against it.
             get { return _municipalitySubdivision; }
             set { _municipalitySubdivision = value; }
         }
         
         /// <see cref="IGeocodeRequest.PostalCode"/>
         public virtual  string PostalCode 
         {
             // Kept as a string, so leading zeros and letters stay exactly as the caller supplied
             // them.
             get { return _postalCode; }
             set { _postalCode = value; } 
         }
         
         /// <see cref="IGeocodeRequest.Country"/>
         public virtual  string Country 
         {
             // Stored as given; no check is made of the country value's form.
             get { return _country; }
             set { _country = value; }
         }

         /// <see cref="IGeocodeRequest.SecondaryPostalCode"/>
         public virtual  string SecondaryPostalCode
         {
             // Starts empty and is kept apart from PostalCode; neither is derived from the other.
             get { return _secondaryPostalCode; }
             set { _secondaryPostalCode = value; }
         }

         /// <see cref="IGeocodeRequest.PlaceName"/>
         public virtual  string PlaceName
         {
             // Starts empty like the other request strings, while the response's PlaceName starts
             // null.
             get { return _placeName; }
             set { _placeName = value; }
         }

         /// <see cref="IGeocodeRequest.CustomFields"/>
         public virtual  Dictionary<string, string> CustomFields
         {
             // Returns null until assigned; the setter stores the dictionary reference itself, so
             // later changes the caller makes to that dictionary show through here.
             get { return _customFields; }
             set { _customFields = value; }
         }

         #endregion

    }

    /// <summary>
    /// Carries matching options for IGeocodeConstraints, with every option already holding a usable
    /// default.
    /// </summary>
    public class GenericGeocodeConstriants : IGeocodeConstraints
    {


        public GenericGeocodeConstriants()
        {
            // All fourteen flags start false, so a new instance asks for no strict matching and no
            // fallback.
            _closeMatchesOnly = false;
            _mustMatchAddressNumber = false;
            _mustMatchMainAddress = false;
            _mustMatchCountrySubdivision = false;
            _mustMatchCountrySecondarySubdivision = false;
            _mustMatchMunicipality = false;
            _mustMatchMunicipalitySubdivision = false;
            _mustMatchCountry = false;
            _mustMatchPostalCode = false;
            _mustMatchInput = false;
            _fallbackToPostal = false;
            _fallbackToGeographic = false;
            _useCASSRules = false;
            _mixedCase = false;
            // With these defaults, at most 2 candidates are requested, ranges and range units are
            // 0, and both offsets are 25 in FOOT_UNIT.
            _maxCandidates = 2;
            _maxRanges = 0;
            _maxRangeUnits = 0;
            _offsetFromCorner = 25;
            
            // Both offset units start from the same constant, so they agree until a caller changes
            // one of them.
            string footUnit = GenericGeocodeConstriants.FOOT_UNIT;
            _offsetFromCornerUnit = footUnit;
            _offsetFromStreet = 25;
            _offsetFromStreetUnit = footUnit;
            // The enum values are stored as ints because the properties are int-typed; callers
            // cast back to read them as DictionaryStyle or GeocodeType.
            _dictionaryUsage = (int)MiGeocodeConstants.DictionaryStyle.UseNoDictionary;
            _geocodeType = (int)MiGeocodeConstants.GeocodeType.Normal;
        }
        /// <summary>
        /// Being a const, its value is built into any code that uses it at compile time.
        /// </summary>
        public const string FOOT_UNIT = "ft";

        #region Private attributes
        private bool _closeMatchesOnly;
        private bool _mustMatchAddressNumber;
        private bool _mustMatchMainAddress;
        private bool _mustMatchCountrySubdivision;
        private bool _mustMatchCountrySecondarySubdivision;
        private bool _mustMatchMunicipality;
        private bool _mustMatchMunicipalitySubdivision;
        private bool _mustMatchCountry;
        private bool _mustMatchPostalCode;
        private bool _mustMatchInput;
        private bool _fallbackToPostal;
        private bool _fallbackToGeographic;
        private bool _useCASSRules;
        private bool _mixedCase;
        private int _maxCandidates;
        private int _maxRanges;
        private int _maxRangeUnits;
        private double _offsetFromCorner;
        private string _offsetFromCornerUnit;
        private double _offsetFromStreet;
        private string _offsetFromStreetUnit;
        private int _dictionaryUsage;
        private int _geocodeType;
        /// <summary>
        /// _localConstraints and _matchMode are not set by the constructor and stay null until
        /// assigned.
        /// </summary>
        private Dictionary<string, string> _localConstraints;
        private string _matchMode;
        #endregion

        #region IGeocodeConstraints implementation


        /// <see cref="IGeocodeConstraints.CloseMatchesOnly"/>
        public virtual bool CloseMatchesOnly
        {
            // Starts false; the setter takes any value.
            get { return _closeMatchesOnly; }
            set { _closeMatchesOnly = value; }
        }

        /// <see cref="IGeocodeConstraints.MustMatchAddressNumber"/>
        public virtual bool MustMatchAddressNumber
        {
            // False by default, so the address number does not have to match unless this is turned
            // on.
            get { return _mustMatchAddressNumber; }
            set { _mustMatchAddressNumber = value; }
        }

        /// <see cref="IGeocodeConstraints.MustMatchMainAddress"/>
        public virtual bool MustMatchMainAddress
        {
            // False by default; stored without any link to the other must-match flags.
            get { return _mustMatchMainAddress; }
            set { _mustMatchMainAddress = value; }
        }

        /// <see cref="IGeocodeConstraints.MustMatchCountrySubdivision"/>
        public virtual bool MustMatchCountrySubdivision
        {
            // False by default; setting it has no effect on MustMatchCountrySecondarySubdivision.
            get { return _mustMatchCountrySubdivision; }
            set { _mustMatchCountrySubdivision = value; }
        }

        /// <see cref="IGeocodeConstraints.MustMatchCountrySecondarySubdivision"/>
        public virtual bool MustMatchCountrySecondarySubdivision
        {
            // False by default, independent of MustMatchCountrySubdivision.
            get { return _mustMatchCountrySecondarySubdivision; }
            set { _mustMatchCountrySecondarySubdivision = value; }
        }
        /// <see cref="IGeocodeConstraints.MustMatchMunicipality"/>
        public virtual bool MustMatchMunicipality
        {
            // False by default.
            get { return _mustMatchMunicipality; }
            set { _mustMatchMunicipality = value; }
        }

        /// <see cref="IGeocodeConstraints.MustMatchMunicipalitySubdivision"/>
        public virtual bool MustMatchMunicipalitySubdivision
        {
            // False by default; stored separately from MustMatchMunicipality.
            get { return _mustMatchMunicipalitySubdivision; }
            set { _mustMatchMunicipalitySubdivision = value; }
        }

        /// <see cref="IGeocodeConstraints.MustMatchCountry"/>
        public virtual bool MustMatchCountry
        {
            // False by default.
            get { return _mustMatchCountry; }
            set { _mustMatchCountry = value; }
        }

        /// <see cref="IGeocodeConstraints.MustMatchPostalCode"/>
        public virtual bool MustMatchPostalCode
        {
            // False by default; it does not touch FallbackToPostal.
            get { return _mustMatchPostalCode; }
            set { _mustMatchPostalCode = value; }

        }

        /// <see cref="IGeocodeConstraints.MustMatchInput"/>
        public virtual bool MustMatchInput
        {
            // False by default.
            get { return _mustMatchInput; }
            set { _mustMatchInput = value; }
        }

        /// <see cref="IGeocodeConstraints.FallbackToPostal"/>
        public virtual bool FallbackToPostal
        {
            // False by default, like FallbackToGeographic; both can be set at once because nothing
            // here makes them exclusive.
            get { return _fallbackToPostal; }
            set { _fallbackToPostal = value; }
        }

        /// <see cref="IGeocodeConstraints.FallbackToGeographic"/>
        public virtual bool FallbackToGeographic
        {
            get { return _fallbackToGeographic; }
            set { _fallbackToGeographic = value; }
        }

        /// <see cref="IGeocodeConstraints.UseCASSRules"/>
        public virtual bool UseCASSRules
        {
            // False by default.
            get { return _useCASSRules; }
            set { _useCASSRules = value; }
        }

        /// <see cref="IGeocodeConstraints.MixedCase"/>
        public virtual bool MixedCase
        {
            // False by default.
            get { return _mixedCase; }
            set { _mixedCase = value; }
        }


        /// <see cref="IGeocodeConstraints.MaxCandidates"/>
        public virtual int MaxCandidates
        {
            // Defaults to 2; the setter takes any int, zero or negative included, with no range
            // check.
            get { return _maxCandidates; }
            set { _maxCandidates = value; }
        }


        /// <see cref="IGeocodeConstraints.MaxRanges"/>
        public virtual int MaxRanges
        {
            // Defaults to 0.
            get { return _maxRanges; }
            set { _maxRanges = value; }
        }


        /// <see cref="IGeocodeConstraints.MaxRangeUnits"/>
        public virtual int MaxRangeUnits
        {
            // Defaults to 0.
            get { return _maxRangeUnits; }
            set { _maxRangeUnits = value; }
        }


        /// <see cref="IGeocodeConstraints.OffsetFromCorner"/>
        public virtual double OffsetFromCorner
        {
            // Defaults to 25, measured in OffsetFromCornerUnit; changing the unit does not convert
            // the number, so 25 stays 25 under the new unit.
            get { return _offsetFromCorner; }
            set { _offsetFromCorner = value; }
        }


        /// <see cref="IGeocodeConstraints.OffsetFromCornerUnit"/>
        public virtual string OffsetFromCornerUnit
        {
            // Starts as FOOT_UNIT; any string is accepted.
            get { return _offsetFromCornerUnit; }
            set { _offsetFromCornerUnit = value; }
        }


        /// <see cref="IGeocodeConstraints.OffsetFromStreet"/>
        public virtual double OffsetFromStreet
        {
            // Defaults to 25 in OffsetFromStreetUnit and is set independently of OffsetFromCorner.
            get { return _offsetFromStreet; }
            set { _offsetFromStreet = value; }
        }


        /// <see cref="IGeocodeConstraints.OffsetFromStreetUnit"/>
        public virtual string OffsetFromStreetUnit
        {
            // Starts as FOOT_UNIT; changing it leaves OffsetFromCornerUnit as it was.
            get { return _offsetFromStreetUnit; }
            set { _offsetFromStreetUnit = value; }
        }


        /// <see cref="IGeocodeConstraints.DictionaryUsage"/>
        public virtual int DictionaryUsage
        {
            // Holds a DictionaryStyle value as an int, starting at UseNoDictionary; any int is
            // accepted, including ones that name no enum member.
            get { return _dictionaryUsage; }
            set { _dictionaryUsage = value; }
        }


        /// <see cref="IGeocodeConstraints.GeocodeType"/>
        public virtual int GeocodeType
        {
            // Holds a GeocodeType value as an int, starting at Normal, with no range check.
            get { return _geocodeType; }
            set { _geocodeType = value; }
        }


        /// <see cref="IGeocodeConstraints.LocalConstraints"/>
        public virtual Dictionary<string, string> LocalConstraints
        {
            // Null until assigned; the stored reference is the caller's own dictionary.
            get { return _localConstraints; }
            set { _localConstraints = value; }
        }


        /// <see cref="IGeocodeConstraints.MatchMode"/>
        public virtual string MatchMode
        {
            // Null by default; unlike the unit strings it gets no value from the constructor.
            get { return _matchMode; }
            set { _matchMode = value; }
        }
        #endregion
    }

    /// <summary>
    /// Contains information about a given result from geocoding
    /// </summary>
    public class GenericGeocodeResponse : IGeocodeResponse
    {
        /// <summary>
        /// Describes one matched address returned from geocoding, together with its coordinates and
        /// match details.
        /// </summary>
        public GenericGeocodeResponse()
        {
            // Only these eight address strings start empty; FormattedAddress, SecondaryPostalCode,
            // PlaceName, ResultCode, MatchCode, SrsName, InputKeyValue and AdditionalFields stay
            // null, X and Y start at 0, and IsCloseMatch starts false.
            _addressLine1 = "";
            _addressLine2 = "";
            _countrySubdivision = "";
            _countrySecondarySubdivision = "";
            _municipality = "";
            _municipalitySubdivision = "";
            _postalCode = "";
            _country = "";
        }
        #region Private attributes
        private string _addressLine1;
        private string _addressLine2;
        private string _countrySubdivision;
        private string _countrySecondarySubdivision;
        private string _municipality;
        private string _municipalitySubdivision;
        /// <summary>
        /// Null until set, unlike the address parts, which start empty.
        /// </summary>
        private string _formattedAddress;
        private string _postalCode;
        private string _secondaryPostalCode;
        private string _placeName;
        private string _resultCode;
        private string _country;
        private string _matchCode;
        private bool _isCloseMatch;
        private double _x;
        private double _y;
        private string _srsName;
        private string _inputKeyValue;
        private Dictionary<string, string> _additionalFields;
        #endregion Private attributes

        #region IGeocodeResponse
        /// <see cref="IGeocodeResponse.AddressLine1"/>
        public virtual string AddressLine1
        {
            // Starts empty; the setter stores any value, null included.
            get { return _addressLine1; }
            set { _addressLine1 = value; }
        }


        /// <see cref="IGeocodeResponse.AddressLine2"/>
        public virtual string AddressLine2
        {
            get { return _addressLine2; }
            set { _addressLine2 = value; }
        }


        /// <see cref="IGeocodeResponse.CountrySubdivision"/>
        public virtual string CountrySubdivision
        {
            get { return _countrySubdivision; }
            set { _countrySubdivision = value; }
        }


        /// <see cref="IGeocodeResponse.CountrySecondarySubdivision"/>
        public virtual string CountrySecondarySubdivision
        {
            get { return _countrySecondarySubdivision; }
            set { _countrySecondarySubdivision = value; }
        }


        /// <see cref="IGeocodeResponse.Municipality"/>
        public virtual string Municipality
        {
            get { return _municipality; }
            set { _municipality = value; }
        }


        /// <see cref="IGeocodeResponse.MunicipalitySubdivision"/>
        public virtual string MunicipalitySubdivision
        {
            get { return _municipalitySubdivision; }
            set { _municipalitySubdivision = value; }
        }


        /// <see cref="IGeocodeResponse.FormattedAddress"/>
        public virtual string FormattedAddress
        {
            // Null until set; it is kept separately and is not built from the address parts.
            get { return _formattedAddress; }
            set { _formattedAddress = value; }
        }


        /// <see cref="IGeocodeResponse.PostalCode"/>
        public virtual string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }


        /// <see cref="IGeocodeResponse.Country"/>
        public virtual string Country
        {
            get { return _country; }
            set { _country = value; }
        }


        /// <see cref="IGeocodeResponse.MatchCode"/>
        public virtual string MatchCode
        {
            // Null until set; stored as given.
            get { return _matchCode; }
            set { _matchCode = value; }
        }


        /// <see cref="IGeocodeResponse.IsCloseMatch"/>
        public virtual bool IsCloseMatch
        {
            // False until set.
            get { return _isCloseMatch; }
            set { _isCloseMatch = value; }
        }


        /// <see cref="IGeocodeResponse.X"/>
        public virtual double X
        {
            // Starts at 0, so an unset X cannot be told apart from a real coordinate of 0.
            get { return _x; }
            set { _x = value; }
        }


        /// <see cref="IGeocodeResponse.Y"/>
        public virtual double Y
        {
            // Starts at 0, the same as X.
            get { return _y; }
            set { _y = value; }
        }


        /// <see cref="IGeocodeResponse.SrsName"/>
        public virtual string SrsName
        {
            // Null until set; it is not linked to X or Y, so the caller must set it alongside
            // them.
            get { return _srsName; }
            set { _srsName = value; }
        }


        /// <see cref="IGeocodeResponse.SecondaryPostalCode"/>
        public virtual string SecondaryPostalCode
        {
            // Null by default here, whereas the request's SecondaryPostalCode starts empty.
            get { return _secondaryPostalCode; }
            set { _secondaryPostalCode = value; }
        }


        /// <see cref="IGeocodeResponse.PlaceName"/>
        public virtual string PlaceName
        {
            // Null by default here, whereas the request's PlaceName starts empty.
            get { return _placeName; }
            set { _placeName = value; }
        }


        /// <see cref="IGeocodeResponse.ResultCode"/>
        public virtual string ResultCode
        {
            // Null until set.
            get { return _resultCode; }
            set { _resultCode = value; }
        }


        /// <see cref="IGeocodeResponse.InputKeyValue"/>
        public virtual string InputKeyValue
        {
            // Null until set; stored as given.
            get { return _inputKeyValue; }
            set { _inputKeyValue = value; }
        }


        /// <see cref="IGeocodeResponse.AdditionalFields"/>
        public virtual Dictionary<string, string> AdditionalFields
        {
            // Null until assigned; the setter stores the dictionary reference, not a copy.
            get { return _additionalFields; }
            set { _additionalFields = value; }
        }

        #endregion

    }

}
