using System;
using System.Xml;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Provides static methods and constants to assist with parsing of GML 3.0 XML files.
    /// </summary>
    public static class XmlUtils
	{
		#region Pubic Constants
		
		///<summary>The XML Standard xmlns prefix</summary>
		public const string XmlNs = "xmlns";

        ///<summary>The XML Standard xsi prefix</summary>
        public const string Xsi = "xsi";

        ///<summary>The XML Standard xsi namespace</summary>
        public const string XsiNamespaceUri = "http://www.w3.org/2001/XMLSchema-instance";

        ///<summary>The XML Standard schemaLocation attribute</summary>
        public const string SchemaLocation = "schemaLocation";

	    #endregion
		#region Public Methods
		
		/// <summary>
		/// Parses the specified <paramref name="xmlReader"/>'s current node, which must be an element, and returns the
		/// value of the specified required <paramref name="name"/> attribute.
		/// </summary>
		/// <param name="xmlReader">The reader to read the attribute from</param>
		/// <param name="name">The name of the attribute to read</param>
		/// <exception cref="XmlException">If no attribute with the specified <paramref name="name"/> is found</exception>
		/// <returns>The attribute value</returns>
		public static string ParseRequiredAttribute(XmlReader xmlReader, string name)
		{
			// Ensure the current node is an element - if not look for a child element
			xmlReader.MoveToContent();
			// Now parse attribute
			string attributeValue = xmlReader.GetAttribute(name);
			// A missing attribute throws; an empty attribute value is returned as an empty string.
			if (attributeValue == null)
				ThrowXmlException(xmlReader, "TeltaTro.Persistence.MissingRequiredAttribute", new string[][] { new string[] { "<" + xmlReader.Name + ">", name } });
			return (attributeValue);
		}

		/// <summary>
		/// Throws an <see cref="XmlException"/> indicating a failure to parse the specified <paramref name="xmlReader"/>.
		/// </summary>
		/// <param name="xmlReader">The malformed <see cref="XmlReader"/>.</param>
		/// <param name="msgKey">The props resource key.</param>
		/// <param name="args">Formatting substitution arguments.</param>
		public static void ThrowXmlException(XmlReader xmlReader, string msgKey, params string[][] args)
		{
			// Line and position are added only for an XmlTextReader; other readers give no
			// location.
			XmlTextReader rdr = xmlReader as XmlTextReader;
	
			// If the reader is an XmlTextReader, we add the line number and line number formatting to the message
			// and throw the exception appropriately
			if (rdr != null)
				throw new XmlException("None", null, rdr.LineNumber, rdr.LinePosition);
			
			// Otherwise we leave the line information out
			 throw new XmlException("None", null);
		}

		/// <summary>
		/// Throws an <see cref="XmlException"/> indicating that an unsupported Xml construct was
		/// encountered whilst parsing the specified <paramref name="xmlReader"/>.
		/// </summary>
		/// <param name="xmlReader">The malformed <see cref="XmlReader"/>.</param>
		/// <param name="description">The description of the construct (e.g. 'Element', 'Attribute')</param>
		/// <param name="unsupported">The unsupported construct (e.g. 'NoSuchChildElement')</param>
		public static void ThrowUnsupportedXmlException(XmlReader xmlReader, string description, string unsupported)
		{
			XmlUtils.ThrowXmlException(xmlReader, "TeltaTro.Persistence.UnsupportedXml", new string[][] { new string[] { description, unsupported } });
		}
    
        #endregion
    }
}
