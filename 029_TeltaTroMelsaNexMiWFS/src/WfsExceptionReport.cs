using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class WfsExceptionReport
    {
        private readonly XElement _root;
        private readonly WfsNamespaceManager _namespaceManager;
        private readonly Version _version;

        public WfsExceptionReport(Stream stream,bool bCloseStream = false)
        {
            XmlReader reader = null;
            try
            {
                //start at the beginning of the stream (an error response read straight from the network cannot seek)
                if (stream.CanSeek)
                    stream.Seek(0, SeekOrigin.Begin);
                reader = XmlReader.Create(stream);
                _root = XDocument.Load(reader).Root;

                if (_root == null)
                {
                    throw new InvalidDataException();
                }

                //get the version
                if (String.Compare(_root.Name.LocalName, "ExceptionReport", false, CultureInfo.InvariantCulture) == 0)
                {
                    // The version is taken from the root element name, not from any attribute:
                    // ExceptionReport means 1.1.0 and ServiceExceptionReport means 1.0.0.
                    _version = new Version("1.1.0");
                }
                else if (String.Compare(_root.Name.LocalName, "ServiceExceptionReport", false, CultureInfo.InvariantCulture) == 0)
                {
                    _version = new Version("1.0.0");
                }
                else
                {
                    // Any other root means the document is not an exception report; WfsCommunicate
                    // relies on this to treat the response as normal.
                    throw new InvalidDataException();
                }

                _namespaceManager = new WfsNamespaceManager(reader);

                //if there is a default namespace, then use that namespace 
                //to represent all elements and attributes without a namespace declaration.
                if (!String.IsNullOrEmpty(_root.GetDefaultNamespace().NamespaceName))
                {
                    _namespaceManager.NamespaceManager.AddNamespace("dns", _root.GetDefaultNamespace().NamespaceName);
                }

                //These namespace addition are added just in case the wfs server has the right namespaces, but
                //and prefixes.  The 1.1.0 prefixes should now be consistant until we reload the caps document which may
                //have a different namespce, but with the right prefix, causing use to have the right prefix, but wrong namespace.  sigh...
                _namespaceManager.AddNamespace("owsns", "http://www.opengis.net/ows/1.1");
                _namespaceManager.AddNamespace("ows", "http://www.opengis.net/ows");
            }
            finally
            {
                //close the stream if necessary
                if (bCloseStream && stream != null)
                {
                    stream.Close();
                }

                //close the reader if necessary
                if (null != reader)
                {
                    reader.Close();
                }
            }
        }

        public WfsExceptionReport(string fileName)
            : this(new FileStream(fileName,FileMode.Open,FileAccess.Read,FileShare.Read),true)
        {
        }

        public string ExceptionText
        {
            get
            {
                // The minor number selects the layout: 0 for the 1.0.0 format, 1 for the 1.1.0
                // format.
                switch (_version.Minor)
                {
                    //0 is the minor version of 1.0.0
                    case 0:
                        return GetElement("dns","./ServiceException ");
                    //1 is the minor version of 1.1.0
                    case 1:
                        string exceptionText = GetElement("ows", "./Exception/ExceptionText");
                        if (String.IsNullOrEmpty(exceptionText))
                        {
                            exceptionText = GetElement("owsns", "./Exception/ExceptionText");
                        }
                        return exceptionText;
                    default:
                        //should never get here
                        return null;
                }
            }
        }

        private string GetElement(string prefix, string path)
        {
                XElement element = _root.XPathSelectElement(Extensions.XPathWithNamespace(_namespaceManager.NamespaceManager, prefix, path), _namespaceManager.NamespaceManager);
                return element != null ? element.Value : String.Empty;
        }
    }
}
