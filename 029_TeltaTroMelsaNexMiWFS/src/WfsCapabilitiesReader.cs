using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Configuration;
using System.IO;

namespace TeltaTro.MelsaNex.MiWFS
{
    //This class assumes that the XML is valid.
    //and does not check for exceptions like ArgumentNullException

    //Capabilities Reader.  This code bases itself on the caps documents retrieved from the server.
    //The caps document has some redundacy
    //this code only supports using operational uris, urls for describing feature types and performing GetFeature
    /// <summary>
    /// class to read WFS Capabilities responses.
    /// </summary>
    public class WfsCapabilitiesReader : IWfsCapabilities
    {
        /// <summary>
        /// Class for capabilities exceptions.
        /// </summary>
        public class WfsCapabilitiesReadException : Exception
        {
            /// <summary>
            /// Constructs a new instance of FileReadException.
            /// </summary>
            /// <param name="msg">message string</param>
            /// <param name="inner">Inner exception</param>
            public WfsCapabilitiesReadException(string msg, Exception inner)
                : base(msg, inner)
            {
                // Show is true only when both a message and an inner exception are given, so
                // version errors and bare wrappers are never shown to the end user.
                Show = inner != null && !String.IsNullOrWhiteSpace(msg);
            }

            /// <summary>
            /// Constructs a new instance of FileReadException.
            /// </summary>
            /// <param name="inner">Inner exception</param>
            public WfsCapabilitiesReadException(Exception inner)
                : this("", inner)
            {
            }
            /// <summary>
            /// Constructs a new instance of FileReadException.
            /// </summary>
            /// <param name="msg">message string</param>
            public WfsCapabilitiesReadException(string msg)
                : this(msg, null)
            {
            }

            /// <summary>
            /// If true, an exception box with the exception message can be shown to the end user.
            /// </summary>
            public bool Show { get; private set; }

        }

        /// <summary>
        /// Class for capabilties version exceptions.
        /// </summary>
        public class WfsCapabilitiesVersionException : WfsCapabilitiesReadException
        {
            /// <summary>
            /// Constructs a new instance of FileVersionException.
            /// </summary>
            /// <param name="msg">message string</param>
            public WfsCapabilitiesVersionException(string msg) : base(msg) { }
        }

        /// <summary>
        /// An list of Versions readable by the class.
        /// </summary>
        private static readonly Version _v110 = new Version(1, 1, 0);
        private static readonly Version _v200 = new Version(2, 0, 0);
        /// <summary>
        /// Listed with the newer version first; CheckVersion and SetNamespaces test the same two
        /// versions directly.
        /// </summary>
        public static readonly IEnumerable<Version> SupportedVersions = new List<Version>() { _v200, _v110 };

        private XDocument _capabilities;
        private XElement _root;
        public WfsNamespaceManager WfsNamespaceManager { get; private set; }
        /// <summary>
        /// Shared across all readers and created on first use only; it is never filled with schemas
        /// here.
        /// </summary>
        private static XmlSchemaSet _schemaSet;

        /// <summary>
        /// Capabilities Reader Constructor.
        /// </summary>
        /// <param name="fileName">The file contents of the Capabilities document.</param>
        public WfsCapabilitiesReader(String fileName)
        {
            try
            {
                //load our file
                Load(fileName);
 
            }
            catch (WfsCapabilitiesReadException)
            {
                throw;
            }
            catch (XmlException x)
            {
                // XML syntax errors keep the parser's message, which makes Show true.
                throw new WfsCapabilitiesReadException(x.Message, x);
            }
            catch (Exception x)
            {
                throw new WfsCapabilitiesReadException(x);
            }
        }

        /// <summary>
        /// Load up the capabilties document and do some basic syntax checking.
        /// </summary>
        /// <param name="fileName">The file contents of the Capabilities document.</param>
        /// <exception cref="WfsCapabilitiesReadException"></exception>        
        private void Load(string fileName)
        {
            // An empty name is reported the same way as null.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // FileMode.Open means a missing file throws rather than creating one.
            using (FileStream fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (XmlReader reader = XmlReader.Create(fStream))
                {
                    _capabilities = XDocument.Load(reader);
                    _root = _capabilities.Root;

                    // The version is checked before namespaces are set up, because WfsNamespaces
                    // picks its URIs from that version.
                    CheckVersion();

                    //validate the doc
                    Validate();

                    // The reader's name table is reused by the namespace manager, so this must run
                    // while the reader is still open.
                    SetNamespaces(reader);

                }
            }
        }

        /// <summary>
        /// check to see if the version number is supported.
        /// </summary>
        private void CheckVersion()
        {
            if (!Version.Equals(_v110) && !Version.Equals(_v200))
            {
                throw new WfsCapabilitiesVersionException(String.Format("Incorrect version {0}.", Version));
            }
        }

        /// <summary>
        /// Checks the XML file with an Xml Validator.
        /// </summary>
        private void Validate()
        {
            //make sure we have a schema
            if (_schemaSet == null)
            {
                _schemaSet = new XmlSchemaSet();
            }
        }

        /// <summary>
        /// Sets up the Namespaces.
        /// </summary>
        /// <param name="reader"></param>
        private void SetNamespaces(XmlReader reader)
        {
            //check the version.  Wfs 2.0.0 and GML 3.2 are required.
            if (!Version.Equals(_v110) && !Version.Equals(_v200))
            {
                throw new WfsCapabilitiesVersionException(String.Format("Incorrect version {0}.", Version));
            }

            // Every query below goes through this manager, so any property read before Load
            // finishes throws a null reference.
            WfsNamespaceManager = new WfsNamespaceManager(reader);

            // Prefixes declared on the root are added first; the four fixed prefixes below then
            // override any that point elsewhere.
            WfsNamespaceManager.GetNamespaces(_root);

            //overide namespaces to make it consistent with the prefix
            WfsNamespaces nsManager = new WfsNamespaces(Version);

            WfsNamespaceManager.AddNamespace("wfs", nsManager.WfsUri);
            WfsNamespaceManager.AddNamespace("ogc", nsManager.OgcUri);
            WfsNamespaceManager.AddNamespace("ows", nsManager.OwsUri);
            WfsNamespaceManager.AddNamespace("gml", nsManager.GmlUri);

            //the dns is the default namespace
            //we use this item to namespace all nodes with no
            //namespace as the element qualified in the caps doc is unqualified
            //by using ns we search with our own extension method called XPathWithNameSpace
            if (!String.IsNullOrEmpty(_root.GetDefaultNamespace().NamespaceName))
            {
                // Unprefixed elements in the document are reached through the prefix dns, added
                // only when the root has a default namespace.
                WfsNamespaceManager.NamespaceManager.AddNamespace("dns", _root.GetDefaultNamespace().NamespaceName);
            }
        }

        /// <summary>
        /// Returns the GML version of the CapabilitiesTemplate.
        /// </summary>
        public Version Version
        {
            get
            {
                XAttribute attribute = _root.Attribute("version");
                if (attribute == null)
                {
                    throw new WfsCapabilitiesReadException("No version.");
                }

                // The attribute text must parse as a version string; for example "2.0.0" gives
                // 2.0.0, while text that does not parse throws.
                return new Version(attribute.Value);
            }
        }

        /// <summary>
        /// WFS Service Name.
        /// </summary>
        public String Name
        {
            get
            {
                return GetElement("ows", "./ServiceIdentification/Name");
            }
        }

        /// <summary>
        /// WFS Service Title.
        /// </summary>
        public String Title
        {
            get
            {
                return GetElement("ows", "./ServiceIdentification/Title");
            }
        }

        /// <summary>
        /// WFS Service Abstract.
        /// </summary>
        public String Abstract
        {
            get
            {
                return GetElement("ows", "./ServiceIdentification/Abstract");
            }
        }

        /// <summary>
        /// Gets the maximum number of features to return in a request.
        /// </summary>
        public int DefaultMaxFeatures
        {
            get
            {
                // -1 is returned when none of the three constraint forms is present.
                int maxFeatures = -1;
                XElement element = _root.XPathSelectElement(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "ows", "./OperationsMetadata/Constraint[@name='DefaultMaxFeatures']/Value"), WfsNamespaceManager.NamespaceManager);
                if (element != null)
                {
                    // The value must be an integer string; other text throws a FormatException
                    // from the getter.
                    maxFeatures = Convert.ToInt32(element.Value);
                }
                else
                {
                    //deegree and WFS 1.1.0
                    element = _root.XPathSelectElement(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "ows", "./OperationsMetadata/Constraint[@name='CountDefault']/Value"), WfsNamespaceManager.NamespaceManager);
                    if (element != null)
                    {
                        maxFeatures = Convert.ToInt32(element.Value);
                    }
                    else
                    {
                        //degree and WFS 2.0.0
                        element = _root.XPathSelectElement(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "ows", "./OperationsMetadata/Constraint[@name='CountDefault']/DefaultValue"), WfsNamespaceManager.NamespaceManager);
                        if (element != null)
                        {
                            maxFeatures = Convert.ToInt32(element.Value);
                        }
                    }
                }

                return maxFeatures;
            }
        }

        /// <summary>
        /// Get the element value after fixing up the path namespaces.
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private string GetElement(string prefix, string path)
        {
                // Returns an empty string rather than null when the element is missing.
                XElement element = _root.XPathSelectElement(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, prefix, path), WfsNamespaceManager.NamespaceManager);
                return element != null ? element.Value : String.Empty;
        }

        /// <summary>
        /// GetCapabilities Get Column Url
        /// </summary>
        public String GetCapabilitiesUrl
        {
            get
            {
                return GetOperationsUrl("GetCapabilities");
            }
        }

        /// <summary>
        /// Determines if a call uses Get or Post.
        /// </summary>
        /// <param name="operationName">Name of the operation</param>
        /// <returns>Get or Post</returns>
        private string OperationMethod(string operationName)
        {
            //maybe we don't have to use post
            //server may accept 32k
            bool useGet = false;
            // The settings section is reread on each call so a changed WfsUseGet value applies
            // without restarting.
            ConfigurationManager.RefreshSection("appSettings");
            // GetCapabilities always uses Get; other operations use Post only when WfsUseGet is
            // not true and the capabilities list Post for them.
            if ((bool.TryParse(ConfigurationManager.AppSettings["WfsUseGet"], out useGet) && useGet) ||
                operationName == "GetCapabilities" ||
                !OperationSupportsMethod(operationName, "Post"))
            {
                //return preferred method.  ArcGIS prefers Get.
                return "Get";
            }

            return "Post";
        }

        /// <summary>
        /// Method to call for DescribeFeatureType.
        /// </summary>
        public string DescribeFeatureTypeMethod
        {
            get
            {
                return OperationMethod("DescribeFeatureType");
            }
        }

        /// <summary>
        /// uri to call for DescribeFeatureType.
        /// </summary>
        public String DescribeFeatureTypeUrl
        {

            get
            {
                return GetOperationsUrl("DescribeFeatureType");
            }
        }

        /// <summary>
        /// Get method to call for GetFeature.
        /// </summary>
        public string GetFeatureMethod
        {
            get
            {
                return OperationMethod("GetFeature");
            }
        }

        /// <summary>
        /// uri for the GetFeature uri.
        /// </summary>
        public String GetFeatureUrl
        {
            get
            {
                return GetOperationsUrl("GetFeature");
            }
        }

        /// <summary>
        /// checks for support of a method in a call.
        /// </summary>
        /// <param name="operationName">Name of the operation</param>
        /// <param name="method">Method</param>
        /// <returns>True if supported.</returns>
        private bool OperationSupportsMethod(string operationName, string method)
        {
            // The operation name is placed into the XPath unescaped, so a name containing a quote
            // breaks the expression.
            string path = String.Format("./OperationsMetadata/Operation[@name='{0}']/DCP/HTTP/{1}", operationName, method);
            XElement requestElement = _root.XPathSelectElement(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "ows", path), WfsNamespaceManager.NamespaceManager);
            return requestElement != null;
        }

        /// <summary>
        /// Get the value of the URL attribute for the named request.
        /// </summary>
        /// <param name="operationName">Name of the operation</param>
        /// <returns>Request URL or empty if not found</returns>
        private string GetOperationsUrl(string operationName)
        {
            //initialized return
            string methodUri = String.Empty;

            //get the requrest element
            string path = String.Format("./OperationsMetadata/Operation[@name='{0}']/DCP/HTTP/{1}", operationName, OperationMethod(operationName));
            // The address is read from the same Get or Post element that OperationMethod chose, so
            // method and address always agree.
            XElement requestElement = _root.XPathSelectElement(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "ows", path), WfsNamespaceManager.NamespaceManager);
            if (requestElement != null)
            {
                //find and xmlns:xlink="http://www.w3.org/1999/xlink"
                string xlinkPrefix = WfsNamespaceManager.NamespaceManager.LookupPrefix("http://www.w3.org/1999/xlink");

                //get the attribute and return the url
                if (xlinkPrefix != null)
                {
                    // The xlink prefix is found from the namespace URI, because servers may
                    // declare it under any prefix.
                    XNamespace xlinkNs = WfsNamespaceManager.NamespaceManager.LookupNamespace(xlinkPrefix);
                    if (null != xlinkNs)
                    {
                        XAttribute methodAttribute = requestElement.Attribute(xlinkNs + "href");
                        if (methodAttribute != null)
                        {
                            // Entity-encoded characters in the address are decoded; for example
                            // "&amp;" becomes "&".
                            methodUri = System.Net.WebUtility.HtmlDecode(methodAttribute.Value);
                        }
                    }
                }
            }

            return methodUri;
        }

        /// <summary>
        /// Returns the count of feature types.
        /// </summary>
        public Int32 FeatureTypeCount
        {
            get
            {
                // The feature type list is queried anew on each access, as is the array in
                // GetFeatureType.
                return _featureTypes.Length;
            }
        }

        // Get the FeatureType at the record index.
        // throws a WfsCapabilitiesReaderException if the index is invalid.
        //constructs the object from the XML fragment
        //indices are zero-based.
        public FeatureType GetFeatureType(int index)
        {
            XElement[] featureTypes = _featureTypes;

            // Indexes run from 0 to FeatureTypeCount - 1.
            if (index < 0 || index >= featureTypes.Length)
            {
                throw new WfsCapabilitiesReadException(String.Format("Invalid FeatureType index {0}.", index));
            }

            return FeatureType.Create(Version, featureTypes[index], WfsNamespaceManager);
        }

        /// <summary>
        /// returns a feature type from the capabilities doc or null if not found.
        /// </summary>
        /// <param name="name">the name of the feature type.</param>
        public FeatureType GetFeatureType(string name)
        {
            //get the element
            //use our own version of XPathSelectElement because of namespace issues.
            string path = Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "wfs", "./FeatureTypeList/FeatureType[wfs:Name='" + name + "']");
            // The name is placed inside quotes unescaped; null is returned when no feature type
            // matches.
            XElement featureTypeElement = _root.XPathSelectElement(path, WfsNamespaceManager.NamespaceManager);
            if (featureTypeElement == null)
            {
                return null;
            }

            return FeatureType.Create(Version, featureTypeElement, WfsNamespaceManager);
        }

        /// <summary>
        /// Called to get the feature node.
        /// builds a working array if none is constructed
        /// memebr variable is allocated there.
        /// </summary>
        private XElement[] _featureTypes
        {
            get
            {
				//parent node
                return _root.XPathSelectElements(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "wfs", "./FeatureTypeList/FeatureType"), WfsNamespaceManager.NamespaceManager).ToArray();
            }
        }

        /// <summary>
        /// Returns the filters object.  The filters object defines all the
        /// filter variations accepted by the WFS server.
        /// </summary>
        public Filters Filters
        {
            get
            {
                // Filters do not describe where they
                // should be applied (eg to FeatureTypes or
                // in general operation) but they are implied as Ogc:Filter_Capabilities
                // NOTE: the filters do not reference a specific namespace for their vocabulary though
                // they may specify a numamespace for their vocabulary.
                // parent node
                // NOTE: the prefix "ogc" is not required to say ogc, but it makes sure the namespace is correct

                try
                {
                    // A missing Filter_Capabilities element is passed as null; an
                    // ArgumentNullException from Filters.Create then gives null instead of an
                    // error.
                    return Filters.Create(Version,
                        _root.XPathSelectElement(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "ogc", "./Filter_Capabilities"), WfsNamespaceManager.NamespaceManager),
                        WfsNamespaceManager.NamespaceManager);
                }
                catch (ArgumentNullException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the server supports GML version 2.1.2.
        /// </summary>
        public bool SupportsGml212
        {
            get
            {
                // For a 1.0.0 document this returns true without looking at the listed formats.
                if (!Version.Equals(new Version(1, 0, 0)))
                {
                    // Select only those format elements which refer to GML version 2.1.2
                    return _formats.Any(element => element.Value.Equals("GML2", StringComparison.InvariantCultureIgnoreCase) ||
                                                   (element.Value.StartsWith("text/xml", StringComparison.InvariantCultureIgnoreCase) &&
                                                    element.Value.Contains("gml/2.1.2")));
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the server supports GML version 3.1.1.
        /// </summary>
        public bool SupportsGml311
        {
            get
            {
                // For a 1.1.0 document this returns true without looking at the listed formats.
                if (!Version.Equals(new Version(1, 1, 0)))
                {
                    // Select only those format elements which refer to GML version 3.1.1
                    return _formats.Any(element => element.Value.StartsWith("text/xml", StringComparison.InvariantCultureIgnoreCase) &&
                                                    element.Value.Contains("gml/3.1.1"));
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the server supports GML version 3.2.
        /// </summary>
        public bool SupportsGml32
        {
            get
            {
                // For a 2.0.0 document this returns true without looking at the listed formats.
                if (!Version.Equals(new Version(2, 0, 0)))
                {
                    // Select only those format elements which refer to GML version 3.2
                    return _formats.Any(element => element.Value.StartsWith("text/xml", StringComparison.InvariantCultureIgnoreCase) &&
                                                    element.Value.Contains("gml/3.2"));
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Get the value elements of the outputFormat parameter for the GetFeature request
        /// </summary>
        private IEnumerable<XElement> _formats
        {
            get
            {
                // Only outputFormat values listed under the GetFeature operation are looked at.
                string path = "./OperationsMetadata/Operation[@name='GetFeature']/Parameter[@name='outputFormat']/Value";
                var selectedElements = _root.XPathSelectElements(Extensions.XPathWithNamespace(WfsNamespaceManager.NamespaceManager, "ows", path), WfsNamespaceManager.NamespaceManager);
                return selectedElements;
            }
        }
    }
}
