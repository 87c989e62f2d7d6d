using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Security.Permissions;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Parses one legend document at a time and keeps the items it finds until the next Parse or
    /// Dispose. LoadSchema must have succeeded before construction, or the constructor throws.
    /// </summary>
    public class LegendXMLParser : IDisposable
    {
        public static string SchemaFileName = "RasterLegendSchema.xsd";

        private static string m_xmlElement = "xml";                        /* Short form of xml declaration element name */
        private static string m_legendElement = "Legend";                /* Legend element name */
        private static string m_displayElement = "Display";                /* Display sub element name */
        private static string m_typeAttribute = "Type";                    /* Type attribute name */
        private static string m_typeContinuous = "Continuous";            /* Continuous attribute value */
        private static string m_typeClassified = "Classified";            /* Classified attribute value */
        private static string m_typeRange = "Range";                    /* Range attribute value */
        private static string m_itemElement = "Item";                    /* Item element name */
        private static string m_valueAttribute = "Value";                /* Value attribute name */
        private static string m_colorAttribute = "Color";                /* Hex color attribute value */
        private static string m_countAttribute = "Count";                /* Count attribute name */
        private static string m_fromAttribute = "From";                    /* From attribute name */
        private static string m_toAttribute = "To";                        /* To attribute name */
        private static string m_strHexPrefix = "#";                        /* Hexadecimal prefix */

        /// <summary>
        /// The compiled schema is shared by every parser instance. It is built once by LoadSchema
        /// and cleared only by UnloadSchema.
        /// </summary>
        private static XmlSchemaSet s_xmlSchemaSet = null;
        private static XmlSchema s_xmlSchema = null;

        private bool m_bValid;                    /* Valid result */
        private System.Xml.XmlReaderSettings m_readerSettings;                    /* Xml Reader Settings */
        private StringReader m_stringReader;                    /* String Reader */
        private List<LegendItem> m_resultsCache;                /* Cache array */
        RASTERLEGEND_TYPE m_rasterLegendType;

        public LegendXMLParser()
        {
            m_bValid = false;
            m_readerSettings = null;
            m_stringReader = null;
            m_rasterLegendType = RASTERLEGEND_TYPE.RG_UNKNOWN;

            // LoadXmlSettings fails when no schema set has been loaded, so a parser cannot exist
            // without schema validation.
            if (!LoadXmlSettings())
                throw new System.ApplicationException("Unable to load XmlReaderSettings.");

            m_resultsCache = new List<LegendItem>();
            if (m_resultsCache == null)
                throw new System.ApplicationException("Unable to create internal cache.");
        }

        /// <summary>
        /// Release all internal structures.
        /// </summary>
        private void destructor()
        {
            if (m_readerSettings != null)
                m_readerSettings = null;

            Reset();
        }

        /// <summary>
        /// This method will parse the XML string.
        /// </summary>
        /// <param name="pXMLData">XML to parse</param>
        /// <returns>FALSE if XML failed to parse, otherwise it will return TRUE.</returns>
        public virtual bool Parse(string pXMLData)
        {
            // Reset sets m_bValid to true, empties the cache and drops any previous reader.
            // Without it, LoadXML would keep the old reader and ignore the new text.
            Reset();
            if (LoadXML(pXMLData))
                return Process();
            else
                return false;
        }

        public virtual List<LegendItem> GetResult()
        {
            return m_resultsCache;
        }

        public virtual RASTERLEGEND_TYPE GetRasterLegendType()
        {
            return m_rasterLegendType;
        }

        /// <summary>
        /// Validation events only change the validity flag and never throw. Process stops reading
        /// at the next node once an error has cleared the flag.
        /// </summary>
        protected virtual void ValidationCallBack(Object sender, ValidationEventArgs e)
        {
            if (sender != null)
            {
                switch (e.Severity)
                {
                    case XmlSeverityType.Error:
                        m_bValid = false;
                        break;
                    case XmlSeverityType.Warning:
                        // A warning leaves the flag as it is, so an earlier error still stands.
                        break;
                }
            }
        }

        ///////////////////////////////////
        //
        //	Protected Method(s)
        //
        ///////////////////////////////////

        /// <summary>
        /// Assign the XML to the string reader.
        /// </summary>
        /// <param name="pXMLData">Input XML data</param>
        /// <returns>FAIL to load, otherwise it will return SUCCESS.</returns>
        protected virtual bool LoadXML(string pXMLData)
        {
            // A reader left over from an earlier call is reused as it is. Callers should go
            // through Parse, which resets first.
            if (m_stringReader == null)
            {
                try
                {
                    m_stringReader = new StringReader(pXMLData);
                }
                catch (System.ArgumentNullException)
                {
                    // A null input leaves no reader behind, so the method returns false.
                    Reset();
                }
            }
            return (m_stringReader != null);
        }

        /// <summary>
        /// Retrieve the display element type attribute only (ie. the inner attributes below this element are not 
        /// validated) since it may be Continuous,Classified, or Range.  The rest of the attributes
        /// below this element will be validated further down the road.
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        /// <returns>FALSE if the display element continuousLegend value is not found, or there is an error in the display element itself, it will return TRUE</returns>
        protected virtual bool ValidateDisplayElement(XmlReader reader)
        {
            bool bResult = false;

            string strTemp;
            // The type is only recorded while the document is still valid. An unrecognised Type
            // value returns false, which stops Process.
            if (m_bValid)
            {
                if (reader != null)
                {

                    if (reader.HasAttributes == true)
                    {
                        strTemp = reader.GetAttribute(m_typeAttribute);
                        if (String.IsNullOrEmpty(strTemp) == false)
                            if (strTemp.Equals(m_typeContinuous, StringComparison.OrdinalIgnoreCase))
                            {
                                bResult = true;
                                m_rasterLegendType = RASTERLEGEND_TYPE.RG_FLOATING_POINT;
                            }
                            else
                                if (strTemp.Equals(m_typeClassified, StringComparison.OrdinalIgnoreCase))
                                {
                                    bResult = true;
                                    m_rasterLegendType = RASTERLEGEND_TYPE.RG_CLASSIFIED;
                                }
                                else
                                    if (strTemp.Equals(m_typeRange, StringComparison.OrdinalIgnoreCase))
                                    {
                                        bResult = true;
                                        m_rasterLegendType = RASTERLEGEND_TYPE.RG_RANGE;
                                    }
                        // Return the reader to the element node after reading attributes, so that
                        // the next Read moves on in the document.
                        reader.MoveToElement();
                    }
                    return bResult;
                }
            }
            return false;
        }

        /// <summary>
        /// Goes through the reader looking to validate the item elements if their legend type (Continuous,Classified, or Range) has already been derived from the display element
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        /// <returns>FALSE if an error exists in the item element, otherwise it will return TRUE.</returns>
        protected virtual bool CacheItem(XmlReader reader)
        {
            bool bResult = false;

            if (m_bValid)
            {
                if (reader != null)
                {
                    // An Item with no attributes leaves bResult false, which stops processing. An
                    // Item that comes before any Display element hits the unknown-type default and
                    // also fails.
                    if (reader.HasAttributes == true)
                        switch (m_rasterLegendType)
                        {
                            case RASTERLEGEND_TYPE.RG_CLASSIFIED:
                                bResult = CacheClassifiedItem(reader);
                                break;
                            case RASTERLEGEND_TYPE.RG_FLOATING_POINT:
                                bResult = CacheContinuousItem(reader);
                                break;
                            case RASTERLEGEND_TYPE.RG_RANGE:
                                bResult = CacheRangeItem(reader);
                                break;
                            default:
                                return false;
                        }
                    reader.MoveToElement();
                    return bResult;
                }
            }
            return false;
        }

        protected virtual bool CacheContinuousItem(XmlReader reader)
        {
            bool bResult = false;
            if (reader != null)
            {
                string tmpValue = reader.GetAttribute(m_valueAttribute);
                // A missing Value attribute fails. An empty Value passes and is cached, for
                // example Value="" becomes an item with an empty value.
                bResult = this.IsEmptyOrDecimalType(tmpValue);
                if (bResult)
                {
                    uint tmpColor = GetColor(reader);
                    ulong? tmpCount = GetCount(reader);
                    m_resultsCache.Add(new LegendItem(tmpValue, tmpColor, tmpCount, true));
                }
            }
            return bResult;
        }

        protected virtual bool CacheClassifiedItem(XmlReader reader)
        {
            bool bResult = false;
            if (reader != null)
            {
                string tmpValue = reader.GetAttribute(m_valueAttribute);
                // Classified values are free text. Only the absence of the attribute fails, so an
                // empty string is accepted.
                bResult = (null != tmpValue);
                if (bResult)
                {
                    uint tmpColor = GetColor(reader);
                    ulong? tmpCount = GetCount(reader);
                    m_resultsCache.Add(new LegendItem(tmpValue, tmpColor, tmpCount, true));
                }
            }
            return bResult;
        }

        protected virtual bool CacheRangeItem(XmlReader reader)
        {
            bool bResult = false;
            if (reader != null)
            {
                string fromAttrib = reader.GetAttribute(m_fromAttribute);
                string toAttrib = reader.GetAttribute(m_toAttribute);
                // Both bounds must be present. Their content is not checked here; FilterLegendXml
                // converts them to numbers later.
                bResult = ((null != fromAttrib) && (null != toAttrib)) ? true : false;
                if (bResult)
                {
                    uint tmpColor = GetColor(reader);
                    ulong? tmpCount = GetCount(reader);
                    m_resultsCache.Add(new LegendItem(fromAttrib, toAttrib, tmpColor, tmpCount, true));
                }
            }
            return bResult;
        }

        /// <summary>
        ///	This process handles grouping each element into their respective grouping.
        /// </summary>
        /// <returns>FAIL if an error exists in the XML, otherwise it will a value of SUCCESS.</returns>
        protected virtual bool Process()
        {
            XmlReader reader = null;
            try
            {
                // Create is given the string reader and the shared schema settings. A null
                // argument here is reported as a parse failure rather than thrown.
                reader = System.Xml.XmlReader.Create(m_stringReader, m_readerSettings);
            }
            catch (System.ArgumentNullException)
            {
                return false;
            }
            if (reader != null)
            {
                try
                {
                    // Processing stops at the first node that clears m_bValid. Items already
                    // cached before that point stay in the result list.
                    while (m_bValid && reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (m_displayElement.Equals(reader.Name, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Display element discovered, let's validate it.
                                    m_bValid = ValidateDisplayElement(reader);
                                }
                                else
                                {
                                    if (m_itemElement.Equals(reader.Name, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The Item element, lets cache it in the right layer
                                        m_bValid = CacheItem(reader);
                                    }
                                }
                                break;
                            case XmlNodeType.EndElement:
                                break;
                            case XmlNodeType.XmlDeclaration:
                                // Shortened declaration <?xml stuff="blah" ?>
                                m_bValid = (m_xmlElement.Equals(reader.Name, StringComparison.OrdinalIgnoreCase));
                                break;
                            // Any other node type, for example text or CDATA, makes the document
                            // invalid. Comments, processing instructions and whitespace never
                            // reach this point because the settings skip them.
                            default:
                                m_bValid = false;
                                break;
                        }
                    }
                }
                catch (System.SystemException)
                {
                    m_bValid = false;
                    return m_bValid;
                }
                finally
                {
                    reader.Close();
                    ((IDisposable)reader).Dispose();
                }
            }
            return m_bValid;
        }

        /// <summary>
        /// Clears the internal cache.
        /// </summary>
        protected virtual void Reset()
        {
            // Each parse starts out valid. Only validation errors or content checks can clear the
            // flag.
            m_bValid = true;
            m_resultsCache.Clear();
            if (m_stringReader != null)
            {
                m_stringReader.Close();
                ((IDisposable)m_stringReader).Dispose();
                m_stringReader = null;
            }
        }

        /// <summary>
        /// Load the XML Settings.
        /// </summary>
        /// <returns>TRUE if successful, otherwise it will FALSE.</returns>
        private bool LoadXmlSettings()
        {
            // The schema must already be loaded, so this returns false and the constructor throws.
            if (s_xmlSchemaSet == null)
                return false;

            bool bResult = true;

            try
            {
                m_readerSettings = new System.Xml.XmlReaderSettings();

                if (m_readerSettings != null)
                {
                    m_readerSettings.ValidationType = ValidationType.Schema;
                    m_readerSettings.ValidationFlags = m_readerSettings.ValidationFlags | XmlSchemaValidationFlags.ReportValidationWarnings;
                    // Fragment conformance lets the input be a fragment as well as a full
                    // document.
                    m_readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
                    m_readerSettings.IgnoreComments = true;
                    m_readerSettings.IgnoreProcessingInstructions = true;
                    m_readerSettings.IgnoreWhitespace = true;
                    // The shared schema set is assigned to every instance, so unloading it affects
                    // all parsers.
                    m_readerSettings.Schemas = s_xmlSchemaSet;
                    m_readerSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
                }
            }
            catch (System.Xml.Schema.XmlSchemaException)
            {
                bResult = false;
            }
            catch (System.ArgumentNullException)
            {
                bResult = false;
            }
            finally
            {
                if (!bResult && m_readerSettings != null)
                    m_readerSettings = null;
            }
            return bResult;
        }

        /// <summary>
        /// Release the XML Settings.
        /// </summary>
        private void UnloadXmlSettings()
        {
            if (m_readerSettings != null)
                m_readerSettings = null;
        }

        #region Unsafe Casting/Parsing Functions

        /// <summary>
        /// Retrieves the integral value from an reader object.
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        /// <returns>Value stored in reader, otherwise null.</returns>
        private ulong? GetCount(XmlReader reader)
        {
            if (reader != null)
            {
                string strValue = reader.GetAttribute(m_countAttribute);
                if (string.IsNullOrEmpty(strValue) == false)
                {
                    ulong k = 0;
                    // NumberStyles.None accepts only digits: no sign, spaces or separators. For
                    // example "12" gives 12, while "-1" or "1,000" gives null.
                    if (ulong.TryParse(strValue, NumberStyles.None, CultureInfo.InvariantCulture, out k))
                        if (k <= ulong.MaxValue)
                            return k;
                }
            }
            return null; // invalid count
        }

        /// <summary>
        /// Retrieves a hexadecimal integer value from an reader object.
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <returns>Value stored in reader, otherwise 0.</returns>
        private uint GetColor(XmlReader reader)
        {
            uint result = 0;
            if (reader != null)
            {
                string strValue = reader.GetAttribute(m_colorAttribute);
                if (String.IsNullOrEmpty(strValue) == false)
                {
                    // A value starting with "#" is read as hex, so "#FF0000" gives 16711680. Any
                    // other value is read as decimal digits. Both forms give 0 when parsing fails.
                    if (String.Compare(strValue, 0, m_strHexPrefix, 0, m_strHexPrefix.Length, true) == 0)
                        result = uint.TryParse(strValue.Substring(m_strHexPrefix.Length), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result) ? result : 0;
                    else
                        result = uint.TryParse(strValue, NumberStyles.None, CultureInfo.InvariantCulture, out result) ? result : 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks a string to see if that string is composed of numerical characters.
        /// </summary>
        /// <param name="strValue">Input string to check</param>
        /// <returns>TRUE if the string is a double, otherwise it will return FALSE.</returns>
        private bool IsEmptyOrDecimalType(string strValue)
        {
            // Null counts as not a number, while an empty string is accepted as is. Other text
            // must parse as a double in invariant culture, so "1,234.5e2" passes.
            bool bDecimalString = (null != strValue) ? true : false;
            const NumberStyles s_DoubleStyleWithWhiteSpace =
                NumberStyles.AllowLeadingWhite |   // allow leading white space
                NumberStyles.AllowTrailingWhite |  // allow trailing white space
                NumberStyles.AllowDecimalPoint |   // allow decimal point
                NumberStyles.AllowLeadingSign |    // allow leading sign
                NumberStyles.AllowTrailingSign |   // allow trailing sign
                NumberStyles.AllowExponent |       // allow exponental notation
                NumberStyles.AllowThousands;       // allow thousand separators 

            if (bDecimalString && strValue.Length > 0)
            {
                double tmpValue = 0;
                bDecimalString = (Double.TryParse(strValue, s_DoubleStyleWithWhiteSpace, CultureInfo.InvariantCulture, out tmpValue));
            }
            return bDecimalString;
        }

        public static bool SchemaLoaded()
        {
            return (null != s_xmlSchemaSet && s_xmlSchemaSet.Count > 0) ? true : false;
        }

        /// <summary>
        /// Loads an XML Schema within memory.
        /// </summary>
        /// <param name="strSchemaFile">XML Schema</param>
        /// <returns>TRUE if successful, otherwise it will return FALSE.</returns>
        public static bool LoadSchema(string strSchemaFile)
        {
            // Only the first successful load takes effect. Later calls return the current state
            // and ignore the file name.
            if (null == s_xmlSchemaSet)
            {
                bool bResult = false;
                try
                {
                    s_xmlSchemaSet = new System.Xml.Schema.XmlSchemaSet();
                    // The path is turned into a file URI by adding a prefix, so it is expected to
                    // be an absolute local path.
                    s_xmlSchema = s_xmlSchemaSet.Add(null, "file:///" + strSchemaFile);
                    s_xmlSchemaSet.Compile();
                    bResult = true;
                }
                catch (System.IO.FileNotFoundException)
                {
                    bResult = false;
                }
                catch (System.Xml.Schema.XmlSchemaException)
                {
                    bResult = false;
                }
                catch (System.ArgumentNullException)
                {
                    bResult = false;
                }
                finally
                {
                    // On failure the partly built set is discarded, so SchemaLoaded reports false
                    // and the next call tries again.
                    if (!bResult)
                        UnloadSchema();
                }
            }
            return SchemaLoaded();
        }
        /// <summary>
        /// Releases the XML schema memory block.
        /// </summary>
        public static void UnloadSchema()
        {
            if (null != s_xmlSchemaSet)
            {
                if (null != s_xmlSchema)
                {
                    s_xmlSchemaSet.Remove(s_xmlSchema);
                    if (null != s_xmlSchema as IDisposable) ((IDisposable)s_xmlSchema).Dispose();
                    s_xmlSchema = null;
                }
                if (null != s_xmlSchemaSet as IDisposable) ((IDisposable)s_xmlSchemaSet).Dispose();
                s_xmlSchemaSet = null;
            }
        }
        #endregion Unsafe Casting/Parsing Functions

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                destructor();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
