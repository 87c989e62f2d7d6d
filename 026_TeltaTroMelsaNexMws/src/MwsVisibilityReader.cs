using System;
using System.Collections.Generic;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
    /// <summary>
    /// Generates map basic for the visibility element under ObjectThemeLayer.
    /// Element visibility is optional and has 2 child elements: Based on above knowledge, we need the following
    /// member variables: 
    /// From <Visibility visible="true"> Mandatory
    /// From <VisibleRange enabled="true"> Mandatory
    /// From <ZoomRange> : minRange -> converted to map basic value
    /// From <ZoomRange> : maxRange -> 2nd value of element
    /// From <ZoomRange> : uom -> converted to map basic token 
    /// based on teltatro:.
    /// </summary>
    internal class MwsVisibilityReader
    {
        #region  Internal Vars
        // Memeber functions for internal use
        internal bool _isVisible { get; set; }
        internal bool _isEnabled { get; set; }
        internal bool _isSetRange { get; set; }
        internal string _uom { get; set; }
        internal double _minRange { get; set; }
        internal double _maxRange { get; set; }

        #endregion
        /// <summary>
        /// Constructor for the above member variables.
        /// </summary>
        /// <param name="src"></param>
        internal MwsVisibilityReader(XmlReader xmlReader)
        {
            _isVisible = true;
            ReadXml(xmlReader);
        }

        // Element defaults

        internal MwsVisibilityReader()
        {
        }

        private void ReadXml(XmlReader xmlReader)
        {
            string tempStr = xmlReader.GetAttribute("visible");
            if (tempStr != null)
            {
                _isVisible = bool.Parse(tempStr);
            }
            xmlReader.ReadStartElement("Visibility", "http://www.teltatro.com/mxp");
            if (xmlReader.IsStartElement() && "VisibleRange".Equals(xmlReader.Name))
            {
                tempStr = xmlReader.GetAttribute("enabled");
                if (tempStr != null)
                {
                    _isEnabled = bool.Parse(tempStr);
                }
                xmlReader.ReadStartElement("VisibleRange", "http://www.teltatro.com/mxp");
                if ("ZoomRange".Equals(xmlReader.Name))
                {
                    _uom = xmlReader.GetAttribute("uom");
                    if (_uom != null)
                    {
                        if (_uom.StartsWith("teltatro:length", StringComparison.CurrentCultureIgnoreCase))
                        {
                            _uom = _uom.Substring("teltatro:length".Length).Trim();
                        }
                    }
                    string[] values = xmlReader.ReadElementString("ZoomRange", "http://www.teltatro.com/mxp").Trim().Split(' ');
                    _minRange = XmlFormatter.XmlStringToDouble(values[0]);
                    _maxRange = XmlFormatter.XmlStringToDouble(values[1]);
                    _isSetRange = true;
                }
                else
                {
                    xmlReader.Skip();
                }
                xmlReader.ReadEndElement();
            }
            if ("Visibility".Equals(xmlReader.Name))
            {
                xmlReader.ReadEndElement();
            }
        }
        /// <summary>
        /// Embeds output into provided stringbuilder. 
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        internal bool GenerateZoomCommand(System.Text.StringBuilder zoomStr)
        {
            zoomStr.AppendFormat("Zoom ({0}, {1}) Units \"{2}\"",
                 MapBasicFormatter.DoubleToMbString(this._minRange),
                 MapBasicFormatter.DoubleToMbString(this._maxRange),
                 this._uom == null ? null : this._uom.Replace("\"", "\"\""));
            return true;
        }
    }
    internal abstract class MwsDataSourceReader
    {
        protected string _mId;
        protected string _mDsName;
        protected string _mDsFilename;
        protected string _mDsType;
        protected bool _mReadOnly;
        internal string _dataSourceId
        {
            get
            {
                return _mId;
            }
            set
            {
                _mId = value;
            }
        }
        internal string _dataSourceName
        {
            get
            {
                return _mDsName;
            }
            set
            {
                _mDsName = value;
            }
        }


        internal string _dataSourceFileName
        {
            get
            {
                return _mDsFilename;
            }
            set
            {
                _mDsFilename = value;
            }
        }

        protected MwsDataSourceReader()
        {
        }

        /// <summary>
        /// Writes MapBasic equivalent to string builder provided.
        /// </summary>
        /// <param name="Sb"></param>
        /// <returns></returns>
        internal abstract bool GenerateMapbasic(System.Text.StringBuilder sb);

    }
    /// <summary>
    /// Englobes everything related to mws file data source which is a TabFileDataSource.
    /// </summary>
    /// id = TabFileDataSource. Required.
    /// readOnly = false. Optional.
    /// DataSourceName . Optional but recommended.
    /// FileName . Required.
    internal class MwsTabFileDataSourceReader : MwsDataSourceReader
    {
        /// <summary>
        /// Constructor for the class. Acceepts xmlreader and reads
        /// window xml element and sets class members respectively.
        /// </summary>
        /// <param name="src"></param>
        internal MwsTabFileDataSourceReader(XmlReader xmlReader)
        {
            _mReadOnly = false;
            ReadXml(xmlReader);
        }
        /// <summary>
        /// Reads XML and sets member vars as described in class description, where the above
        /// listed knowledge-member vars is described.
        /// </summary>
        /// <param name="Src"></param>
        /// <returns></returns>
        internal bool ReadXml(XmlReader xmlReader)
        {
            _mDsType = xmlReader.Name;
            _mId = xmlReader.GetAttribute("id");
            if (xmlReader.MoveToAttribute("readOnly"))
            {
                _mReadOnly = Convert.ToBoolean(xmlReader.ReadContentAsString());
            }
            xmlReader.MoveToElement();
            xmlReader.ReadStartElement();

            if (xmlReader.IsStartElement("DataSourceName", "http://www.teltatro.com/mxp"))
            {
                _mDsName = xmlReader.ReadElementString("DataSourceName", "http://www.teltatro.com/mxp");
            }
            xmlReader.MoveToElement();

            if (xmlReader.IsStartElement("FileName", "http://www.teltatro.com/mxp"))
            {
                _mDsFilename = xmlReader.ReadElementString("FileName", "http://www.teltatro.com/mxp");
            }
            else
            {
                throw new MWSXmlException(String.Format(callalia.Properties.callalia.MWS_MISSING_ELEMENT, "FileName", this._mDsName));
            }

            xmlReader.ReadEndElement();

            return true;
        }
        /// <summary>
        /// Writes MapBasic equivalent to string builder provided.
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        internal override bool GenerateMapbasic(System.Text.StringBuilder sb)
        {
            string fileName = _mDsFilename == null ? null : _mDsFilename.Replace("\"", "\"\"");
            if (!String.IsNullOrEmpty(_mDsName))
            {
                sb.AppendFormat("Open Table \"{0}\" as {1} Interactive", fileName, _mDsName);
            }
            else
            {
                sb.AppendFormat("Open Table \"{0}\" Interactive", fileName);
            }
            if (_mReadOnly) // Default is readOnly false.
            {
                sb.Append(" ReadOnly");
            }
            sb.AppendLine();
            return true;
        }
    }

    /// <summary>
    /// Englobes everything related to mws file data source which is a TeltatroSql.
    /// </summary>
    /// id . Required.
    /// readOnly = false. Optional.
    /// DataSourceName . Optional but recommended.
    /// Query . Optional.
    internal class MwsTeltatroSqlDataSourceReader : MwsDataSourceReader
    {
        private string _miSqlQuery;
        /// <summary>
        /// Constructor for the class. Acceepts xmlreader and reads
        /// window xml element and sets class members respectively.
        /// </summary>
        /// <param name="src"></param>
        internal MwsTeltatroSqlDataSourceReader(XmlReader xmlReader)
        {
            _mReadOnly = false;
            ReadXml(xmlReader);
        }

        /// <summary>
        /// Reads the SQL data source; such data sources are not supported and always raise an exception.
        /// </summary>
        internal bool ReadXml(XmlReader xmlReader)
        {
            _mDsType = xmlReader.Name;
            _mId = xmlReader.GetAttribute("id");
            if (xmlReader.MoveToAttribute("readOnly"))
            {
                _mReadOnly = Convert.ToBoolean(xmlReader.ReadContentAsString());
            }
            xmlReader.MoveToElement();
            xmlReader.ReadStartElement();

            if (xmlReader.IsStartElement("DataSourceName", "http://www.teltatro.com/mxp"))
            {
                _mDsName = xmlReader.ReadElementString("DataSourceName", "http://www.teltatro.com/mxp");
                xmlReader.MoveToElement();
                xmlReader.ReadStartElement();
                if (xmlReader.IsStartElement("Query", "http://www.teltatro.com/mxp"))
                {
                    _miSqlQuery = xmlReader.ReadElementString("Query", "http://www.teltatro.com/mxp");
                }
                xmlReader.ReadEndElement();
            }


            xmlReader.ReadEndElement();

            throw new MWSXmlException(callalia.Properties.callalia.MWS_MISQLQUERY_NOTSUPPORTED);
        }
        internal string _query
        {
            get
            {
                return ConvertMisqlToMapBasicSql(_miSqlQuery);
            }
        }
        /// <summary>
        /// Converts an MISQL query to MapBasic SQL. The conversion is not supported, the result is always empty.
        /// </summary>
        /// <param name="misql">The string should match the following grammar (BNF):
        ///     statement : SELECT columnList [FROM tableSource] [WHERE searchCondition]
        ///     columnList : columnElement[, columnElement]
        ///     columnElement : {columnName | expressionColumnElement | starColumnElement}
        ///     starColumnElement : tableName.*
        ///     tableSource[, tableSource]
        ///     tableSource : tableName [[AS] alias]
        ///     searchCondition : ( ... )
        /// Note: Producing SQL statements as described in this grammar will not guarantee production of an MIConnection or MICommand object that works without errors. 
        /// For more information, see Screen tips for building a connection string and MIConnection Security Concerns.</param>
        /// <returns></returns>
        private static string ConvertMisqlToMapBasicSql(string misql)
        {
            return "";
        }

        /// <summary>
        /// Writes MapBasic equivalent to string builder provided.
        /// Currently an SQL ot MapBasic grammar compiler is missing.
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        internal override bool GenerateMapbasic(System.Text.StringBuilder sb)
        {
            sb.AppendFormat("{0} into {1} noselect", ConvertMisqlToMapBasicSql(this._miSqlQuery), _mDsName);
            sb.AppendLine();
            return true;

        }
    }
    /// <summary>
    /// Reads the xml snippet rasterAttributes from xml file and writes out necessary map basic.
    /// </summary>
    internal class MwsRasterAttributesReader
    {
        private string _mRasterReprojectionResampling = "";
        private string _mRasterReprojection = "";

        /// <summary>
        /// Constructor for the information contained in a Feature Layer.
        /// </summary>
        /// <param name="src"></param>
        internal MwsRasterAttributesReader(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }
        /// <summary>
        /// Reads XML and sets member vars as described in class description, where the above
        /// listed knowledge-member vars is described.
        /// </summary>
        /// <param name="Src"></param>
        /// <returns></returns>
        internal bool ReadXml(XmlReader xmlReader)
        {
            // Go to parent cause some things may be accessible only up there.
            xmlReader.MoveToElement();
            if (xmlReader.MoveToAttribute("rasterReprojectionResampling"))
            {
                _mRasterReprojectionResampling = xmlReader.GetAttribute("rasterReprojectionResampling");
            }
            if (xmlReader.MoveToAttribute("rasterReprojection"))
            {
                _mRasterReprojection = xmlReader.GetAttribute("rasterReprojection");
            }

            return true;
        }
        
        /// <summary>
        /// Extra command line text is embed at end of map from command.recreate command works as such:
        /// MapFrom <id foo list> Image Reprojection MI_PRJ_CYLINDRICAL_EQUAL_AREA Image Resampling IMAGE_NEAREST_NEIGHBOR using tablename as the blah zoom etc....For each data set mentioned: {Image Reprojection <NAME of above hierarchy> Image Resampling <NAME of above hierarchy>}
        /// </summary>
        /// <param name="cmd"></param>
        internal void GenerateMapBasic(System.Text.StringBuilder cmd)
        {
            if(!String.IsNullOrEmpty(_mRasterReprojection))
            {
            cmd.AppendFormat(" Image Reprojection {0} Image Resampling {1}", _mRasterReprojection, _mRasterReprojectionResampling);
            }
        }

        internal string _imageReprojection 
        { 
            get
            {
             return _mRasterReprojection;   
            }
            set
            {
                _mRasterReprojection = value;
            }
        }
        internal string _imageResampling 
        { 
            get
            {
             return _mRasterReprojectionResampling;   
            }
            set
            {
                _mRasterReprojectionResampling = value;
            }
        }
    }
    /// <summary>
    /// Implements: MapDefinition. Has following interesting child elements:
    /// Visibility : includes the further elements: DisplayConditions, VisibleRange, ZoomRange 
    /// LayerList : the meat, list of layers
    /// MapLegendSet : List of Legends (optional)
    /// </summary>
    internal class MwsMapReader
    {
        private MwsMapAttributeReader _mMapAttribute;
        private readonly List<MwsFeatureLayerReader> _mFlList = new List<MwsFeatureLayerReader>();
        private readonly List<MwsMapLegendReader> _mlegendsList = new List<MwsMapLegendReader>();
        private readonly List<MwsObjectThemeLayerReader> _mObjectThemeList = new List<MwsObjectThemeLayerReader>();
        private readonly List<MwsLabelLayerReader> _mLabelLayerReaderList = new List<MwsLabelLayerReader>();
        private readonly List<MwsLabelSourceReader> _mAllLabelSources = new List<MwsLabelSourceReader>();
        private readonly MwsWorkSpaceReader _mParentWks;

        internal MwsMapReader(XmlReader xmlReader, MwsWorkSpaceReader parent)
        {
            ReadXml(xmlReader);
            _mParentWks = parent;
        }

        /// <summary>
        /// Constructor for the class. Acceepts xmlreader and reads tablelist xml element.
        /// </summary>
        /// <param name="src"></param>
        internal MwsMapReader(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }
        private void ReadXml(XmlReader xmlReader)
        {
            _id = xmlReader.GetAttribute("id");
            _name = xmlReader.GetAttribute("name");
            _alias = xmlReader.GetAttribute("alias");

            xmlReader.ReadStartElement("MapDefinition", "http://www.teltatro.com/mxp");

            xmlReader.MoveToElement();

            if ("DisplayConditions".Equals(xmlReader.Name)) // Optional Element inside Mapdefinition element
            {
                _mMapAttribute = new MwsMapAttributeReader(xmlReader);
            }

            xmlReader.ReadStartElement("LayerList", "http://www.teltatro.com/mxp");
            xmlReader.MoveToElement();
            while (xmlReader.IsStartElement())
            {
                // Elements are only visible if we are currently reading sub-elements of LayerList    
                if ("FeatureLayer".Equals(xmlReader.Name))
                {
                    _mFlList.Add(new MwsFeatureLayerReader(xmlReader));
                }
                else if ("LabelLayer".Equals(xmlReader.Name))
                {
                    _mLabelLayerReaderList.Add(new MwsLabelLayerReader(xmlReader, _mFlList));
                }
                else if ("LayerGroup".Equals(xmlReader.Name))
                {
                    xmlReader.Skip();
                }
                else if ("ObjectThemeLayer".Equals(xmlReader.Name))
                {
                    var objThemeLayer = new MwsObjectThemeLayerReader(xmlReader);
                    if (!objThemeLayer._isExpr)
                    {
                        _mObjectThemeList.Add(objThemeLayer);
                    }
                }
                else if ("GraticuleLayer".Equals(xmlReader.Name))
                {
                    xmlReader.Skip();
                }
                else
                {
                    xmlReader.Skip(); // Ignore non identified elements.
                }

            }

            xmlReader.ReadEndElement(); // LayerList


            // Read Legendset
            if (xmlReader.IsStartElement() && "MapLegendSet".Equals(xmlReader.Name)) // Optional Element inside Mapdefinition element
            {
                if (xmlReader.IsEmptyElement)
                {
                    xmlReader.Skip();
                }
                else
                {
                    xmlReader.ReadStartElement("MapLegendSet", "http://www.teltatro.com/mxp");
                    while (xmlReader.IsStartElement())
                    {
                        if ("MapLegend".Equals(xmlReader.Name))
                        {
                            // This is where there are 2 lists and we zip them up together.... yuck!
                            var tempList = new List<MwsAbstractThemeLayerReader>();
                            // And join them together to compensate all mess into a single list. 
                            foreach (MwsFeatureLayerReader featureLayer in _mFlList)
                            {
                                foreach (MwsAbstractThemeLayerReader theme in featureLayer._mFeatureThemeList)
                                {
                                    tempList.Add(theme);
                                }
                            }
                            foreach (MwsObjectThemeLayerReader objectTheme in _mObjectThemeList)
                            {
                                tempList.Add(objectTheme);
                            }
                            _mlegendsList.Add(new MwsMapLegendReader(xmlReader, tempList));
                        }
                        else
                        {
                            xmlReader.Skip();
                        }
                    }
                    xmlReader.ReadEndElement(); // mapLegendSet
                }
            }
            if (xmlReader.IsStartElement() && "AdornmentList".Equals(xmlReader.Name)) // Optional Element inside Mapdefinition element
            {
                xmlReader.Skip();
            }

            if (xmlReader.IsStartElement() && "MapPreferences".Equals(xmlReader.Name))
            {
                xmlReader.Skip();
            }

            xmlReader.ReadEndElement(); // mapDefinition
        }

        /// <summary>
        /// Embeds output into provided stringbuilder. 
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        /// 
        internal bool GenerateMapbasic(List<string> commands, System.Text.StringBuilder sb)
        {
            sb.Append("Map From ");

            bool first = true;
            foreach (var f in _mFlList)
            {
                if (!first)
                {
                    sb.Append(",");
                }
                if (this._mParentWks != null)
                {
                    string name = _mParentWks.GetDsNameById(f._dataSource);
                    sb.Append(name);
                    f._dataSourceName = name;
                }
                else
                {
                    sb.Append(f._name);
                }
                first = false;
            }


            if (_mMapAttribute != null)
            {
                if (Convert.ToInt32(_mMapAttribute._height) > 0 && Convert.ToInt32(_mMapAttribute._width) > 0 && _mParentWks != null && _mParentWks.MwsController != null)
                {
                    MwsPoint p = new MwsPoint(_mMapAttribute._width, _mMapAttribute._height);
                    var pout = _mParentWks.MwsController.ConvertPixelsToInches(p);

                    sb.AppendFormat(" Height {0} Units \"in\" Width {1} Units \"in\" ", 
                        MapBasicFormatter.DoubleToMbString(pout.Y),
                        MapBasicFormatter.DoubleToMbString(pout.X));

                }
                sb.AppendLine();
                commands.Add(sb.ToString());
                sb.Clear();
                sb.AppendLine("Set Map");
                // Integrate recreation attributes on map scope.
                _mMapAttribute.GenerateMapBasic(sb);

            }


            commands.Add(sb.ToString());
            sb.Clear();

            if (!String.IsNullOrEmpty(this._name)) // We add window title here as the next command.
            {
                sb.AppendFormat("Set Window FrontWindow() Title \"{0}\"", _name.Replace("\"", "\"\""));
                sb.AppendLine();
                commands.Add(sb.ToString());
                sb.Clear();
            }

            // Retransfer object theme to feature layer list 
            // so that we can iterate over one list only for the next bit: create themes.
            for (int i = _mObjectThemeList.Count - 1; i >= 0; i--)
            {
                foreach (var f in _mFlList)
                {
                    if (f._dataSource.Equals(_mObjectThemeList[i]._dataSource))
                    {
                        f._mFeatureThemeList.Insert(0, _mObjectThemeList[i]);
                        break;
                    }
                }
            }
            // Allocate the correct ShadeId to each theme within a feature layer.
            // This is needed as shadeIds are required for themes, yet are not natively specified 
            // because shadeId follows directly after feature layer ids.
            // Resulting syntax: "Shade <Parition Contents> with <Attribute> Unique <datasource> 
            //                    Fill Using <Style> ID <Shade Id>"
            // Shade Id is (evidentially) the Feature Layer id + the running number of themes 
            // which seems indeed to vary from layer to layer.
            // This means: We need to process again the same list first to allocate the correct
            // shade ids for each theme.
            AssignShadeId();

            for (int i = _mFlList.Count - 1; i >= 0; i--)
            {
                for (int j = _mFlList[i]._mFeatureThemeList.Count - 1; j >= 0; j--)
                {
                    _mFlList[i]._mFeatureThemeList[j].GenerateMapbasic(sb);
                }
            }
            // To enforce feature layers following after themes we need to allocate the
            // feature layer ids too.
            // Feature Layer Ids need to be allocated to be modifed by a style.
            AssignLayerId();

            // Theme definitions must go before layers to support additive creation properly.
            foreach (var f in _mlegendsList)
            {
                f.GenerateMapbasic(sb);                
            }

            sb.AppendLine(" ");
            sb.AppendLine("Set Map");

            foreach (var f in _mFlList)
            {
                f.GenerateMapbasic(sb);                
            }

            AssignLabelsToFeatures();
            foreach (var f in _mAllLabelSources)
            {
                f.GenerateMapbasic(sb);
            }
            commands.Add(sb.ToString());
            sb.Clear();
            return true;
        }

        private void AssignShadeId()
        {
            int cumulativeShadeCount = 0;  // This variable tells us how many themes exist layer after layer. 
            // This is needed because allocation of styles and theme ids happens independently from each other
            // within teltatro application and its protocol. Iow, they are not related to each other,
            // despite that they indeed are either directly adjacent or near to each other.
            for (int i = 0; i < _mFlList.Count; i++) // We work through all feature layers.
            {
                // We need to run through each layer and assign the according shade Id within its layer for each
                // style of a thematic mapping.

                for (int j = _mFlList[i]._mFeatureThemeList.Count - 1; j >= 0; j--)
                {
                    // The typical map says because count starts with 0 this formula should work. 
                    // We subtract j because the both styles have opposite direction: 
                    //      feature layers are 1,2,3. 
                    //      shade ids are 3,2,1
                    _mFlList[i]._mFeatureThemeList[j]._shadeId = i + (_mFlList[i]._mFeatureThemeList.Count - j);
                }
                cumulativeShadeCount += _mFlList[i]._mFeatureThemeList.Count;
                // The typical map says because count starts with 0 this formula should work
                _mFlList[i]._layerId = ((i + 1) + cumulativeShadeCount);
            }
        }
        private void AssignLayerId()
        {
            // Assigns IDs to layers. IDs are needed for applying style changes.
            foreach (var fl in _mFlList)
            {
                int layerId = fl._layerId;
                for (int j = fl._mFeatureThemeList.Count - 1; j >= 0; j--)
                {
                    layerId--;
                    fl._mFeatureThemeList[j]._layerId = layerId;
                }
            }
        }

        internal string _id { get; private set; }
        internal string _name { get; private set; }
        internal string _alias { get; private set; }

        /// <summary>
        /// Label learning algo for feature layers:
        /// 1. Fill a list with all datasources from all labelslayers matching the feature layer.
        ///    The ids are backreferenced later on when reconstructing label commands.
        ///    Attention: In time the same datasource can occur multiple times in the list, however we should try to avoid this 
        ///    by filtering correctly afterwards!
        /// 2. Sort by Visibility then by creation order.
        /// 3. Then we blend the visibility overlaps: Camping/Theming problem:
        ///         MapBasic Command equivalents:
        ///         Show {LabelSource.id [Visibility()]}
        ///         Set LabelScope Display Using {FeatureLayer.0 [ _visibility ]} On
        ///         Set LabelScoped <FeatureLayer.id> Display Using <LabelSource.id> On
        /// 4. Command sequence needs:
        ///         1. Set Layer Display GroupLayers All
        ///         2. Set Layer Label Visibility On
        ///         
        /// As of Webmapping 8.5 only single label sources per feature layer seems to have been possible.
        /// </summary>
        internal void AssignLabelsToFeatures()
        {
            // First we get all potentially relevant label ids.
            // This does not mean that labelsources are unique with regard to their ids.
            foreach (var ll in _mLabelLayerReaderList)
            {
                _mAllLabelSources.AddRange(ll._mLlsList);
            }
            // Then we check the count of labels having same ids.
            for (int i = 0; i < _mAllLabelSources.Count; i++)
            {
                for (int k = i + 1; k < _mAllLabelSources.Count; k++)
                {
                    if (_mAllLabelSources[i]._mRefId.Equals(_mAllLabelSources[k]._mRefId))
                    {
                        _mAllLabelSources[i]._sameDsNum++;
                    }
                }
            }
            
            // Then we get label visibility read in from each Label Layer.
            foreach (MwsLabelLayerReader ll in _mLabelLayerReaderList)
            {
                ll.AssignLabelsToFeatures();
                ll.MergeVisibilityWithLabelSources();
            }
            // We Iterate over the count of layers.
            foreach (MwsFeatureLayerReader fl in _mFlList)
            {
                // for each layer we enumerate all labels matching this layer and simplify/correct the visibility settings:
                // This results in exactly one label per layer and normal order.
                int labelVisible = -1; // We also keep track of label with lowest range.
                bool foundvisibilityConstruct = false; // We also keep track of entire visibility constructs to avoid iterating
                int closestRangelow = -1;
                // Through and filtering out any zoom range settings those are cut of completely.
                for (int i = 0; i < _mAllLabelSources.Count; i++)
                {
                    if (_mAllLabelSources[i]._featureId == fl._layerId) // for each layer we find the matching labels
                    {
                        if (labelVisible == -1) // Lay a label under the feature layer which will be taken by default to show the label of 
                        {
                            // We use minimum visibility for first feature. 
                            labelVisible = i; // the feature layer.
                        }

                        if (_mAllLabelSources[i]._visibility != null)
                        {
                            if (_mAllLabelSources[i]._visibility._isVisible)
                            {
                                foundvisibilityConstruct = true;
                                labelVisible = i;
                                // Only a set and enabled range lets later labels take over, otherwise this label is kept.
                                if (!(_mAllLabelSources[i]._visibility._isSetRange && _mAllLabelSources[i]._visibility._isEnabled))
                                {
                                    break;
                                }
                            }
                            else
                                // Even if we have no visibility enabled, we keep track of the closest zoom to our feature layer,
                                // so that we can reset this if really no visibility construct with correct minimum scale is found.
                                // However: This will lead to the smallest possible zoom range to be used.
                                // Support for these settings can either be offered through zoom range disabling (no mapbasic equivalent)
                                // or through overlapping settings respectively disabling smaller zoom ranges.
                            {
                                if (foundvisibilityConstruct == false)
                                {
                                    labelVisible = i;
                                    if (!_mAllLabelSources[i]._visibility._isSetRange || !_mAllLabelSources[i]._visibility._isEnabled)
                                    {
                                        if (closestRangelow < 0)
                                        {
                                            closestRangelow = i;
                                        }
                                    }
                                }
                            }
                        }

                        else // no visiblity defined => as early we are we show it.
                        {
                            labelVisible = i;
                            break;
                        }
                    }
                }
                if (labelVisible >= 0)
                {
                   if (_mAllLabelSources[labelVisible]._visibility != null)
                   {
                        if (_mAllLabelSources[labelVisible]._visibility._isVisible == false)
                        {
                            if (closestRangelow >= 0)
                            {
                                labelVisible = closestRangelow;
                            }
                        }
                    }
                }
                // We always keep either
                // 1. Label display minimum setting or
                // 2. Most adjacent label with invisibility setting of same feature layer id
                // All others are marked with not to show.
                for (int i = 0; i < _mAllLabelSources.Count; i++)
                {
                    if (_mAllLabelSources[i]._featureId == fl._layerId)
                    {
                        if (i != labelVisible) // We keep the smallest zoom number to make it as visible as it can get.
                        {
                            // First we find out if this needs to be shown at all:
                            // We cut off invisible zooms for the display,
                            // others have no effect, later ranges are overriding earlier ones.
                            // cutout ist:
                            if ((_mAllLabelSources[i]._visibility == null) ||
                            (!_mAllLabelSources[i]._visibility._isSetRange) || (!_mAllLabelSources[i]._visibility._isEnabled))
                            {
                                _mAllLabelSources[i]._show = false;
                            }
                            
                            else
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (_mAllLabelSources[j]._featureId == fl._layerId)
                                    {
                                        if (i != labelVisible && j != labelVisible)
                                        {
                                            if (_mAllLabelSources[j]._visibility != null)
                                            {
                                                if (_mAllLabelSources[j]._show &&
                                                    _mAllLabelSources[j]._visibility._minRange <= _mAllLabelSources[i]._visibility._minRange &&
                                                    _mAllLabelSources[j]._visibility._maxRange >= _mAllLabelSources[i]._visibility._maxRange)
                                                {
                                                    // j completly spans i. j is equal to displayed => i not necessary.
                                                    _mAllLabelSources[i]._show = false;
                                                }
                                                else // splitting up operation for enclosed cases
                                                {
                                                    double tempMinRange = -1.0d;
                                                    double tempMaxRange = -1.0d;
                                                    if (_mAllLabelSources[j]._visibility._minRange > _mAllLabelSources[i]._visibility._minRange &&
                                                        _mAllLabelSources[j]._visibility._maxRange <= _mAllLabelSources[i]._visibility._maxRange)
                                                    {
                                                        // MinRange of j is within i: cut off from j
                                                        tempMinRange = _mAllLabelSources[j]._visibility._minRange;

                                                    }
                                                    if (_mAllLabelSources[j]._visibility._maxRange < _mAllLabelSources[i]._visibility._maxRange &&
                                                        _mAllLabelSources[j]._visibility._minRange >= _mAllLabelSources[i]._visibility._minRange)
                                                    {
                                                        // MaxRange of j is within i: cut off from j
                                                        tempMaxRange = _mAllLabelSources[j]._visibility._maxRange;
                                                    }
                                                    // Current: j is always equal to displayed. i is always left to end up further right.                                                        
                                                    if (tempMinRange > -1.0d && tempMaxRange > -1.0d)
                                                    {
                                                        // Split the window of j out of the i display window:
                                                        // Build a copy of i first:
                                                        var upperPart = new MwsLabelSourceReader(_mAllLabelSources[i]);
                                                        if (upperPart._visibility != null)
                                                        {
                                                            upperPart._visibility._minRange = _mAllLabelSources[j]._visibility._maxRange;
                                                            upperPart._visibility._maxRange = _mAllLabelSources[i]._visibility._maxRange;
                                                        }
                                                        _mAllLabelSources.Insert(i + 1, upperPart);
                                                    }
                                                    else if (tempMaxRange > -1.0d)
                                                    {
                                                        _mAllLabelSources[i]._visibility._minRange = tempMaxRange;
                                                    }

                                                    if (tempMinRange > -1.0d)
                                                    {
                                                        _mAllLabelSources[i]._visibility._maxRange = tempMinRange;
                                                    }

                                                }
                                            }

                                        }
                                    }
                                }
                                // And here is the final assignment of both ranges 
                                // to the label to be shown title:
                                if (_mAllLabelSources[labelVisible]._visibility != null && _mAllLabelSources[i]._visibility != null)
                                {
                                    if (_mAllLabelSources[i]._visibility._minRange < _mAllLabelSources[labelVisible]._visibility._minRange)
                                    {
                                        _mAllLabelSources[labelVisible]._visibility._minRange = _mAllLabelSources[i]._visibility._minRange;
                                    }
                                    if (_mAllLabelSources[i]._visibility._maxRange > _mAllLabelSources[labelVisible]._visibility._maxRange)
                                    {
                                        _mAllLabelSources[labelVisible]._visibility._maxRange = _mAllLabelSources[i]._visibility._maxRange;
                                    }
                                }
                            }

                            _mAllLabelSources[i]._showAsLabelOverride = true;
                        }
                    }
                }
            }
        }
    }
}
