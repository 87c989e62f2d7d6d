using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using TeltaTro.MelsaNex.Mws;

namespace TeltaTro.MelsaNex.Mws
{
    /// <summary>
    /// Reads a FeatureLayer element whose children are expected in a fixed order: Visibility,
    /// LayerDisplayConditionsSet, DataSourceRef, BaseFeatureStyle, then the theme list. Each check
    /// only tests the current element, so an element that appears out of order is not read and the
    /// reads that follow may fail.
    /// </summary>
    class MwsFeatureLayerReader : MwsAbstractLayerReader
    {
        internal List<MwsAbstractThemeLayerReader> _mFeatureThemeList = new List<MwsAbstractThemeLayerReader>();

        bool _mGlobalStyleDefined;

        readonly List<MwsFeatureStyleOverrideReader> _mSvList = new List<MwsFeatureStyleOverrideReader>();

        internal MwsFeatureLayerReader(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }
        
        /// <summary>
        /// Isolate parsing the MXP "FeatureLayer" element, and set corresponding member variables.
        /// It examines global style or feature specials applied to the map layer and discards all other
        /// styles and modifiers.   
        /// Global Style and Zoom Global Style are the default options used to apply changes to the map layer
        /// </summary>
        /// <param name="xmlReader">The xml reader instance specified by the caller.</param>        
        void ReadXml(XmlReader xmlReader)
        {
            ReadAttributes(xmlReader);

            xmlReader.ReadStartElement("FeatureLayer", "http://www.teltatro.com/mxp");
            xmlReader.MoveToElement();
            
            if (xmlReader.IsStartElement() && "Visibility".Equals(xmlReader.Name))
            {
                _visibility = new MwsVisibilityReader(xmlReader);
            }

            if (xmlReader.IsStartElement() && "LayerDisplayConditionsSet".Equals(xmlReader.Name))
            {
                xmlReader.Skip();
            }

            if ("DataSourceRef".Equals(xmlReader.Name))
            {
                _dataSource = xmlReader.GetAttribute("ref");
                xmlReader.Skip();
            }

            if (xmlReader.IsStartElement() && "BaseFeatureStyle".Equals(xmlReader.Name))
            {
                // Ignore the base style, and reset it to the default styles.
                xmlReader.Skip();
            }

            if (xmlReader.IsStartElement() && "FeatureStyleModifierThemeList".Equals(xmlReader.Name))
            {
                xmlReader.ReadStartElement("FeatureStyleModifierThemeList", "http://www.teltatro.com/mxp");
                xmlReader.MoveToElement();

                while (xmlReader.IsStartElement())
                {
                    if ("FeatureStyleOverrideTheme".Equals(xmlReader.Name))
                    {
                        var styleOverride = new MwsFeatureStyleOverrideReader(xmlReader);

                        _mSvList.Add(styleOverride);
                        // Any override that is not a zoom override makes the layer display as
                        // Global rather than Graphic.
                        if (!styleOverride._isZoomOverride)
                        {
                            _mGlobalStyleDefined = true;
                        }
                    }
                    else if ("FeatureStyleRangeTheme".Equals(xmlReader.Name))
                    {
                        var theme = new MwsFeatureRangeThemeReader(xmlReader);
                        // Themes flagged as expressions are dropped, so they produce no commands.
                        if (!theme._isExpr)
                        {
                            // TeltaTro Pro does not support rendering on boolean expressions.
                            _mFeatureThemeList.Add(theme);
                        }
                    }
                    else if ("FeatureStyleDensityTheme".Equals(xmlReader.Name))
                    {
                        var theme = new MwsFeatureDensityThemeReader(xmlReader);
                        if (!theme._isExpr)
                        {
                            // TeltaTro Pro does not support rendering on boolean expressions.
                            _mFeatureThemeList.Add(theme);
                        }
                    }
                    else if ("FeatureStyleIndividualValueTheme".Equals(xmlReader.Name))
                    {
                        var theme = new MwsFeatureIndividualThemeReader(xmlReader);
                        if (!theme._isExpr)
                        {
                            // TeltaTro Pro does not support rendering on boolean expressions.
                            _mFeatureThemeList.Add(theme);
                        }
                    }
                    else
                    {
                        // Skip appropriately if we run into BaseFeatureStyle, FeatureDisplayConditionsSet.
                        xmlReader.Skip();
                    }
                }
                xmlReader.ReadEndElement();
            }
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Generate MapBasic commands. First generate zoom commands for 
        /// each map layer. Then for the current layer Display global style
        /// or Display graphic, followed by any defined overrides followed
        /// by thematic mapping specifications followed by any zoom command.
        /// </summary>
        /// <param name="cmd"> The MapBasic command text being built</param>
        /// <returns> MapBasic string </returns>
        internal override Boolean GenerateMapbasic(StringBuilder cmd)
        {
            // Called first so visibility is specified for each map layer
            // prior to reseting the visibility to the final specification
            // for the next layer to processed.
            foreach (MwsAbstractThemeLayerReader theme in _mFeatureThemeList)
            {
                if (theme._visibility != null)
                {
                    // For visibility with a range = False
                    if (!theme._visibility._isVisible)
                    {
                        cmd.AppendFormat("Layer {0}  Display Off", theme._layerId);
                        cmd.AppendLine();
                    }
                        // If visibility is set with a range then set the zoom setting
                    else if (theme._visibility._isSetRange)
                    {
                        cmd.AppendFormat("Layer {0} ", theme._layerId);
                        theme._visibility.GenerateZoomCommand(cmd);
                        cmd.AppendLine();
                    }
                }
            }

            cmd.AppendFormat("Layer {0} ", _layerId);
            
            // If visibility set with range = TRUE, Display Global Style
            // or Display Graphic will be displayed for this map layer 
            if (_visibility == null || _visibility._isVisible)
            {
                // Global is used when a non-zoom override exists; otherwise the layer shows its
                // graphic styles.
                cmd.Append(_mGlobalStyleDefined ? "Display Global " : "Display Graphic ");
            }
            else
            {
                cmd.Append("Display Off ");
            }
            
            // Generate any overrides.
            foreach (var styleOverride in _mSvList)
            {
                styleOverride.GenerateMapbasic(cmd);
            }

            // Add friendly name only if it is different from existing layer name node
            if (!string.IsNullOrEmpty(_dataSourceName) &&
                string.Compare(_dataSourceName, _name, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                // Escape double quotes with double double quotes
                string strName = _name.Replace("\"", "\"\"");
                cmd.AppendFormat("FriendlyName \"{0}\" ", strName);
            }

            // Visibility is turned on (since the generated command is on
            // the map layer) so settin the zoom here, set at the last map
            // layer command issued.          
            if (_visibility != null && _visibility._isSetRange && _visibility._isEnabled)
            {
                _visibility.GenerateZoomCommand(cmd);
                cmd.Append(" ");
            }
            
            cmd.AppendLine();
            return true;
        }



        internal string _dataSource { get; private set; }

        internal string _dataSourceName { get; set; }

    }

    /// <summary>
    /// Reads a LabelLayer with Visibility, LayerDisplayConditionsSet and LabelSourceList children
    /// in that order. It keeps the feature layer list so that each label source can later be
    /// matched to its feature layer.
    /// </summary>
    class MwsLabelLayerReader : MwsAbstractLayerReader
    {
        private readonly List<MwsFeatureLayerReader> _mFlList;

        internal readonly List<MwsLabelSourceReader> _mLlsList = new List<MwsLabelSourceReader>();
        internal MwsLabelLayerReader(XmlReader xmlReader, List<MwsFeatureLayerReader> flList)
        {
            _mFlList = flList;
            ReadXml(xmlReader);
        }

        /// <summary>
        /// Isolate parsing the MXP "LabelLayer" element, and set corresponding member variables.
        /// Visibility specifies the label layer display
        /// Label Source List reads the MXP "LabelSource" element
        /// </summary>
        /// <param name="xmlReader">The xml reader instance specified by the caller.</param>
        void ReadXml(XmlReader xmlReader)
        {
            ReadAttributes(xmlReader);

            xmlReader.ReadStartElement("LabelLayer", "http://www.teltatro.com/mxp");
            xmlReader.MoveToElement();
            if (xmlReader.IsStartElement("Visibility", "http://www.teltatro.com/mxp"))
            {
                _visibility = new MwsVisibilityReader(xmlReader);
            }

            if (xmlReader.IsStartElement("LayerDisplayConditionsSet", "http://www.teltatro.com/mxp"))
            {
                xmlReader.Skip();
            }

            if (xmlReader.IsStartElement("LabelSourceList", "http://www.teltatro.com/mxp"))
            {
                if (xmlReader.IsEmptyElement)
                {
                    xmlReader.Skip();
                }
                else
                {
                    xmlReader.ReadStartElement();

                    // Non-LabelSource children are skipped, so only LabelSource elements are read.
                    while (xmlReader.IsStartElement())
                    {
                        if ("LabelSource".Equals(xmlReader.Name))
                        {
                            _mLlsList.Add(new MwsLabelSourceReader(xmlReader, _mFlList));
                        }
                        else
                        {
                            xmlReader.Skip();
                        }
                    }
                    xmlReader.ReadEndElement();
                }
            }
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Generate MapBasic commands. First generate label commands for each
        /// label source.
        /// SET MAP Clause is MapBasic syntax
        /// </summary>
        /// <returns> MapBasic string </returns>
        internal override Boolean GenerateMapbasic(StringBuilder addLayer)
        {
            // All label sources go into one Set Map command on its own line.
            addLayer.AppendLine(" ");
            addLayer.Append("Set Map ");
            foreach (var lls in _mLlsList)
            {
                lls.GenerateMapbasic(addLayer);
            }
            addLayer.AppendLine();
            return true;
        }

        /// <summary>
        /// Set the map zoom value either on or off based on the value defined
        /// by the Mode element name in the MXP file.
        /// </summary>
        internal void MergeVisibilityWithLabelSources()
        {
            // Without layer visibility there is nothing to merge, and the sources keep their own
            // settings.
            if (_visibility != null)
            {
                foreach (var lls in _mLlsList)
                {
                    lls.MergeVisibilityWithLabelLayer(_visibility);
                }
            }
        }
        /// <summary>
        /// Assign each label source to its feature layer
        /// </summary>
        /// <returns> True after command </returns>
        internal bool AssignLabelsToFeatures()
        {
            foreach (var lls in _mLlsList)
            {
                lls.AssignFeatureLayer();
            }
            return true;
        }
    }
}
