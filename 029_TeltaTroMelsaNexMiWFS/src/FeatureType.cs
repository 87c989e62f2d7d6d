using TeltaTro.MelsaNex.MiGeometry;
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Provides methods for reading the FeatureType element of an OGC WFS GetCapabilities response
    /// </summary>
    public abstract class FeatureType
    {
        /// <summary>
        /// Create the appropriate FeatureType class for the supplied version
        /// </summary>
        /// <param name="version"></param>
        /// <param name="featureType"></param>
        /// <param name="nsManager"></param>
        /// <returns>FeatureType</returns>
        /// <exception cref="WfsCapabilitiesReader.WfsCapabilitiesVersionException"></exception>
        public static FeatureType Create(Version version,
            XElement featureType,
            WfsNamespaceManager nsManager)
        {
            // Only the exact versions 1.1.0 and 2.0.0 are accepted. A Version built from two
            // parts, such as 1.1, has Build -1, so it does not equal 1.1.0 and is rejected.
            FeatureType retValue;
            if (version.Equals(new Version(1, 1, 0)))
            {
                retValue = new FeatureType110(featureType, nsManager);
            }
            else if (version.Equals(new Version(2, 0, 0)))
            {
                retValue = new FeatureType200(featureType, nsManager);
            }
            else
            {
                // Any other version throws here rather than falling back to one of the readers.
                throw new WfsCapabilitiesReader.WfsCapabilitiesVersionException(
                                                string.Format(CultureInfo.CurrentCulture,
                                                              "Incorrect version {0}.", version));
            }
            return retValue;
        }

        private readonly XElement _featureType;
        private readonly WfsNamespaceManager _nsManager;

        protected FeatureType(XElement featureType, WfsNamespaceManager nsManager)
        {
            _featureType = featureType;
            _nsManager = nsManager;
            // Namespace declarations on the FeatureType and on its Name element are passed to the
            // manager before any property runs an XPath query, so prefixes used in the queries and
            // in the Name can be resolved.
            _nsManager.GetNamespaces(_featureType);
            XElement name = _featureType.XPathSelectElement(_nsManager.NamespaceManager.XPathWithNamespace("wfs", "./Name"),
                                                            _nsManager.NamespaceManager);
            _nsManager.GetNamespaces(name);
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Like Title and Abstract, this gives an empty string, not null, when the element is
            // absent.
            get { return GetElementValue("./Name"); }
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get { return GetElementValue("./Title"); }
        }

        /// <summary>
        /// Abstract
        /// </summary>
        public string Abstract
        {
            get { return GetElementValue("./Abstract"); }
        }

        /// <summary>
        /// Gets the DefaultSRS as a String.  When VERSION="1.1", returns DefaultSRS. When VERSION="2.0", returns DefaultCRS.
        /// </summary>
        public abstract string DefaultSrs { get; }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        public DRect Wgs84Bounds
        {
            // Both corners are read on every call. A missing or malformed corner throws instead of
            // giving empty bounds.
            get { return new DRect(BoundsCorner("LowerCorner"), BoundsCorner("UpperCorner")); }
        }

        /// <summary>
        /// Returns true if the Insert, Update or Delete element is present in Operations.
        /// </summary>
        public bool SupportsTransactions
        {
            // These are looked up in the Operations element beside this FeatureType, not inside
            // it, so every FeatureType under the same parent gives the same answer.
            get { return SupportsOperation("Insert") || SupportsOperation("Update") || SupportsOperation("Delete"); }
        }

        /// <summary>
        /// Returns the namespace prefix of this FeatureType
        /// </summary>
        public string Namespace
        {
            get
            {
                // The first namespace declaration on the FeatureType element wins. A default xmlns
                // declaration has the local name "xmlns". With no declaration, the prefix of Name
                // is used instead.
                return (from attribute in _featureType.Attributes() where attribute.IsNamespaceDeclaration select attribute.Name.LocalName).FirstOrDefault()
                       ?? _namePrefix;
            }
        }

        /// <summary>
        /// Returns the namespace url of this FeatureType
        /// </summary>
        public string NamespaceUrl
        {
            get
            {
                string nameSpace = Namespace;
                // This gives null when the prefix is not known to the manager, for example when
                // Namespace is empty.
                return _nsManager.NamespaceManager.LookupNamespace(nameSpace);
            }
        }

        /// <summary>
        /// Namespace prefix of the Name, or an empty string if it has none.
        /// </summary>
        private string _namePrefix
        {
            get
            {
                // Only the text before the first colon is used: "topp:states" gives "topp", and
                // "a:b:c" gives "a". A Name with no colon gives an empty string.
                var nameParts = Name.Split(new[] { ':' });
                if (nameParts.Length <= 1)
                {
                    return string.Empty;
                }
                return nameParts[0];
            }
        }

        private DPoint BoundsCorner(string corner)
        {
            var lower = _featureType.XPathSelectElement(_nsManager.NamespaceManager.XPathWithNamespace("ows", "./WGS84BoundingBox/" + corner),
                                                        _nsManager.NamespaceManager);
            if (lower == null)
            {
                throw new WfsCapabilitiesReader.WfsCapabilitiesReadException(
                    string.Format(CultureInfo.CurrentCulture, "Unable to get {0} of WGS84BoundingBox.", corner));
            }
            // The corner text is split on single spaces: "-124.7 24.5" gives x -124.7 and y 24.5.
            // Values past the second are ignored. A leading or doubled space produces an empty
            // part, and parsing that throws FormatException.
            string[] pair = lower.Value.Split(new[] { ' ' });
            if (pair.Length < 2)
            {
                throw new WfsCapabilitiesReader.WfsCapabilitiesReadException(
                    string.Format(CultureInfo.CurrentCulture, "Unable to get {0} of WGS84BoundingBox.", corner));
            }
            // The invariant culture is used because XML numbers always use a dot for the decimal
            // point, whatever the user's locale.
            return new DPoint(double.Parse(pair[0], CultureInfo.InvariantCulture), double.Parse(pair[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Finds the element at the supplied path if it exists. Returns an empty string otherwise.
        /// </summary>
        /// <param name="elementPath"></param>
        /// <returns>string</returns>
        protected string GetElementValue(string elementPath)
        {
            XElement element =
                _featureType.XPathSelectElement(_nsManager.NamespaceManager.XPathWithNamespace("wfs", elementPath),
                                                _nsManager.NamespaceManager);

            // An element that is present but empty also gives an empty string, so callers cannot
            // tell it apart from an absent one.
            return element != null ? element.Value : string.Empty;           
        }
        
        /// <summary>
        /// Returns true if the operation is present in Operations.
        /// </summary>
        public bool SupportsOperation(string operationName)
        {
            XElement element = _featureType.XPathSelectElement(_nsManager.NamespaceManager.XPathWithNamespace("wfs", "../Operations[wfs:Operation = '" + operationName + "']"),
                                                               _nsManager.NamespaceManager);
            // The check is for presence only: an Operations element holding an Operation with
            // exactly this text.
            return element != null;            
        }
    }
}
