/*
 * Holds the string constants for a workspace XML document: element and attribute names, fixed
 * attribute values, namespace prefixes with their URIs, schema version names and .NET date and
 * time format strings. The one class keeps no state, and every member is a const reached through
 * the type name. Many values share one scheme: "teltatro:" followed by a category, and often a
 * space with a unit, type or operator, so related values begin with the same text. C# copies const
 * values into calling code when that code is compiled, so a changed public value reaches other
 * assemblies only after they are rebuilt, while internal members are visible only inside this
 * assembly. Several different member names hold the same string, and some names differ from their
 * values, so the value is what appears in a document.
 */
using System;

namespace TeltaTro.MelsaNex.Mws
{
   /// <summary>
   /// Holds only const fields, which C# makes implicitly static, so each is read as MwsTags.name
   /// and no instance is needed. Access is mixed: public members can be seen from other assemblies,
   /// internal ones only here, and the value of either kind is fixed into its callers when they are
   /// compiled.
   /// </summary>
   internal class MwsTags
   {
      // teltatro namespace tags
      // schema versioning
      internal const string schemaVersion1_5 = @"MXP_WorkSpace_1_5";
      /// <summary>
      /// The six version names share the text MXP_WorkSpace_ and differ only in the trailing
      /// major_minor pair, from 1_0 to 1_5. An ordinal string compare puts them in version order
      /// only while both parts stay single digits, since "1_10" would sort before "1_2".
      /// </summary>
      internal const string schemaVersion1_4 = @"MXP_WorkSpace_1_4";
      internal const string schemaVersion1_3 = @"MXP_WorkSpace_1_3";
      internal const string schemaVersion1_2 = @"MXP_WorkSpace_1_2";
      internal const string schemaVersion1_1 = @"MXP_WorkSpace_1_1";
      internal const string schemaVersion1_0 = @"MXP_WorkSpace_1_0";
      /// <summary>
      /// This is its own literal and does not refer to schemaVersion1_5, so the two agree only
      /// while both texts are kept the same. Moving to a newer schema therefore means adding a
      /// version constant and also changing this text.
      /// </summary>
      internal const string curSupportedSchemaVersion = @"MXP_WorkSpace_1_5";
      // workspace version
      public const string attrVersion = "version";
      // workspace locale
      public const string attrLocale = "locale";
      // workspace date
      public const string attrDate = "date";
      // workspace application
      public const string attrApplication = "application";      // file:ws application="1:3:0"
      /// <summary>
      /// This is the prefix for the compound value strings in this class. They follow the pattern
      /// prefix, colon, category, space, unit. For example, TELTATRO + ":" + catImageSize + " " +
      /// sizePixel gives "teltatro:imagesize pixel", which is exactly valPixelUnit.
      /// </summary>
      public const string TELTATRO = "teltatro";
      /// <summary>
      /// Under the prefix pattern in the summary above, TELTATRO + ":" + catCoordSys gives
      /// "teltatro:coordsys". This class declares no unit constant to follow it.
      /// </summary>
      internal const string catCoordSys = "coordsys";
      /// <summary>
      /// TELTATRO + ":" + catLength gives "teltatro:length", which is the same text as
      /// UOM_PREFIX_TELTATRO_LENGTH, although the two are separate literals and must be kept in
      /// step by hand.
      /// </summary>
      public const string catLength = "length";
      public const string catImageSize = "imagesize";
      /// <summary>
      /// Unit part of valPixelUnit. It has no leading space, because the space between the category
      /// and the unit comes from the join shown in the TELTATRO summary.
      /// </summary>
      internal const string sizePixel = "pixel";
      // workspace TAGS
      public const string tagPoint = "Point";
      // namespaces
      public const string nsXMLNS = "xmlns";
      /// <summary>
      /// Each namespace appears as a prefix constant followed by a URI constant named with a String
      /// suffix. XML namespace matching compares the URI and not the prefix, so the URI text is the
      /// part that must match a document exactly, while a prefix is only a local label.
      /// </summary>
      public const string nsGML = "gml";
      public const string nsGMLString = "http://www.opengis.net/gml";
      /// <summary>
      /// The XML Schema namespace pair. The xs prefix is the usual one for that namespace, but any
      /// prefix bound to the same URI names the same namespace.
      /// </summary>
      internal const string nsXS = "xs";
      internal const string nsXSString = "http://www.w3.org/2001/XMLSchema";
      /// <summary>
      /// The mxp pair is this format's own namespace. The gml, xs, xlink and svg pairs name
      /// published standards.
      /// </summary>
      public const string nsMXP = "mxp";
      public const string nsMXPString = "http://www.teltatro.com/mxp";
      /// <summary>
      /// The XLink namespace pair. Attributes from that standard, such as href, carry this
      /// namespace when they appear in a document.
      /// </summary>
      internal const string nsXLINK = "xlink";
      internal const string nsXLINKString = "http://www.w3.org/1999/xlink";
      /// <summary>
      /// The SVG namespace pair. Several style attribute names further down, such as fill and
      /// stroke-linecap, use the same spelling as SVG presentation attributes.
      /// </summary>
      internal const string nsSVG = "svg";
      internal const string nsSVGString = "http://www.w3.org/2000/svg";

      // gml tags
      // Envelope
      internal const string tagEnvelope = "Envelope";
      // Coordinates
      internal const string tagCoordinates = "coordinates";
      /// <summary>
      /// GML can give coordinates in two ways: as a coordinates element that holds separated text,
      /// or as a pos element that holds one position as numbers separated by whitespace.
      /// </summary>
      internal const string tagPOS = "pos";
      /// <summary>
      /// srsName is the GML attribute that names a geometry's spatial reference system. It differs
      /// in case from the element name in tagSRSName, "SRSName", and XML names are case-sensitive,
      /// so the two cannot be swapped.
      /// </summary>
      internal const string attrSrsName = "srsName";
      /// <summary>
      /// In a GML coordinates element, decimal gives the decimal mark and cs gives the separator
      /// between the values of one tuple.
      /// </summary>
      internal const string attrDecimal = "decimal";
      internal const string attrCoordSeparator = "cs";
      /// <summary>
      /// With these two defaults, the text "1.5,2 3,4.25" reads as two tuples, "1.5,2" and
      /// "3,4.25", split at the space. Each tuple then splits at the comma into x and y, which
      /// gives the points (1.5, 2) and (3, 4.25).
      /// </summary>
      internal const string DEFAULT_COORD_SEPARATOR = ",";
      internal const string DEFAULT_TUPLE_SEPARATOR = " ";

      // teltatro namespaces
      public const string attrID = "id";
      /// <summary>
      /// A lowercase attribute name. The element names tagName, "Name", and tagAlias, "Alias",
      /// further down are different XML names from attrName and attrAlias.
      /// </summary>
      public const string attrName = "name";
      // GML name attribute
      public const string attrAlias = "alias";
      /// <summary>
      /// Compound unit strings in this class, such as "teltatro:length pt", contain one space,
      /// which divides the category from the unit.
      /// </summary>
      public const string attrUOM = "uom";
      internal const string attrURI = "uri";
      /// <summary>
      /// The member named attr holds the whole word "attribute". The other attr-prefixed members
      /// hold short attribute names.
      /// </summary>
      internal const string attr = "attribute";
      /// <summary>
      /// The lowercase attribute name ref. The tags ending in Ref, such as tagDataSourceRef and
      /// tagJoinDataSourceRef, are element names and separate from it.
      /// </summary>
      public const string attrRef = "ref";
      // attrURI is a temp workaround for a bug in our XMLNode
      internal const string attrReadOnly = "readOnly";
      /// <summary>
      /// A single space, the same text as DEFAULT_TUPLE_SEPARATOR. The numbers 3, 4 and 5 joined
      /// with it read "3 4 5".
      /// </summary>
      internal const string delimitNumeric = " ";
      /// <summary>
      /// These are .NET custom format strings. "fffffff" writes seven fractional-second digits,
      /// which is the full resolution of a DateTime tick. "HH" writes the hour as 00 to 23.
      /// </summary>
      internal const string dateFormat = @"yyyy-MM-dd";
      /// <summary>
      /// Lowercase mm means minutes, while uppercase MM in dateFormat means month, so swapping the
      /// case would put the wrong field in the text. A time of 3 hours, 4 minutes and 5.5 seconds
      /// formats as "03:04:05.5000000", with the fraction padded to seven digits.
      /// </summary>
      internal const string timeFormat = @"HH:mm:ss.fffffff";
      internal const string attrType = "type";
      /// <summary>
      /// Lowercase x and y are attribute names. tagXAttribute and tagYAttribute further down are
      /// separate element names, "XAttribute" and "YAttribute".
      /// </summary>
      internal const string attrX = "x";
      internal const string attrY = "y";
      /// <summary>
      /// The cache attributes run from useCache to maxSize. All of them are short camelCase names,
      /// and they are matched by exact case.
      /// </summary>
      internal const string attrUseCache = "useCache";
      internal const string attrCacheAll = "cacheAll";
      internal const string attrCacheType = "cacheType";
      internal const string attrCacheMaxAge = "maxAge";
      internal const string attrCacheMaxRecords = "maxRecords";
      /// <summary>
      /// The attribute text written for attrCacheMaxViews is "maxOldViews", not "maxViews", so a
      /// document must use that spelling.
      /// </summary>
      internal const string attrCacheMaxViews = "maxOldViews";
      internal const string attrCacheMaxSize = "maxSize";
      /// <summary>
      /// These two members hold values, "nativeFile" and "memory", and not attribute names, even
      /// though both names start with attr and follow attrCacheType.
      /// </summary>
      internal const string attrCacheTypeNative = "nativeFile";
      internal const string attrCacheTypeMemTable = "memory";

      /// <summary>
      /// vs is a two-letter attribute name, like GML's cs. The delimiter attribute declared below
      /// it is a different name.
      /// </summary>
      internal const string attrValueSeparator = "vs";
      internal const string attrHeadings = "headings";

      internal const string attrDelimiter = "delimiter";
      internal const string valObjValueType = "obj";
      internal const string valTeltaTroPseudoKeyColumn = @"MI_KEY";
      /// <summary>
      /// valTrue and valFalse are lowercase, matching the true and false literals of XML Schema
      /// booleans. Attributes commented "true or false" in this class are spelled with these exact
      /// texts.
      /// </summary>
      internal const string valTrue = "true";
      internal const string valFalse = "false";

      // Tags
      internal const string tagUserData = "UserData";
      /// <summary>
      /// The element name keeps an uppercase S in WorkSpace. XML names are case-sensitive, so
      /// "Workspace" would be a different element.
      /// </summary>
      public const string tagWorkSpace = "WorkSpace";
      public const string tagTeltatroApplicationData = "TeltatroApplicationData";
      // datasource
      internal const string tagDataSourceDefinitionSet = "DataSourceDefinitionSet";
      // Request DataSource
      internal const string tagShapeFileDataSourceDefinition = "ShapeFileDataSourceDefinition";
      /// <summary>
      /// Each data source kind has its own element ending in DataSourceDefinition. Six kinds in
      /// this class, DB, ShapeFile, DBase, Ascii, Access and AdoNet, also have a matching element
      /// ending in DataSourceMetadata.
      /// </summary>
      internal const string tagResultSetDataSourceDefinition = "ResultSetDataSourceDefinition";
      internal const string tagResultSetSelectionCondition = "ResultSetSelectionCondition";
      internal const string tagGridFileDataSourceDefinition = "GridFileDataSourceDefinition";
      internal const string tagRasterFileDataSourceDefinition = "RasterFileDataSourceDefinition";
      internal const string tagTABFileDataSourceDefinition = "TABFileDataSourceDefinition";
      internal const string tagDBDataSourceDefinition = "DBDataSourceDefinition";
      internal const string tagXDPDataSourceDefinition = "XDPDataSourceDefinition";
      internal const string tagFeatureCollectionDataSourceCache = "FeatureCollectionDataSourceCache";
      internal const string tagFeatureCollectionDataSourceDefinition = "FeatureCollectionDataSourceDefinition";
      /// <summary>
      /// The member name spells TeltaTro with a capital T in the middle, but the element text is
      /// "TeltatroSQLDataSourceDefinition" with a lowercase t. The same holds for
      /// tagTeltaTroSQLQuery.
      /// </summary>
      internal const string tagTeltaTroSQLDataSourceDefinition = "TeltatroSQLDataSourceDefinition";
      internal const string tagDataSourceName = "DataSourceName";
      // require a DBDataSourceName : constains dbname dbuser dbpwd
      internal const string tagDBTable = "DBTable";
      /// <summary>
      /// DBQuery, Query and TeltatroSQLQuery are three separate element names, and none of them
      /// matches another by prefix.
      /// </summary>
      internal const string tagDBQuery = "DBQuery";
      internal const string tagQuery = "Query";
      internal const string tagTeltaTroSQLQuery = "TeltatroSQLQuery";
      // Result DataSource
      internal const string tagDBDataSourceMetadata = "DBDataSourceMetadata";
      /// <summary>
      /// The cache element names are DBDataSourceCache and FeatureCollectionDataSourceCache. The
      /// shape file cache further down is written only as "PersistentCache".
      /// </summary>
      internal const string tagDBDataSourceCache = "DBDataSourceCache";
      internal const string tagShapeFileDataSourceMetadata = "ShapeFileDataSourceMetadata";
      internal const string tagFeatureGeometryAttribute = "FeatureGeometryAttribute";
      internal const string tagFeatureGeometryAttributeDimension = "FeatureGeometryAttributeDimension";
      internal const string tagFeatureDefaultView = "FeatureDefaultView";
      internal const string tagKeyAttributes = "KeyAttributes";
      internal const string tagFeatureXYAttributes = "FeatureXYAttributes";
      internal const string tagFeatureStyleAttribute = "FeatureStyleAttribute";
      internal const string tagFeatureStyle = "FeatureStyle";
      /// <summary>
      /// FileName and FilePath are separate elements, so a value placed under one is not found
      /// under the other.
      /// </summary>
      internal const string tagFileName = "FileName";
      // Client app only
      internal const string tagFilePath = "FilePath";

      internal const string tagDBaseFileDataSourceDefinition = "DBaseFileDataSourceDefinition";
      internal const string tagDBaseFileDataSourceMetadata = "DBaseFileDataSourceMetadata";
      internal const string tagAsciiFileDataSourceDefinition = "AsciiFileDataSourceDefinition";
      internal const string tagAsciiFileDataSourceMetadata = "AsciiFileDataSourceMetadata";
      internal const string tagAccessFileDataSourceDefinition = "AccessFileDataSourceDefinition";
      internal const string tagAccessFileDataSourceMetadata = "AccessFileDataSourceMetadata";
      // ShapeFile data source
      internal const string tagShapeFileAttributeDefinitionList = "ShapeFileAttributeDefinitionList";
      internal const string tagFileAttributeDefinitionList = "FileAttributeDefinitionList";
      internal const string tagFileGeometryAttributeDefinition = "FileGeometryAttributeDefinition";
      internal const string tagFileAttributeDefinition = "FileAttributeDefinition";
      internal const string tagMapFileReference = "MapFileReference";
      /// <summary>
      /// The member name ends in CharSet, but the element text is "FileCharset" with a lowercase s,
      /// and that text is what a document must contain.
      /// </summary>
      internal const string tagFileCharSet = "FileCharset";
      internal const string tagFileXYAttributes = "FileXYAttributes";
      /// <summary>
      /// The geometry reference, match attribute and ref match attribute names sit together with
      /// the XY attribute names. Each is a separate element name.
      /// </summary>
      internal const string tagDataSourceGeometryReference = "DataSourceGeometryReference";
      internal const string tagXAttribute = "XAttribute";
      internal const string tagYAttribute = "YAttribute";
      internal const string tagNullPointValue = "NullPointValue";
      internal const string tagMatchAttribute = "MatchAttribute";
      internal const string tagRefMatchAttribute = "RefMatchAttribute";
      /// <summary>
      /// Ends with a space so that a type name can be appended directly. For example, valValueType
      /// + "time" gives "teltatro:type time", which is the text of valTimeValueType.
      /// </summary>
      internal const string valValueType = "teltatro:type ";
      internal const string attrConvert = "convert";


      /// <summary>
      /// A lowercase value, distinct from the public element name tagPoint, whose text is "Point".
      /// </summary>
      internal const string valPoint = "point";

      // TAB data source
      internal const string tagAccessTableName = "AccessTableName";
      internal const string tagAccessPassword = "AccessPassword";
      internal const string tagAccessVersion = "AccessVersion";

      // XDP data source
      internal const string tagXDPDefined = "XDPDefined";

      // AdoNet  data source
      internal const string tagAdoNetDataSourceDefinition = "AdoNetDataSourceDefinition";
      /// <summary>
      /// The AdoNet group follows the same Definition and Metadata naming as the other data
      /// sources, and adds description, cache parameter, XY spatial schema and encoded key list
      /// elements.
      /// </summary>
      internal const string tagAdoNetDataSourceMetadata = "AdoNetDataSourceMetadata";
      internal const string tagAdoNetDescription = "AdoNetDescription";
      internal const string tagAdoNetCacheParameters = "AdoNetCacheParameters";
      internal const string tagAdoNetSpatialSchemaXY = "AdoNetSpatialSchemaXY";
      internal const string tagAdoNetEncodedKeyList = "AdoNetEncodedKeyList";
      // custom attributes
      internal const string tagCustomAttributesDefinitionList = "CustomAttributesDefinitionList";
      /// <summary>
      /// Custom attribute definitions nest a list of definitions, and each definition holds a list
      /// of attributes. Geometry and style custom attributes have their own element names.
      /// </summary>
      internal const string tagCustomAttributesDefinition = "CustomAttributesDefinition";
      internal const string tagCustomAttributeList = "CustomAttributeList";
      internal const string tagCustomAttribute = "CustomAttribute";
      internal const string tagCustomGeometryAttribute = "CustomGeometryAttribute";
      internal const string tagCustomStyleAttribute = "CustomStyleAttribute";
      /// <summary>
      /// Joins and refinements have the same shape. Each has a data source reference element, a
      /// condition element and an attribute name element, and only the Join or Refine word differs.
      /// </summary>
      internal const string tagJoinDataSourceRef = "JoinDataSourceRef";
      internal const string tagCustomAttributeJoinCondition = "CustomAttributeJoinCondition";
      internal const string tagJoinAttributeName = "JoinAttributeName";
      internal const string tagRefineDataSourceRef = "RefineDataSourceRef";
      internal const string tagCustomAttributeRefineCondition = "CustomAttributeRefineCondition";
      internal const string tagRefineAttributeName = "RefineAttributeName";
      /// <summary>
      /// The three values declared right after compute are "static", "dynamic" and "change", all
      /// lowercase.
      /// </summary>
      internal const string attrCompute = "compute";
      internal const string valStatic = "static";
      internal const string valDynamic = "dynamic";
      internal const string valChange = "change";

      /// <summary>
      /// "file" is a value, and attrDBType names the attribute "dbType". They are declared side by
      /// side.
      /// </summary>
      internal const string FileDBType = "file";
      internal const string attrDBType = "dbType";

      // tags and attributes associated with MapDefinition connections
      internal const string tagMapDefinitionNamedResources = "MapDefinitionNamedResources";
      internal const string tagConnectionSet = "ConnectionSet";
      internal const string tagConnectionMember = "ConnectionMember";

      /// <summary>
      /// DB, file and XDP connections, and WMS connections further down, each come as a named
      /// element and an inline element. The two in each pair differ only by the Inline prefix.
      /// </summary>
      internal const string tagDBConnection = "DBConnection";
      internal const string tagInlineDBConnection = "InlineDBConnection";
      internal const string tagFileConnection = "FileConnection";
      internal const string tagXDPConnection = "XDPConnection";
      internal const string tagInlineXDPConnection = "InlineXDPConnection";
      internal const string tagInlineFileConnection = "InlineFileConnection";

      internal const string tagConnectionName = "ConnectionName";
      /// <summary>
      /// DSN, ODBCConnectionString and OCIConnectionString are written in uppercase, and XML
      /// matching keeps that case.
      /// </summary>
      internal const string tagDSN = "DSN";
      internal const string tagODBCConnectionString = "ODBCConnectionString";
      internal const string tagOCIConnectionString = "OCIConnectionString";
      // Wms connections
      internal const string tagWMSConnection = "WMSConnection";
      internal const string tagInlineWMSConnection = "InlineWMSConnection";
      /// <summary>
      /// The WMS connection keeps two URLs, one for capabilities and one for map requests, as
      /// separate elements.
      /// </summary>
      internal const string tagWMSCapabilitiesURL = "WMSCapabilitiesURL";
      internal const string tagWMSMapURL = "WMSMapURL";
      // Wms data source
      internal const string tagWMSDataSourceDefinition = "WMSDataSourceDefinition";
      internal const string tagWMSConfiguration = "WMSConfiguration";
      internal const string tagWMSVersion = "WMSVersion";
      internal const string tagWMSExceptionFormat = "WMSExceptionFormat";
      internal const string tagWMSImageFormat = "WMSImageFormat";
      /// <summary>
      /// The member name ends in Stype, but the element text is "WMSImageStyle". Documents use the
      /// value.
      /// </summary>
      internal const string tagWMSImageStype = "WMSImageStyle";
      internal const string tagWMSLayerList = "WMSLayerList";
      internal const string tagWMSLayer = "WMSLayer";
      internal const string tagWMSLayerName = "WMSLayerName";
      internal const string tagWMSLayerStyle = "WMSLayerStyle";
      internal const string attrBackgroundColor = "background-color";     // string e.g. (255,255,255)
      /// <summary>
      /// Hyphenated like background-color and the SVG-style attributes further down, unlike most
      /// camelCase attributes in this class.
      /// </summary>
      internal const string attrBackgroundOpacity = "background-opacity";
      internal const string tagSRSName = "SRSName";
      /// <summary>
      /// Both are bare words with no colon, so any code that joins one with a numeric code has to
      /// supply its own separator.
      /// </summary>
      internal const string EPSG = "EPSG";
      internal const string SRID = "SRID";
      internal const string tagMapDefinitionSet = "MapDefinitionSet";
      internal const string tagMapDefinition = "MapDefinition";
      /// <summary>
      /// defaultMapDefinition is an attribute name, separate from the MapDefinitionSet and
      /// MapDefinition elements.
      /// </summary>
      internal const string attrDefaultMapDefinition = "defaultMapDefinition";
      internal const string tagDisplayConditions = "DisplayConditions";
      internal const string tagMapSize = "MapSize";
      /// <summary>
      /// Public element names for the image size. Their case differs from the lowercase attrHeight
      /// and attrWidth.
      /// </summary>
      public const string tagImageWidth = "ImageWidth";
      public const string tagImageHeight = "ImageHeight";
      // This key value us used to cached page-related map display conditions in UserData
      internal const string tagZoomAndCenter = "ZoomAndCenter";
      /// <summary>
      /// ZoomAndCenter and ScaleAndCenter are parallel element names. valPreserveScale and
      /// valPreserveZoom further down use the same scale and zoom wording.
      /// </summary>
      internal const string tagScaleAndCenter = "ScaleAndCenter";
      internal const string tagMapScale = "MapScale";
      internal const string tagMapZoom = "MapZoom";
      /// <summary>
      /// DisplayCoordSys, ProjectedCRS and GeographicCRS are three separate element names.
      /// </summary>
      internal const string tagDisplayCoordSys = "DisplayCoordSys";
      internal const string tagProjectedCRS = "ProjectedCRS";
      internal const string tagGeographicCRS = "GeographicCRS";
      internal const string tagResizeMethod = "ResizeMethod";
      internal const string tagMapRotation = "MapRotation";
      internal const string tagRasterConditions = "RasterConditions";
      internal const string attrOptimizeRasterLayers = "optimizeRasterLayers";      // true or false
      internal const string attrOptimizeVectorLayers = "optimizeVectorLayers";     // true or false
      /// <summary>
      /// Lowercase values "screen" and "printer", declared between the raster optimization
      /// attributes and trueColor.
      /// </summary>
      internal const string valScreen = "screen";
      internal const string valPrinter = "printer";
      internal const string attrTrueColor = "trueColor";    // true or false
      /// <summary>
      /// The two values declared after dither are "halfTone" and "errorDiffusion".
      /// </summary>
      internal const string attrDither = "dither";
      internal const string valHalfTone = "halfTone";
      internal const string valErrorDiffusion = "errorDiffusion";
      /// <summary>
      /// The reprojection value "optimized" follows this attribute, and "cubicConvolution" and
      /// "nearestNeighbor" follow the resampling attribute.
      /// </summary>
      internal const string attrRasterReprojection = "rasterReprojection";
      internal const string valOptimized = "optimized";
      internal const string attrRasterReprojectionResampling = "rasterReprojectionResampling";
      internal const string valCubicConvolution = "cubicConvolution";
      internal const string valNearestNeighbor = "nearestNeighbor";
      internal const string tagRenderingOptions = "RenderingOptions";
      internal const string attrEnableOpacity = "enableOpacity";              // true or false
      internal const string attrEnableAntiAlias = "enableAntiAlias";          // true or false

      internal const string valPreserveScale = "preserveScale";
      internal const string valPreserveZoom = "preserveZoom";
      /// <summary>
      /// These follow the same prefix pattern as the unit values: "teltatro:angle" followed by the
      /// unit, either deg or rad.
      /// </summary>
      internal const string valAngleDegreeValueType = "teltatro:angle deg";
      /// <summary>
      /// Joined with the summary's pattern, "teltatro:angle rad" splits at its space into the
      /// category "teltatro:angle" and the unit "rad".
      /// </summary>
      internal const string valAngleRadianValueType = "teltatro:angle rad";
      internal const string tagMapPreferences = "MapPreferences";
      internal const string tagDistanceUnit = "DistanceUnit";
      /// <summary>
      /// volatile and volatility are two different attribute names, so reading one does not find a
      /// value written under the other.
      /// </summary>
      internal const string attrVolatile = "volatile";
      internal const string attrVolatility = "volatility";
      /// <summary>
      /// This lowercase attribute differs from the element "Visibility" at tagVisibility, the
      /// element "Visible" at tagVisible and the attribute "visible" at attrVisible.
      /// </summary>
      internal const string attrVisibility = "visibility";
      internal const string attrVisibleRange = "visibleRange";
      internal const string attrMergeStyle = "mergeStyle";

      // UserData
      internal const string tagFeatureLayer = "FeatureLayer";
      internal const string tagLayerGroupOverrides = "LayerGroupOverrides";
      internal const string tagLayerList = "LayerList";
      internal const string tagBaseFeatureStyle = "BaseFeatureStyle";                        // defined in legends.cs
      /// <summary>
      /// The member name ends in ModifierList, but the element text is
      /// "FeatureStyleModifierThemeList".
      /// </summary>
      internal const string tagFeatureStyleModifierList = "FeatureStyleModifierThemeList";
      internal const string tagFeatureOverrideStyleModifier = "FeatureStyleOverrideTheme";
      internal const string tagVisibility = "Visibility";
      internal const string tagVisibleRange = "VisibleRange";
      /// <summary>
      /// ZoomRange and ScaleRange are separate elements, beside the VisibleRange element.
      /// </summary>
      internal const string tagZoomRange = "ZoomRange";
      internal const string tagScaleRange = "ScaleRange";
      internal const string tagLayerGroup = "LayerGroup";
      internal const string tagLayerDisplayConditionsSet = "LayerDisplayConditionsSet";
      public const string tagDataSourceRef = "DataSourceRef";
      // Grid display conditions
      internal const string attGraticuleAutoSpacing = "GraticuleAutoSpacing";
      internal const string attLabelWithDisplayCsysUnit = "LabelWithDisplayCsysUnit";
      internal const string tagGraticuleLayer = "GraticuleLayer";
      internal const string tagGraticuleExtents = "GraticuleExtents";
      internal const string tagGraticuleSpacing = "GraticuleSpacing";
      /// <summary>
      /// The member names say Spacing, but the element texts are "GraticuleLineSpacingValue" and
      /// "GraticuleLineSpacingUnit".
      /// </summary>
      internal const string tagGraticuleSpacingValue = "GraticuleLineSpacingValue";
      internal const string tagGraticuleSpacingUnit = "GraticuleLineSpacingUnit";
      internal const string tagMajorGraticuleLine = "MajorGraticuleLine";
      internal const string tagMinorGraticuleLine = "MinorGraticuleLine";
      internal const string tagLatitudeLabels = "LatitudeLabels";
      internal const string tagLongitudeLabels = "LongitudeLabels";
      internal const string tagLatitudeLocation = "LatitudeLabelLocation";
      internal const string tagLongitudeLocation = "LongitudeLabelLocation";
      /// <summary>
      /// The eight location values cover four sides, each with an inside form and an outside form.
      /// </summary>
      internal const string valLeftOutside = "leftOutside";
      internal const string valLeftInside = "leftInside";
      internal const string valRightOutside = "rightOutside";
      internal const string valRightInside = "rightInside";
      internal const string valTopOutside = "topOutside";
      internal const string valTopInside = "topInside";
      internal const string valBottomOutside = "bottomOutside";
      internal const string valBottomInside = "bottomInside";
      /// <summary>
      /// "degree" is singular here, while valDegreeUnits further down is "degrees". The two texts
      /// do not match each other.
      /// </summary>
      internal const string valDegrees = "degree";
      internal const string valFeet = "feet";
      internal const string valMeters = "meter";
      public const string tagStyle = "Style";          // defined in svg
      internal const string tagCompositeStyle = "CompositeStyle";
      public const string tagAreaStyle = "AreaStyle";
      public const string tagLineStyle = "LineStyle";
      internal const string tagInterior = "Interior";
      internal const string tagPen = "Pen";
      public const string tagPointStyle = "PointStyle";     // defined only in legends.cs (NOT SVG !!!!)
      internal const string tagFontSymbol = "FontSymbol";
      public const string tagFontStyle = "FontStyle";
      /// <summary>
      /// The member name is tagTextStyle, but the element text is "TeltatroTextObjectStyle".
      /// </summary>
      internal const string tagTextStyle = "TeltatroTextObjectStyle";
      internal const string tagDefs = "Defs";
      internal const string tagPattern = "Pattern";
      internal const string tagBitmap = "Bitmap";
      internal const string tagColorAdjustmentSet = "ColorAdjustmentSet";
      internal const string tagColorAdjustment = "ColorAdjustment";
      // Attributes
      internal const string attrColor = "color";
      internal const string attrValue = "value";
      /// <summary>
      /// "color-1" and "color-2" are two numbered attributes next to the plain "color".
      /// </summary>
      internal const string attrColor1 = "color-1";
      internal const string attrColor2 = "color-2";
      internal const string attrOpacity = "opacity";
      // isRenderable grid render seettings
      internal const string tagGridStyle = "GridStyle";
      internal const string tagRasterStyle = "RasterStyle";
      internal const string tagGridInflectionList = "GridInflectionList";
      internal const string tagGridInflection = "GridInflection";
      /// <summary>
      /// Has the same text as attrID, "id", so both members name the same XML attribute.
      /// </summary>
      internal const string attrStyleId = "id";
      // attrs for theme styles
      internal const string attrStyleFill = "fill";
      internal const string attrStyleFillOpacity = "fill-opacity";
      internal const string attrStyleStroke = "stroke";
      internal const string attrStyleStrokeLineCap = "stroke-linecap";
      internal const string attrStyleStrokeLineJoin = "stroke-linejoin";
      internal const string attrStyleStrokeMiterLimit = "stroke-miterlimit";
      internal const string attrStyleStrokeOpacity = "stroke-opacity";
      /// <summary>
      /// Has the same text as attrWidth, "width". "width-unit" is a separate attribute.
      /// </summary>
      internal const string attrStyleWidth = "width";
      internal const string attrStyleWidthUnit = "width-unit";
      internal const string attrStyleMiterLimit = "miterlimit";
      internal const string attrStyleLineCap = "linecap";
      internal const string attrStyleLineJoin = "linejoin";
      /// <summary>
      /// This unit uses the "length" category and the point unit, giving "teltatro:length pt".
      /// UOM_PREFIX_TELTATRO_LENGTH is its leading part, so matching that prefix finds every length
      /// unit.
      /// </summary>
      internal const string valPointUnit = "teltatro:length pt";
      public const string valPixelUnit = "teltatro:imagesize pixel";
      // Font attributes
      internal const string valNative = "native";      // fonts only
      internal const string attrText = "text";
      /// <summary>
      /// attrTextStyle and attrStyleFontStyle both hold "font-style", so they name one attribute.
      /// </summary>
      internal const string attrTextStyle = "font-style";
      internal const string attrStyleFontFamily = "family";
      internal const string attrStyleFontSize = "size";
      internal const string attrStyleFontSizeUnit = "size-unit";
      internal const string attrStyleFontStyle = "font-style";
      internal const string attrStyleFontWeight = "font-weight";
      /// <summary>
      /// The attribute is "expand", while the value valExpanded and the text effect attribute
      /// attrExpandedTextEffect are "expanded".
      /// </summary>
      internal const string attrStyleFontExpand = "expand";
      internal const string attrStyleFontEffect = "effect";
      /// <summary>
      /// "effect", "effect-opacity" and "effect-type" are separate attributes. The effect values
      /// box, halo, glyph-outline and none are declared further down.
      /// </summary>
      internal const string attrStyleFontEffectOpacity = "effect-opacity";
      internal const string attrStyleFontEffectType = "effect-type";
      internal const string attrStyleFontDecoration = "text-decoration"; // none, underline, line-through
      internal const string attrStyleFontShadow = "shadow";           // true or false
      internal const string valFontUnderline = "underline";
      internal const string valFontStrikethrough = "line-through";
      /// <summary>
      /// "none" is also the text of valTextEffectNone and valLabelLineTypeSimple, so all three
      /// compare equal.
      /// </summary>
      internal const string valNone = "none";
      internal const string valAll = "all";
      /// <summary>
      /// These brush and pen values follow the "teltatro:" prefix pattern but have no unit part.
      /// </summary>
      internal const string valTeltaTroBrush = "teltatro:brush";
      /// <summary>
      /// Text effect values are lowercase, and glyph-outline is hyphenated.
      /// </summary>
      internal const string valTextEffectBox = "box";
      internal const string valTextEffectHalo = "halo";
      internal const string valTextEffectGlyphOutline = "glyph-outline";
      internal const string valTextEffectNone = "none";
      internal const string attrHeight = "height";
      internal const string attrWidth = "width";
      internal const string attrUnit = "unit";
      internal const string valNonWhite = "nonWhite";

      // Text shape attributes
      internal const string attrStyleFontCase = "text-case";
      internal const string valTeltaTroPen = "teltatro:pen";
      internal const string valNormal = "normal";
      internal const string valItalic = "italic";
      internal const string valBold = "bold";
      /// <summary>
      /// The uppercase value is written "upper", not "uppercase".
      /// </summary>
      internal const string valUppercase = "upper";
      internal const string valExpanded = "expanded";
      internal const string valVectorSymbolFontName = "TeltaTro 3.0 Compatible";
      // raster style settings
      internal const string attrContrast = @"contrast";
      internal const string attrBrightness = @"brightness";
      internal const string attrGrayscale = @"grayscale";
      internal const string attrShowHillShade = @"show-hillshade";
      internal const string attrTransparent = @"transparent";
      internal const string attrTransparentColor = @"transparent-color";
      internal const string attrNullColor = @"null-color";
      internal const string attrNullTransparent = @"null-transparent";
      //  ***** Dot Density **********
      // Dot density theming
      internal const string tagDotDensityTheme = "FeatureStyleDensityTheme";
      internal const string tagDotDensityValueExpr = "DensityValueExpression";
      internal const string tagAttributeName = "AttributeName";
      /// <summary>
      /// ValuePerDot and DotStyle sit under the dot density theme element, whose text is
      /// "FeatureStyleDensityTheme".
      /// </summary>
      internal const string tagValuePerDot = "ValuePerDot";
      internal const string tagDotStyle = "DotStyle";

      // ***** Range Theming ******
      internal const string tagRangedTheme = "FeatureStyleRangeTheme";
      internal const string tagRangeValueExpression = "RangeValueExpression";
      /// <summary>
      /// QuantileExpression is a separate element from RangeValueExpression. nullValue is an
      /// attribute.
      /// </summary>
      internal const string tagQuantileExpression = "QuantileExpression";
      internal const string attrNullValue = "nullValue";
      internal const string tagRangeThemeBinSet = "RangeThemeBinSet";
      // range definition
      internal const string tagRangeThemeBin = "RangeThemeBin";
      // Base style
      internal const string tagRangeThemeBaseStyle = "RangeThemeBaseStyle";
      /// <summary>
      /// The member name ends in BaseStyle, but the element text is
      /// "RangeThemeBaseLabelProperties".
      /// </summary>
      internal const string tagRangeLabelThemeBaseStyle = "RangeThemeBaseLabelProperties";
      internal const string attrApplyStylePart = "applyStylePart";
      // Range constraints
      internal const string tagNumericRange = "NumericRange";
      internal const string tagDateRange = "DateRange";
      internal const string tagDateTimeRange = "DateTimeRange";
      internal const string tagTimeRange = "TimeRange";
      internal const string tagStringValue = "StringValue";
      internal const string tagDateValue = "DateValue";
      internal const string tagDateTimeValue = "DateTimeValue";
      internal const string tagTimeValue = "TimeValue";
      internal const string tagNumericValue = "NumericValue";
      internal const string tagBooleanValue = "BooleanValue";
      internal const string tagAllOthersBinStyle = "AllOthersStyle";

      // bin constraints wrapper
      internal const string tagRangeThemeBinValueConstraints = "RangeThemeBinValueConstraints";
      // constraint types
      internal const string tagCustomRangeLimits = "CustomRangeLimits";
      internal const string attrAllowEmptyRanges = "allowEmptyRanges";
      // distribution method attrs
      internal const string tagRangeSpreadMethod = "RangeSpreadMethod";
      // roundto
      internal const string tagRangedRoundTo = "RoundTo";

      // Theme StyleConstraints
      internal const string tagStyleConstraints = "RangeThemeBinStyleConstraints";
      /// <summary>
      /// spreadMethod is an attribute. The color and size spread elements and ColorSpreadInflection
      /// are elements.
      /// </summary>
      internal const string attrStyleSpreadBy = "spreadMethod";
      internal const string tagStyleColorSpreadMethod = "ColorSpreadMethod";
      internal const string tagStyleSizeSpreadMethod = "SizeSpreadMethod";
      internal const string tagStyleSpreadInflection = "ColorSpreadInflection";

      // individual-value theme attributes
      internal const string attrIndex = "index";
      /// <summary>
      /// The individual-value theme elements mirror the range theme ones: a theme, an expression, a
      /// bin set, a bin, a base style and base label properties.
      /// </summary>
      internal const string tagIndividualValueTheme = "FeatureStyleIndividualValueTheme";
      internal const string tagIndividualValueExpression = "IndividualValueExpression";
      internal const string tagIndividualValueBinSet = "IndividualValueBinSet";
      internal const string tagIndividualValueBin = "IndividualValueBin";
      internal const string tagIndividualValueBaseStyle = "IndividualValueBaseStyle";
      internal const string tagIndividualValueBaseLabelProperties = "IndividualValueBaseLabelProperties";

      // Range theme value types
      internal const string attrEmptyStringAsNull = @"emptyStringAsNull";
      /// <summary>
      /// Each type value here is valValueType followed by the type name, for example "teltatro:type "
      /// + "date" = "teltatro:type date".
      /// </summary>
      internal const string valNumericValueType = "teltatro:type numeric";
      internal const string valStringValueType = "teltatro:type string";
      internal const string valDateValueType = "teltatro:type date";
      internal const string valDateTimeValueType = "teltatro:type datetime";
      internal const string valTimeValueType = "teltatro:type time";

      // diestribution methods
      internal const string valRangedDistrMethodCustom = "customRanges";
      /// <summary>
      /// The case is mixed: "customRanges" starts lowercase while the others are capitalized. The
      /// member EqualRange is written "EqualSize", and BiQuantile is written "Quantile".
      /// </summary>
      internal const string valRangedDistrMethodEqualCount = "EqualCount";
      internal const string valRangedDistrMethodEqualRange = "EqualSize";
      internal const string valRangedDistrMethodNaturalBreak = "NaturalBreak";
      internal const string valRangedDistrMethodStdDev = "StandardDeviation";
      internal const string valRangedDistrMethodBiQuantile = "Quantile";

      // theme styles
      internal const string valLog = @"log";
      /// <summary>
      /// "log", "const" and "sqrt" are lowercase values, declared under the theme style heading.
      /// </summary>
      internal const string valConst = @"const";
      internal const string valSqrt = @"sqrt";
      /// <summary>
      /// Public horizontal values. valBottom and valTop, which follow, are internal.
      /// </summary>
      public const string valLeft = @"left";
      public const string valCenter = @"center";
      public const string valRight = @"right";
      internal const string valBottom = @"bottom";
      internal const string valTop = @"top";
      internal const string valClockwise = @"clockwise";
      internal const string valCounterClockwise = @"counterClockwise";
      // range extents
      internal const string attrMinInclusive = "minInclusive";
      /// <summary>
      /// minInclusive and maxInclusive use the same spelling as the XML Schema facet names.
      /// </summary>
      internal const string attrMaxInclusive = "maxInclusive";
      internal const string valColor = "color";
      internal const string valSize = "size";
      /// <summary>
      /// "min-max" is hyphenated, unlike the nearby camelCase values.
      /// </summary>
      internal const string valCustomMinMax = "min-max";
      public const string tagText = "Text";

      // Teltatro app data
      internal const string tagLegends = @"MapLegendSet";
      /// <summary>
      /// The legend element names use a MapLegend prefix for the set, the legend, the frame size
      /// and the frame. Layout and list names do not.
      /// </summary>
      internal const string tagLegend = @"MapLegend";
      internal const string tagLegendSize = @"MapLegendFrameSize";
      internal const string tagLegendFrame = @"MapLegendFrame";
      internal const string tagLegendLayout = "LegendLayout";
      /// <summary>
      /// The member says FrameList, but the element text is "LegendList".
      /// </summary>
      internal const string tagLegendFrameList = "LegendList";
      internal const string tagLegendFramesPerColumn = "LegendsPerColumn";
      internal const string tagLegendFramesPerRow = "LegendsPerRow";
      internal const string tagLegendFrameSpacing = "LegendFrameSpacing";
      internal const string tagLegendHorizontalFrameSpacing = "HorizontalSpacing";
      internal const string tagLegendVerticalFrameSpacing = "VerticalSpacing";
      /// <summary>
      /// Three legend frame kinds are declared: modifier theme, object theme and cartographic.
      /// </summary>
      internal const string tagModifierThemeLegendFrame = "ModifierThemeLegend";
      internal const string tagObjectThemeLegendFrame = "ObjectThemeLegend";
      internal const string tagCartographicLegendFrame = "CartographicLegend";
      /// <summary>
      /// UniqueValue and UniqueStyle row definitions are separate elements.
      /// LegendRowValueExpression sits between them.
      /// </summary>
      internal const string tagUniqueValueLegendRowDefinition = "UniqueValueLegendRowDefinition";
      internal const string tagLegendRowValueExpression = "LegendRowValueExpression";
      internal const string tagUniqueStyleLegendRowDefinition = "UniqueStyleLegendRowDefinition";
      // cartographic legends
      internal const string tagCartographicLegendFrameRowList = "CartographicLegendRowList";
      internal const string tagCartographicLegendFrameRow = "CartographicLegendRow";
      /// <summary>
      /// Title, compact title and subtitle are three separate elements.
      /// </summary>
      internal const string tagLegendFrameTitle = "LegendTitle";
      internal const string tagLegendFrameCompactTitle = "LegendCompactTitle";
      internal const string tagLegendFrameSubTitle = "LegendSubTitle";
      internal const string tagLegendFrameRowStyle = "LegendRowStyle";
      internal const string tagLegendFrameStyle = "LegendFrameStyle";
      internal const string tagLegendRowOverride = "LegendRowOverride";
      internal const string tagSymbolLegendRowOverride = "SymbolLegendRowOverride";
      internal const string tagSymbolLegendRowOverrideSet = "SymbolLegendRowOverrideSet";
      // LegendAlignment
      internal const string tagLegendFrameAlignment = "LegendFrameAlignment";
      internal const string tagLegendFrameLocation = "LegendFrameLocation";
      // Thematic layout
      public const string tagOffset = "Offset";
      internal const string attrShades = "shades";
      internal const string attrSymbols = "symbols";
      internal const string attrLines = "lines";
      /// <summary>
      /// The member name says Border, but the attribute text is "showFrame".
      /// </summary>
      internal const string attrShowBorder = "showFrame";
      internal const string attrShowCount = "showCount";
      internal const string attrShowZeroCountRow = "showZeroCountRow";
      /// <summary>
      /// The row order values "ascending" and "descending" are declared just after visible.
      /// </summary>
      internal const string attrRowOrder = "rowOrder";
      /// <summary>
      /// The member name says UseCurrencyFormat, but the attribute text is "currencyFormat".
      /// </summary>
      internal const string attrUseCurrencyFormat = "currencyFormat";
      internal const string attrCompact = "compact";
      internal const string attrAutoLayout = "autoLayout";
      /// <summary>
      /// themeID and layerID end in an uppercase ID, while attrRowID is just "row".
      /// </summary>
      internal const string attrThemeID = "themeID";
      internal const string attrLayerID = "layerID";
      internal const string attrRowID = "row";
      public const string attrVisible = "visible";   // true or false
      public const string valAscending = "ascending";
      public const string valDescending = "descending";
      internal const string valDefault = "default";
      internal const string attrEnabled = "enabled";
      // Adornment layout
      internal const string tagAdornmentList = "AdornmentList";
      /// <summary>
      /// tagTitleAdornment is written "TextAdornment", which matches neither Title nor its member
      /// name.
      /// </summary>
      public const string tagLegendAdornment = "LegendAdornment";
      public const string tagScaleBarAdornment = "ScaleBarAdornment";
      public const string tagTitleAdornment = "TextAdornment";
      public const string tagAdornmentLayout = "AdornmentLayout";
      /// <summary>
      /// The element texts are "XOffset" and "YOffset", while the attributes attrOffsetX and
      /// attrOffsetY further down are "offsetX" and "offsetY".
      /// </summary>
      public const string tagOffsetX = "XOffset";
      public const string tagOffsetY = "YOffset";
      public const string tagAdornmentAngle = "AdornmentAngle";
      // Scale Bar Adornment
      internal const string tagScaleBarUnit = "ScaleBarUnit";
      /// <summary>
      /// ScaleBarSize wraps BarHeight and BarWidth by name only. Each is its own element.
      /// </summary>
      internal const string tagScaleBarSize = "ScaleBarSize";
      internal const string tagBarHeight = "BarHeight";
      internal const string tagBarWidth = "BarWidth";
      public const string tagAdornmentFrame = "AdornmentFrame";
      public const string tagAdornmentFrameSize = "AdornmentFrameSize";
      public const string tagAdornmentText = "AdornmentText";
      internal const string tagAdornmentTextEffects = "AdornmentTextEffects";
      internal const string tagScaleBar = "ScaleBar";
      /// <summary>
      /// "case" and "expanded" are internal text effect attributes, and "justification" is public.
      /// </summary>
      internal const string attrCaseTextEffect = "case";
      internal const string attrExpandedTextEffect = "expanded";
      public const string attrJustificationTextEffect = "justification";
      //  North Arrow
      public const string tagNorthArrowAdornment = "NorthArrowAdornment";
      public const string tagNorthArrow = "NorthArrow";
      // MULTIVARIABLE Themes
      internal const string tagObjectThemeLayer = "ObjectThemeLayer";
      /// <summary>
      /// Pie, bar and graduated symbol themes each have matching BaseSize and Graduation elements.
      /// Pie and bar also have layout elements.
      /// </summary>
      internal const string tagPieTheme = "FeaturePieTheme";
      internal const string tagBarTheme = "FeatureBarTheme";
      internal const string tagGradSymbolTheme = "FeatureGraduatedSymbolTheme";
      internal const string tagGradSymbolBaseSize = "SymbolBaseSize";
      internal const string tagBarBaseSize = "BarBaseSize";
      internal const string tagPieBaseSize = "PieBaseSize";
      internal const string tagSymbolGraduation = "SymbolGraduation";
      internal const string tagBarGraduation = "BarGraduation";
      internal const string tagPieGraduation = "PieGraduation";
      internal const string tagBarLayout = "BarLayout";
      internal const string tagBarBaselineAngle = "BarBaselineAngle";      // angle
      internal const string tagPieLayout = "PieLayout";
      internal const string tagSymbolLayout = "SymbolLayout";
      internal const string tagGraduateSizeBy = "ObjectThemeGraduateSizeBy";     // dataValue, totalValue
      internal const string tagDataValueAtSize = "DataValueAtSize";              // real
      internal const string tagBarDefinitionList = "BarDefinitionList";
      internal const string tagBarDefinition = "BarDefinition";
      /// <summary>
      /// The pie members are named Pie, but the element texts use Wedge: "WedgeDefinitionList" and
      /// "WedgeDefinition".
      /// </summary>
      internal const string tagPieDefinitionList = "WedgeDefinitionList";
      internal const string tagPieDefinition = "WedgeDefinition";
      internal const string tagAlignment = "Alignment";
      internal const string tagHorizontalAlignment = "HorizontalAlignment";
      internal const string tagVerticalAlignment = "VerticalAlignment";
      internal const string tagMultiVariableThemeSize = "MultiVariableThemeSize";
      /// <summary>
      /// Negative and positive symbols are separate elements. ShowNegativeSymbol is a third
      /// element, not an attribute.
      /// </summary>
      internal const string tagNegativeSymbol = "NegativeSymbol";
      internal const string tagPositiveSymbol = "PositiveSymbol";
      internal const string tagShowNegativeSymbol = "ShowNegativeSymbol";
      internal const string tagBarFrame = "BarFrame";
      internal const string tagFrameFillStyle = "FrameFillStyle";
      /// <summary>
      /// StackedBars and SideBySideBars are separate elements. The order attribute with rightToLeft
      /// and leftToRight follows them.
      /// </summary>
      internal const string tagStackedBars = "StackedBars";
      internal const string tagSideBySideBars = "SideBySideBars";
      internal const string attrOrder = "order";
      internal const string valOrderRightToLeft = "rightToLeft";
      internal const string valOrderLeftToRight = "leftToRight";
      /// <summary>
      /// Public capitalized element names, distinct from the lowercase attrHeight and attrWidth.
      /// </summary>
      public const string tagHeight = "Height";
      public const string tagWidth = "Width";
      // Pie Theme Layout
      internal const string tagPieDirection = @"PieDirection";
      // Value = clockwise | counterClockwise
      // x = "value" use valCounterClockwise or valClockwise
      internal const string tagPieGraduated = @"PieGraduated";
      internal const string tagPieArea = @"PieArea";
      // value maxViewPercent  (real number)
      // use graduatedSize  or  independentSize as attributes
      internal const string tagPieStartAngle = @"PieStartAngle";
      // value start angle (real)
      // no rotation angle, limit 90 to start (top, bottom, left, right)
      internal const string tagDiameter = @"Diameter";
      // value width dimension (real)
      internal const string valHalf = @"half";
      internal const string valFull = @"full";
      internal const string attrGraduatedSize = @"graduatedSize";
      internal const string attrIndependentSize = @"independentSize";

      // Label Layer
      internal const string tagLabelLayer = "LabelLayer";
      /// <summary>
      /// A label layer holds a LabelSourceList of LabelSource elements, and each name below is its
      /// own element.
      /// </summary>
      internal const string tagLabelSourceList = "LabelSourceList";
      internal const string tagLabelSource = "LabelSource";
      internal const string tagLabelPosition = "LabelPosition";
      internal const string tagLabelProperties = "LabelProperties";
      internal const string tagLabelVisibility = "LabelVisibility";
      internal const string tagBaseLabelProperties = "BaseLabelProperties";
      internal const string tagBaseLabelStyle = "BaseLabelStyle";
      internal const string tagLabelFontEffects = "LabelFontEffects";
      internal const string tagLabelTextEffects = "LabelTextEffects";
      internal const string tagLabelTextBox = "LabelTextBox";
      internal const string tagLabelCharacterLimit = "LabelCharacterLimit";
      /// <summary>
      /// Label themes come in override, range, individual-value and selection forms. The range and
      /// individual-value forms mirror the feature theme bin set and bin names.
      /// </summary>
      internal const string tagLabelThemeList = "LabelThemeList";
      internal const string tagLabelOverrideTheme = "LabelOverrideTheme";
      internal const string tagLabelRangeTheme = "LabelRangeTheme";
      internal const string tagLabelRangeThemeBinSet = "LabelRangeThemeBinSet";
      internal const string tagLabelRangeThemeBin = "LabelRangeThemeBin";
      /// <summary>
      /// AllOthersLabelProperties parallels AllOthersStyle for feature themes.
      /// </summary>
      internal const string tagAllOthersLabelProperties = "AllOthersLabelProperties";
      internal const string tagLabelIndividualValueTheme = "LabelIndividualValueTheme";
      internal const string tagLabelIndividualValueBinSet = "LabelIndividualValueBinSet";
      internal const string tagLabelIndividualValueBin = "LabelIndividualValueBin";
      internal const string tagLabelSelectionTheme = "LabelSelectionTheme";
      internal const string tagCaptionExpression = "CaptionExpression";
      /// <summary>
      /// LabelCallout and CalloutTarget are separate elements.
      /// </summary>
      internal const string tagLabelCallout = "LabelCallout";
      internal const string tagCalloutTarget = "CalloutTarget";
      internal const string tagLabelReferencePosition = "LabelReferencePosition";
      internal const string tagLineLabelPositionInterval = "LineLabelPositionInterval";
      internal const string tagSerializedKey = "SerializedKey";
      internal const string tagLabelText = @"LabelText";
      internal const string tagTextMargin = @"TextMargin";
      internal const string tagLabelLayout = "LabelLayout";
      /// <summary>
      /// LabelAngle is an element, and angle and angle-unit are attributes.
      /// </summary>
      internal const string tagLabelAngle = "LabelAngle";
      internal const string tagLabelRelativeOrientation = "LabelRelativeOrientation";
      internal const string tagLabelBaseSize = "LabelBaseSize";
      // for overrideTheme label conditions
      internal const string tagLabelPriority = "LabelPriority";
      /// <summary>
      /// Major and minor priority are separate elements under LabelPriority.
      /// </summary>
      internal const string tagMajorPriority = "MajorPriority";
      internal const string tagMinorPriority = "MinorPriority";
      internal const string tagLabelSelectionConditionList = "LabelSelectionConditionList";
      internal const string tagLabelSelectionCondition = "LabelSelectionCondition";
      internal const string attrAllowOverlap = "allowOverlap";
      internal const string attrAllowDuplicates = "allowDuplicates";
      internal const string attrAllowOutOfView = "allowOutOfView";
      /// <summary>
      /// maxLabels is an attribute, declared with the allow flags.
      /// </summary>
      internal const string attrMaxLabels = "maxLabels";
      internal const string attrAngle = "angle";
      internal const string attrAngleUnit = "angle-unit";
      internal const string attrClipViewport = "clipViewport";
      internal const string attrOffsetX = "offsetX";
      internal const string attrOffsetY = "offsetY";
      internal const string attrSpacing = "spacing";
      internal const string attrPlacement = "placement";   // see vals below
      internal const string attrLabelLineType = "end";    // none, arrow
      internal const string attrLabelRecalculate = "recalculate";    // true, false
      /// <summary>
      /// The three placement values are "atPoint", "followPath" and "parallel".
      /// </summary>
      internal const string valAtPoint = "atPoint";
      internal const string valFollowPath = "followPath";
      internal const string valParallel = "parallel";
      internal const string attrAlignmentBaseline = "alignment-baseline";// attr for vertical align ("bottom")
      internal const string attrTextAnchor = "text-anchor";     // attr horizontal align ("middle")
      internal const string attrUseScale = "useScale";      //true false

      /// <summary>
      /// "none" equals valNone, and "arrow" is the other line type value.
      /// </summary>
      internal const string valLabelLineTypeSimple = "none";
      internal const string valLabelLineTypeArrow = "arrow";
      internal const string valBaseline = "baseline";
      /// <summary>
      /// Plural "degrees", which does not equal valDegrees, "degree".
      /// </summary>
      public const string valDegreeUnits = "degrees";
      internal const string valOutOfView = "outOfView";
      internal const string valAlways = "always";
      internal const string valNever = "never";
      /// <summary>
      /// "interLayer" and "intraLayer" differ by only two letters, so an exact match is needed to
      /// tell them apart.
      /// </summary>
      internal const string valInterLayer = "interLayer";
      internal const string valIntraLayer = "intraLayer";
      /// <summary>
      /// origin is an attribute. "referencePoint" is declared next to it.
      /// </summary>
      internal const string attrOrigin = "origin";
      internal const string valOriginReferencePoint = "referencePoint";
      // Expressions
      internal const string tagStringTokenList = "StringTokenList";
      internal const string tagStringToken = "StringToken";
      /// <summary>
      /// GeometryTypeToken and LayerNameToken are elements declared beside StringToken.
      /// </summary>
      internal const string tagGeometryTypeToken = "GeometryTypeToken";
      internal const string tagLayerNameToken = "LayerNameToken";
      internal const string tagStringValueExpression = "StringValueExpression";
      /// <summary>
      /// The order is string, numeric, boolean, date, datetime, time, then spatial and style, and
      /// the Teltatro*Expression list keeps the same order.
      /// </summary>
      internal const string tagNumericValueExpression = "NumericValueExpression";
      internal const string tagBooleanValueExpression = "BooleanValueExpression";
      internal const string tagDateValueExpression = "DateValueExpression";
      internal const string tagDateTimeValueExpression = "DateTimeValueExpression";
      internal const string tagTimeValueExpression = "TimeValueExpression";
      /// <summary>
      /// Each value-expression tag is paired with a matching Teltatro*Expression tag of the same type
      /// further down.
      /// </summary>
      internal const string tagSpatialValueExpression = "SpatialValueExpression";
      internal const string tagStyleValueExpression = "StyleValueExpression";
      internal const string tagTeltatroStringExpression = "TeltatroStringExpression";
      internal const string tagTeltatroNumericExpression = "TeltatroNumericExpression";
      internal const string tagTeltatroBooleanExpression = "TeltatroBooleanExpression";
      internal const string tagTeltatroDateExpression = "TeltatroDateExpression";
      internal const string tagTeltatroDateTimeExpression = "TeltatroDateTimeExpression";
      internal const string tagTeltatroTimeExpression = "TeltatroTimeExpression";
      internal const string tagTeltatroSpatialExpression = "TeltatroSpatialExpression";
      internal const string tagTeltatroStyleExpression = "TeltatroStyleExpression";

      // Filters
      internal const string tagStringFilter = "StringFilter";
      internal const string tagStringList = "StringList";
      internal const string tagOperator = "Operator";
      /// <summary>
      /// Has no trailing space, unlike the four operators below, so valOpEq + "x" gives
      /// "teltatro:op eqx".
      /// </summary>
      internal const string valOpEq = "teltatro:op eq";
      /// <summary>
      /// These operator values end with a space so that an operand can be appended directly. For
      /// example, valOpIntersects + "x" reads "teltatro:op intersects x".
      /// </summary>
      internal const string valOpContains = "teltatro:op contains ";
      internal const string valOpContainsCentroid = "teltatro:op contains_centroid ";
      internal const string valOpIntersects = "teltatro:op intersects ";
      /// <summary>
      /// "mbr_intersects" and "contains_centroid" join their words with underscores.
      /// </summary>
      internal const string valOpMBRIntersects = "teltatro:op mbr_intersects ";

      // General tags
      internal const string tagSelectionDefinitionSet = "SelectionDefinitionSet";
      /// <summary>
      /// AliasOfDefaultSelection is an element name in the selection group.
      /// </summary>
      internal const string tagAliasOfDefaultSelection = "AliasOfDefaultSelection";
      internal const string tagSelectionDefinition = "SelectionDefinition";
      internal const string tagKeyListDefinitionSet = "KeyListDefinitionSet";
      /// <summary>
      /// KeyListDefinitionSet, KeyListDefinition, KeyList and Key form a chain of names from the
      /// set down to the single key.
      /// </summary>
      internal const string tagKeyListDefinition = "KeyListDefinition";
      internal const string tagKeyList = "KeyList";
      internal const string tagKey = "Key";
      internal const string tagVisible = "Visible";
      /// <summary>
      /// Capitalized element names, distinct from the attributes attrName and attrAlias.
      /// </summary>
      internal const string tagName = "Name";
      internal const string tagTools = "Tools";
      internal const string tagEditable = "Editable";
      internal const string tagHideTables = "HideTables";
      internal const string tagAlias = "Alias";

      // Shape file cache
      internal const string tagShapeFilePersistentCache = @"PersistentCache";

      // Geometry attribute values

      internal const string valDimensionZero = "zero";
      /// <summary>
      /// Dimension values are spelled-out words, not digits, with "composite" as a fourth value.
      /// </summary>
      internal const string valDimensionOne = "one";
      internal const string valDimensionTwo = "two";
      internal const string valDimensionComposite = "composite";

      // UOM prefixes
      internal const string UOM_PREFIX_TELTATRO_LENGTH = @"teltatro:length";

      /// <summary>
      /// Lowercase color names, distinct from the attribute names color, color-1 and color-2.
      /// </summary>
      internal const string valRed = "red";
      internal const string valGreen = "green";
      internal const string valBlue = "blue";
      internal const string valWhite = "white";
      internal const string valBlack = "black";
      internal const string valYellow = "yellow";

      /// <summary>
      /// Creating an instance gives nothing to use, because every member is const and is read
      /// through the type name.
      /// </summary>
      public MwsTags()
      {
      }


   }
}
