#pragma warning disable 1591

using System;
using System.IO; // Stream
using System.Linq;
using System.Xml; // XmlTextReader
using System.Xml.Schema; // XmlSchema
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiTileServer
{
	public abstract class TileServerInfo : ITileServerInfo
	{
		public class TileServerLoadException : Exception
		{
			public TileServerLoadException(string message)
				: base(message)
			{
			}
		}

		#region XML Tag Names
		protected const string _tagTileserverinfo = "TileServerInfo"; // TileServerInfo
		protected const string _tagUrl = "Url"; // Url
		protected const string _tagTimeouts = "Timeouts"; // Timeouts
		protected const string _tagTiledefinition = "TileDefinition"; // TileDefinition
		protected const string _tagMinlevel = "MinLevel"; // MinLevel
		protected const string _tagMaxlevel = "MaxLevel"; // MaxLevel
		protected const string _tagStarttilenum = "StartTileNum"; // StartTileNum
		protected const string _tagTilesize = "TileSize"; // TileSize
		protected const string _tagLocale = "Locale"; // Locale		
		protected const string _tagAttributiontext = "AttributionText"; // AttributionText
		protected const string _tagOrigin = "Origin"; // Origin
		protected const string _tagIgnoreExceptions = "IgnoreExceptions"; // IgnoreExceptions
		protected const string _tagTestTile = "TestTile"; // TestTile
		protected const string _tagLevel = "Level";
		protected const string _tagRow = "Row";
		protected const string _tagColumn = "Column";
		protected const string _tagTestLevel = _tagTestTile + "/" + _tagLevel;
		protected const string _tagTestRow = _tagTestTile + "/" + _tagRow;
		protected const string _tagTestColumn = _tagTestTile + "/" + _tagColumn;
		protected const string _attrType = "Type";
		protected const string _attrHeight = "Height";
		protected const string _attrWidth = "Width";
		protected const string _attrRequesttimeout = "RequestTimeout";
		protected const string _attrReadtimeout = "ReadTimeout";
		protected const string _attrAttributionfont = "Font";
		#endregion

        protected const int _defaultMinLevel = 1;
        protected const int _defaultStarttilenum = 0; // StartTileNum
		protected const string _defaultOrigin = "nw"; // Origin
		protected const string _typeBing = "bing";
		protected const string _typeQuadkey = "quadkey";
		protected const string _typeLrc = "levelrowcolumn";
		public const string TypeWmts = "wmts";
		protected const string _typeLrcJapanese = "cyberjapan";

		protected System.Xml.XmlElement _root;
		protected string _sTileFileExtension;
		protected string _sCacheName;
		private const string _tileServerSchemaFilename = "tileserverschema.xsd";
		private const string _wmtsSchemaFilename = "WmtsServerSchema.xsd";
		internal static System.IntPtr _applicationHwnd;
		protected System.Xml.XmlDocument _xmlDoc;
		protected string _xmlFile;
		protected string _tileServerType;

		// function to get url from the tile's level, row, column
		public abstract string GetUrl(int level, int column, int row);

		public abstract string GetBaseFilename();

		/// <summary>
		/// Gets or sets a method for controlling getting the default network connection and the application directory
		/// </summary>
		public virtual ITsUtilityController UtilityController { get; protected set; }

		protected TileServerInfo()
		{
			Origin = DefaultOrigin;
		}

		// accessors for attribute text information
		public virtual string GetAttributionText(int level, DRect mbr)
		{
			// from <AttributionText/>
			return GetElementValue(_root, _tagAttributiontext, true);
		}

        public virtual bool SetAttributionText(string text, int minLevel, int maxLevel, DRect mbr)
		{
			SetElementValue(_root, _tagAttributiontext, text);

			return true;
		}

		public virtual string AttributionFont
		{
			get
			{
				return GetAttributeValue(_root, _tagAttributiontext, _attrAttributionfont, true);
			}
			set
			{
				SetAttributeValue(_root, _tagAttributiontext, _attrAttributionfont, value);
			}
		}

		// accessors for tile server URL information
		public virtual string TileServerUrl
		{
			get
			{
				// from <Url/>
				return GetElementValue(_root, _tagUrl, false);
			}
			set
			{
				SetElementValue(_root, _tagUrl, value);
			}
		}

		public virtual string TileServerType
		{
			get
			{
				// from <TileServerInfo Type="...."/>
				return GetAttributeValue(_root, _tagTileserverinfo, _attrType, false);
			}
			set
			{
				SetAttributeValue(_root, _tagTileserverinfo, _attrType, value);
			}
        }

		// accessors for cache path from UI to DLL
		public virtual string CacheName
		{
			get
			{
				return _sCacheName;
			}
			set
			{
				_sCacheName = value;
			}
		}

	    public virtual int DefaultRequestTimeout => UtilityController.DefaultTileServerRequestTimeout;

	    public virtual int RequestTimeout
		{
			get
			{
				// from <Timeouts RequestTimeout="..."/>
				string sRequesttimeout = GetAttributeValue(_root, _tagTimeouts, _attrRequesttimeout, true);
				// int.Parse throws on non-numeric text in the attribute.
				if (sRequesttimeout == null)
					return DefaultRequestTimeout;
				else
					return int.Parse(sRequesttimeout);
			}
			set
			{
				// Values equal to the default are removed rather than written, so the file holds
				// only overrides; reading a missing attribute falls back to the default again.
				if (value == DefaultRequestTimeout) // then remove from the XML because it is the default
				{
					RemoveAttributeValue(_root, _tagTimeouts, _attrRequesttimeout);
				}
				else
				{
					SetAttributeValue(_root, _tagTimeouts, _attrRequesttimeout, value.ToString());
				}
			}
		}

	    public virtual int DefaultReadTimeout => UtilityController.DefaultTileServerReadTimeout;

	    public virtual int ReadTimeout
		{
			get
			{
				// from <Timeouts ReadTimeout="..."/>
				string sReadtimeout = GetAttributeValue(_root, _tagTimeouts, _attrReadtimeout, true);
				if (sReadtimeout == null)
					return DefaultReadTimeout;
				else
					return int.Parse(sReadtimeout);
			}
			set
			{
				if (value == DefaultReadTimeout) // then remove from the XML because it is the default
				{
					RemoveAttributeValue(_root, _tagTimeouts, _attrReadtimeout);
				}
				else
				{
					SetAttributeValue(_root, _tagTimeouts, _attrReadtimeout, value.ToString());
				}
			}
		}

		public virtual bool IgnoreExceptions
		{
			get
			{
				// from <IgnoreExceptions/>
				string sIgnore = GetElementValue(_root, _tagIgnoreExceptions, true);
				if (sIgnore == null)
					return false;
				else
					return bool.Parse(sIgnore);
			}
			set
			{
				// false is the default and is stored by leaving the element out; bool.Parse throws
				// on text other than true or false.
				if (value == false) // then remove from the XML because it is the default
				{
					RemoveElement(_root, _tagIgnoreExceptions);
				}
				else
				{
					SetElementValue(_root, _tagIgnoreExceptions, true.ToString());
				}
			}
		}

		// accessors for tile file information
		//
		public virtual string TileFileExtension
		{
			get
			{
				return _sTileFileExtension;
			}
			set
			{
				_sTileFileExtension = value;
			}
		}

		public virtual Size TileSize
		{
			get
			{
				// from <TileSize>
				string sHeight = GetAttributeValue(_root, _tagTilesize, _attrHeight, false);
				string sWidth = GetAttributeValue(_root, _tagTilesize, _attrWidth, true);
				// Without Width the tile is square with side Height. The Size is built from height
				// then width in both branches.
				if (sWidth == null)
				{
					// return square
					int nSize = int.Parse(sHeight);
					return new Size(nSize, nSize);
				}
				else
					return new Size(int.Parse(sHeight), int.Parse(sWidth));
			}
			set
			{
				SetAttributeValue(_root, _tagTilesize, _attrHeight, value.Height.ToString()); // height stays because is semantically more in milieu
				// Width 0 or equal to Height is stored as no Width, which the getter reads back as
				// square.
				if (value.Width == 0 || value.Width == value.Height) // then remove because unnecessary
				{
					RemoveAttributeValue(_root, _tagTilesize, _attrWidth);
				}
				else
				{
					SetAttributeValue(_root, _tagTilesize, _attrWidth, value.Width.ToString());
				}
			}
		}

	    public virtual int DefaultMinLevel => _defaultMinLevel;

	    public virtual int MinLevel
		{
			get
			{
				// from <MinLevel>
				string sLevel = GetElementValue(_root, _tagMinlevel, true);
				if (sLevel == null)
					return DefaultMinLevel; // return 1
				else
					return int.Parse(sLevel);
			}
			set
			{
				if (value == DefaultMinLevel) // then remove from the XML because it is the default
				{
					RemoveElement(_root, _tagMinlevel);
				}
				else
				{
					SetElementValue(_root, _tagMinlevel, value.ToString());
				}
			}
		}

		public virtual int MaxLevel
		{
			get
			{
				// from <MaxLevel>
				return int.Parse(GetElementValue(_root, _tagMaxlevel, false));
			}
			set
			{
				SetElementValue(_root, _tagMaxlevel, value.ToString());
			}
		}

		// accessors for tile definition location information

		public virtual int TestLevel
		{
			get
			{
				// from <TestTile><Level/></TestTile>
				string sLevel = GetElementValue(_root, _tagTestLevel, true);
				// Without a test tile the test level falls back to MinLevel, and row and column to
				// 0.
				if (sLevel == null)
					return MinLevel; // if no test tile, use min level
				else
					return int.Parse(sLevel);
			}
			set
			{
				System.Xml.XmlElement testtilenode = GetElement(_root, _tagTestTile);
				SetElementValue(testtilenode, _tagLevel, value.ToString());
			}
		}

		public virtual int TestRow
		{
			get
			{
				// from <TestTile><Row/></TestTile>
				string sRow = GetElementValue(_root, _tagTestRow, true);
				if (sRow == null)
					return 0; // if no test tile, use zero origin row
				else
					return int.Parse(sRow);
			}
			set
			{
				System.Xml.XmlElement testtilenode = GetElement(_root, _tagTestTile);
				SetElementValue(testtilenode, _tagRow, value.ToString());
			}
		}

		public virtual int TestColumn
		{
			get
			{
				// from <TestTile><Column/></TestTile>
				string sColumn = GetElementValue(_root, _tagTestColumn, true);
				if (sColumn == null)
					return 0; // if no test tile, use zero origin column
				else
					return int.Parse(sColumn);
			}
			set
			{
				System.Xml.XmlElement testtilenode = GetElement(_root, _tagTestTile);
				SetElementValue(testtilenode, _tagColumn, value.ToString());
			}

		}

		public virtual int GetColumnForUrl(int col)
		{
			// if no origin, or origin == "NW" default
			return col + StartTileNum;
		}

		public virtual int GetRowForUrl(int row, int level)
		{
			int nRowForUrl = row;
			// Origin is compared case-insensitively; any value other than "SW" leaves rows
			// unflipped.
			if (Origin.ToUpper() == "SW")
				nRowForUrl = NumTilesForLevel(level) - row - 1;
			nRowForUrl += StartTileNum;
			return nRowForUrl;
		}

		public virtual int GetLevelForUrl(int level)
		{
			int nLevelForUrl = level;

			//support inverted min and max level
			if (MaxLevel < MinLevel)
				nLevelForUrl = MinLevel - level;

			nLevelForUrl += StartTileNum;
			return nLevelForUrl;
		}

		public virtual int DefaultStartTileNum => _defaultStarttilenum;

	    public virtual int StartTileNum
		{
			get
			{
				// from <StartTileNum>								
				string sStartTileNum = GetElementValue(_root, _tagStarttilenum, true);
				if (sStartTileNum == null)
					return DefaultStartTileNum; // return 0
				else
					return int.Parse(sStartTileNum);
			}
			set
			{
				if (value == DefaultStartTileNum) // then remove from the XML because it is the default
				{
					RemoveElement(_root, _tagStarttilenum);
				}
				else
				{
					SetElementValue(_root, _tagStarttilenum, value.ToString());
				}
			}
		}

	    public string DefaultOrigin => _defaultOrigin;

	    public string Origin
		{
			get
			{
				// from <Origin>
				return GetElementValue(_root, _tagOrigin, true) ?? DefaultOrigin;
			}
			set
			{
				// The comparison is case-sensitive, so "NW" is stored while "nw" is removed.
				if (value == DefaultOrigin) // then we want to remove it from the XML because it is the default
				{
					RemoveElement(_root, _tagOrigin);
				}
				else
				{
					SetElementValue(_root, _tagOrigin, value);
				}
			}
		}

		public virtual string Locale
		{
			get
			{
				// from <Locale>
				return GetElementValue(_root, _tagLocale, true);
			}
			set
			{
				SetElementValue(_root, _tagLocale, value);
			}
		}

		public virtual string LogoFile => null;

	    #region XML file I/O
		protected TileServerInfo(ITsUtilityController utilityController)
		{
			UtilityController = utilityController;
			// The utility controller is required here; a null one throws, unlike the constructor
			// that takes an existing document.
			UtilityController.DetermineIfSupported(GetType());
			_xmlDoc = new XmlDocument();
			_sTileFileExtension = null;
			_sCacheName = "";
			// A new document gets the declaration and an empty root so the setters have an element
			// to write into.
			AddXmlHeader();
		}

		protected TileServerInfo(string xmlFile, XmlDocument xmlDoc, string cachename, string tempDir, ITsUtilityController utilityController)
		{
			UtilityController = utilityController;
			if (UtilityController != null)
				UtilityController.DetermineIfSupported(GetType());
			_xmlFile = xmlFile;
			_xmlDoc = xmlDoc;
			// _root is taken from the supplied document, which the factory has already validated.
			_root = _xmlDoc.DocumentElement;
			_sTileFileExtension = null;
            // The cache name is the temp directory followed directly by the name, so tempDir must
            // end with a separator.
            _sCacheName = $"{tempDir}{cachename}";
    	}

		protected void AddXmlHeader()
		{
            XmlDeclaration xmldecl = _xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
			_xmlDoc.AppendChild(xmldecl);
			XmlElement root = _xmlDoc.CreateElement(_tagTileserverinfo);
			_xmlDoc.AppendChild(root);
			_root =_xmlDoc.DocumentElement;
		}
		public virtual bool WriteXml(string xmlFile)
		{
			if (xmlFile == null)
			{
				throw (new ArgumentNullException(Resources.TS_Invalid_Configuration_File, new NullReferenceException()));
			}
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = true,
				Encoding = System.Text.Encoding.UTF8
			};
			// The writer uses UTF-8 with indenting; it is not closed if writing throws.
			XmlWriter writer = XmlWriter.Create(xmlFile, settings);
			_xmlDoc.WriteContentTo(writer);
			writer.Flush();
			writer.Close();
			return true;
		}
        #endregion

        #region XML Helpers
        protected XmlElement GetElement(XmlElement root, string sTag)
		{
			// Returns the existing child or creates an empty one, so setters for TestTile values
			// always have a parent.
			var element = (XmlElement)root.SelectSingleNode(sTag);
			if (element == null)
			{
				element = _xmlDoc.CreateElement(sTag);
				root.AppendChild(element);
			}
			return element;
		}

		protected string GetElementValue(XmlElement root, string sTag, bool bOptional)
		{
			string sValue = null;
			if (root != null)
			{
				XmlNodeList nodelist = root.SelectNodes(sTag);
				if (nodelist != null && nodelist.Count > 0)
					sValue = nodelist[0].InnerText;
			}
			// An empty element counts as missing, so required elements must have text.
			if (string.IsNullOrEmpty(sValue) && bOptional == false)
				throw new TileServerLoadException(string.Format(Resources.TS_Required_Element_Missing, sTag));
			return sValue;
		}

		protected void SetElementValueWithParentTag(XmlElement root, string sParentTag, string sTag, string value)
		{
			XmlNodeList nodelist = root.GetElementsByTagName(sParentTag);
			if (nodelist.Count == 0)
			{
				var newelement = _xmlDoc.CreateElement(sParentTag);
				SetElementValue(newelement, sTag, value);
				root.AppendChild(newelement);
			}
			else
			{
				XmlNode parentNode = nodelist[0];
				SetElementValue((XmlElement)parentNode, sTag, value);				
			}
		}

		protected void SetElementValue(XmlElement root, string sTag, string value)
		{
			// create the element if it doesn't exist
			if (root == null)
			{
				return;
			}

            var nodelist = root.SelectNodes(sTag);

			if (nodelist == null)
			{
				return;
			}

		    if (nodelist.Count == 0)
		    {
		        var element = _xmlDoc.CreateElement(sTag);
		        element.InnerText = value;
		        root.AppendChild(element);
		    }
		    else
		    {
		        nodelist[0].InnerText = value;
		    }
		}

		protected void RemoveElement(XmlElement root, string sTag)
		{
			if (root != null)
			{
				// Removes every descendant with this tag; RemoveChild assumes each is a direct
				// child of root.
				XmlNodeList nodelist = root.GetElementsByTagName(sTag);
				if (nodelist.Count != 0)
					foreach (XmlNode node in nodelist.Cast<XmlNode>().ToList())
						root.RemoveChild(node);
			}
		}

		protected void SetAttributeValue(XmlElement root, string sTag, string sAttr, string value)
		{
			if (root == null) // don't create here because this is an attribute of the root
				throw (new ArgumentNullException());
			// When the tag names the root itself the attribute goes on the root; appending an
			// attribute with an existing name replaces it.
			if (string.Compare(root.Name, sTag, StringComparison.Ordinal) == 0)
			{
				var attr = _xmlDoc.CreateAttribute(sAttr);
				attr.InnerText = value;
				root.Attributes.Append(attr);
				return;
			}

			// create the element & attribute if it doesn't exist
			XmlNodeList nodelist = root.GetElementsByTagName(sTag);
			if (nodelist.Count == 0)
			{
				var element = _xmlDoc.CreateElement(sTag);
				var attr = _xmlDoc.CreateAttribute(sAttr);
				attr.InnerText = value;
				element.Attributes.Append(attr);
				root.AppendChild(element);
				return;
			}

			// create the attribute if it doesn't exist
			var node = nodelist[0];
			bool bSetAttributeValue = false;
			var attributeCollection = node.Attributes;
			// An existing attribute is overwritten in place; otherwise a new one is appended
			// below.
			if (attributeCollection?.Count > 0)
			{
				var namedItem = attributeCollection.GetNamedItem(sAttr);
				if (namedItem != null)
				{
					namedItem.InnerText = value;
					bSetAttributeValue = true;
				}
			}
			if (!bSetAttributeValue)
			{
				var attr = _xmlDoc.CreateAttribute(sAttr);
				attr.InnerText = value;
				if (node.Attributes != null)
				{
					node.Attributes.Append(attr);
					// The node is re-appended to root, which moves it to the end of root's
					// children.
					root.AppendChild(node);					
				}
			}
		}

		// To remove an element from an XML document, first
		// find the element.  Then use the removeChild() function
		// from the node that owns the element to remove it. 
		protected void RemoveAttributeValue(XmlElement root, string sTag, string sAttr)
		{
			if (root == null) 
				throw (new ArgumentNullException());
			// check if attribute is in the root, and if so, remove it
			if (string.Compare(root.Name, sTag, StringComparison.Ordinal) == 0)
			{
				XmlAttributeCollection attrlist = root.Attributes;
				if (attrlist.Count > 0 && attrlist.GetNamedItem(sAttr) != null)
				{
					attrlist.Remove(attrlist[sAttr]);
				}
				return;
			}
			XmlNodeList nodelist = root.GetElementsByTagName(sTag);
			if (nodelist.Count != 0)
			{
				foreach (XmlNode node in nodelist.Cast<XmlNode>().ToList())
				{
					// first, verify it is the right attribute
					XmlAttributeCollection attrlist = node.Attributes;
					if (attrlist != null && attrlist.Count > 0 && attrlist.GetNamedItem(sAttr) != null)
						attrlist.Remove(attrlist[sAttr]);
					// second, after removing the attribute, if there are no attributes left, then just remove the node entirely
					if (node.Attributes != null && node.Attributes.Count == 0)
						RemoveElement(root, sTag);
				}
			}
		}

		protected string GetAttributeValue(XmlElement root, string sTag, string sAttribute, bool bOptional)
		{
			string sAttrValue = null;
			XmlNode nodeAttr = null;
			// root must not be null here; unlike the setters there is no null check.
			if (string.Compare(root.Name, sTag, StringComparison.Ordinal) == 0)
			{
				nodeAttr = root.Attributes.GetNamedItem(sAttribute);
			}
			else
			{
				XmlNodeList nodeLst = root.GetElementsByTagName(sTag);
				if (nodeLst.Count > 0)
				{
					XmlNode node = nodeLst[0];
					// get attributes
					if (node.Attributes != null)
					{
						XmlNamedNodeMap attrMap = node.Attributes;
						nodeAttr = attrMap.GetNamedItem(sAttribute);
					}
				}
			}
			if (nodeAttr != null)
			{
				sAttrValue = nodeAttr.Value;
			}

			// if there is no value, and this is required, then throw exception
			if (sAttrValue == null && bOptional == false)
				throw new TileServerLoadException(
                    string.Format(Resources.TS_Required_Attribute_Missing, sAttribute, sTag));

			return sAttrValue;
		}
		#endregion

		#region XML Validation

		// XML Schema handling routines
		// Throws when the tileserver information fails validation
		// against its schema
		public static void ValidationEventHandler(object sender, ValidationEventArgs e)
		{
			// Turns every validation event, warnings included, into an exception so validation
			// stops at the first problem.
			throw new XmlSchemaException(
                string.Format(Resources.TS_Schema_Validation_Failed, e.Message));
		}
		#endregion

		#region XML Factory 
		/// <summary>
		/// Creates a tiled base map layer from parsing the tileserver XML configuration
		/// Throws exception if file is not of proper format or is not validated by schema
		/// </summary>
		/// <param name="applicationHwnd"></param>
		/// <param name="xmlFilePath">string XML file to be parsed</param>
		/// <param name="cachename"></param>
		/// <param name="tempDir"></param>
		/// <param name="utilityController"></param>
		/// <returns></returns>
		public static ITileServerInfo TileServerInfoFactory(System.IntPtr applicationHwnd, string xmlFilePath, string cachename, string tempDir, IWmtsUtilityController utilityController)
		{
			// check for and set tile server type on backwards compatibility
			ITileServerInfo tsInfo;
            Stream stream = null;
            XmlReader xmlReader = null;
		    try
		    {
		        stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read);
		        // The application directory must end with a separator, since "schemas\\" is
		        // appended directly.
		        string schemaDir = $"{utilityController.ApplicationDirectory}{"schemas\\"}";
		        // The using block and the finally both close the reader; closing it again is
		        // harmless.
		        using (xmlReader = XmlReader.Create(stream))
		        {
		            XmlDocument xmlDoc = new XmlDocument();
		            xmlDoc.Load(xmlReader);

		            //now we need to determine which schema to use and then load that into the xml doc for validation purposes.
		            var tsType = DetermineTileServerType(xmlDoc);

		            if (tsType != null && tsType.Equals(TypeWmts, StringComparison.OrdinalIgnoreCase))
		            {
		                schemaDir += _wmtsSchemaFilename;
		            }
		            else
		            {
		                schemaDir += _tileServerSchemaFilename;
		            }

		            // The schema is chosen from the type read before validation, so the type
		            // lookup runs on unvalidated XML.
		            xmlDoc.Schemas.Add("", schemaDir);
		            // Any validation error throws from ValidationEventHandler, so no tile server
		            // info is built from an invalid file.
		            xmlDoc.Validate(ValidationEventHandler);
		            tsInfo = TileServerInfoFactory(applicationHwnd, xmlFilePath, xmlDoc, tsType, cachename,
		                tempDir, utilityController);
		        }
		    }
		    finally
		    {
		        xmlReader?.Close();
		        stream?.Close();
		    }
		    return tsInfo;
		}

		/// <summary>
		/// Creates a tiled base map layer from parsing the tileserver XML configuration
		/// Throws exception if file is not of proper format or is not validated by schema
		/// </summary>
		/// <param name="applicationHwnd"></param>
		/// <param name="xmlFilePath">String representing the path to the xml file</param>
		/// <param name="xmlDoc">XMLDocument that is validated according to the schema and where this tileserver type is supported</param>
		/// <param name="sType">String type of tileserver.</param>
		/// <param name="cachename"></param>
		/// <param name="tempDir"></param>
		/// <param name="utilityController"></param>
		/// <returns></returns>
		public static ITileServerInfo TileServerInfoFactory(System.IntPtr applicationHwnd, string xmlFilePath, XmlDocument xmlDoc, string sType, string cachename, string tempDir, IWmtsUtilityController utilityController)
		{
			_applicationHwnd = applicationHwnd;
			ITileServerInfo tsInfo = null;
			// An unknown or null type returns null rather than throwing; callers must check the
			// result.
			if (sType != null)
				switch (sType.ToLower())
				{
					case _typeBing:
						tsInfo = new BingTileServerInfo(xmlFilePath, xmlDoc, cachename, tempDir, utilityController);
						break;
					case _typeQuadkey:
						tsInfo = new QuadKeyTileServerInfo(xmlFilePath, xmlDoc, cachename, tempDir, utilityController);
						break;
					case _typeLrc:
						tsInfo = new LevelRowColumnTileServerInfo(xmlFilePath, xmlDoc, cachename, tempDir, utilityController);
						break;
					case _typeLrcJapanese:
						tsInfo = new LevelRowColumnJapaneseTileServerInfo(xmlFilePath, xmlDoc, cachename, tempDir, utilityController);
						break;
					case TypeWmts:
						tsInfo = new WmtsInfo(xmlFilePath, xmlDoc, cachename, tempDir, utilityController);
						break;
				}
			return tsInfo;
		}

		/// <summary>
		/// Creates a tiled base map layer for a specified type
		/// </summary>
		/// <param name="sType">Valid tileserver type</param>
		/// <param name="url">server url</param>
		/// <param name="tempDir"> temporary directory</param>
		/// <param name="utilityController"></param>
		/// <returns></returns>
		public static ITileServerInfo TileServerInfoFactoryByType(string sType, string url, string tempDir, IWmtsUtilityController utilityController)
		{
			ITileServerInfo tsInfo = null;
			if (sType != null)
				switch (sType.ToLower())
				{
					case _typeBing:
						tsInfo = new BingTileServerInfo(utilityController);
						break;
					case _typeQuadkey:
						// if its from the bing url, then call it bing
						tsInfo = BingTileServerInfo.IsBing(url) ? new BingTileServerInfo(utilityController) : new QuadKeyTileServerInfo(utilityController);
						break;
					case _typeLrc:
						tsInfo = new LevelRowColumnTileServerInfo(utilityController);
						break;
					case TypeWmts:
						tsInfo = new WmtsInfo(utilityController, url, tempDir);
						break;
					case _typeLrcJapanese:
						tsInfo = new LevelRowColumnJapaneseTileServerInfo(utilityController);
						break;
				}
			return tsInfo;
		}

		// Given a tileserverinfo XML document, determine the type of tileserver
		private static string DetermineTileServerType(System.Xml.XmlNode xmlDoc)
		{
			string sType = null;
			// select the TileServerInfo node
			XmlNode root = xmlDoc.SelectSingleNode(_tagTileserverinfo);
			if (root != null)
			{
				// now get the type attribute
				var rootAttrs = root.Attributes;
				if (rootAttrs != null)
				{
					// A TileServerInfo root without a Type attribute makes GetNamedItem return
					// null and this line throw; the factory validates only after this call, so the
					// schema does not guard it.
					sType = rootAttrs.GetNamedItem(_attrType).Value.ToLower();
					// if the type is quadkey and the url is bing, then make the type bing
					XmlNode urlnode = root.SelectSingleNode(_tagUrl);
					// A quadkey source whose Url is recognised as Bing is treated as Bing,
					// matching TileServerInfoFactoryByType.
					if (_typeQuadkey == sType && urlnode != null && BingTileServerInfo.IsBing(urlnode.InnerText))
						sType = _typeBing;
				}
			}
			return sType;
		}
        #endregion

        #region common tool functions

        protected int NumTilesForLevel(int level)
        {
            // Gives 2^level tiles per side, e.g. level 1 gives 2, level 3 gives 8. Level 0 gives
            // 1; the result passes through double, so very large levels overflow Convert.ToInt32.
            return Convert.ToInt32((2) * Math.Pow(2, level - 1));
        }

        #endregion
    }
}
