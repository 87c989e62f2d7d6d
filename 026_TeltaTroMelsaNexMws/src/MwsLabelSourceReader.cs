/*
 * Reads a LabelSource element, which carries a maxLabels attribute, visibility, a data-source
 * reference, base label properties and label selection themes, and writes MapBasic "Layer N Label
 * ..." statements. AssignFeatureLayer resolves the reference to a feature layer id, and
 * MergeVisibilityWithLabelLayer narrows this source's visibility by that of its parent label
 * layer. GenerateMapbasic uses both results, _featureId and _parentLLVisible, so both steps must
 * run before it.
 */
using System.Text;
using System.Xml;
using System.Collections.Generic;


namespace TeltaTro.MelsaNex.Mws
{
  internal class MwsLabelSourceReader : MwsAbstractLayerReader
  {
    /// <summary>
    /// Holds the trimmed, lowercased ref of DataSourceRef, or "" when there is none.
    /// </summary>
    internal string _mRefId = "";
    internal int _featureId;
    /// <summary>
    /// A 1-based index that chooses which of several layers sharing the same data source is used.
    /// It defaults to 1.
    /// </summary>
    internal int _sameDsNum { get; set; }
    internal bool _showAsLabelOverride { get; set; }
    internal bool _show { get; set; }

    /// <summary>
    /// A null reader gives a source with defaults only: shown, occurrence 1 and no visibility.
    /// </summary>
    internal MwsLabelSourceReader(XmlReader xmlReader, List<MwsFeatureLayerReader> featureLayers)
    {
      _mFeatureLayers = featureLayers;
      _showAsLabelOverride = false;
      _show = true;
      _sameDsNum = 1;

      if (xmlReader != null)
      {
        ReadXml(xmlReader);
      }
    }

    /// <summary>
    /// The label properties and theme readers are shared by reference, while the visibility is
    /// copied field by field, so merging into the copy leaves the original's visibility unchanged.
    /// The feature-layer list is not copied.
    /// </summary>
    internal MwsLabelSourceReader(MwsLabelSourceReader copy)
    {
      _mLabelPropertiesReader=copy._mLabelPropertiesReader;
      _mMaxLabels = copy._mMaxLabels;
      _sameDsNum = copy._sameDsNum;
      _mLabelSelectionThemeList.AddRange(copy._mLabelSelectionThemeList);
      _showAsLabelOverride = copy._showAsLabelOverride;
      _show = copy._show;
      _featureId = copy._featureId;
      _mRefId = copy._mRefId;
      _parentLLVisible = copy._parentLLVisible;
      if (copy._visibility != null)
      {
        _visibility = new MwsVisibilityReader()
        {
          _isVisible = copy._visibility._isVisible,
          _isEnabled = copy._visibility._isEnabled,
          _isSetRange = copy._visibility._isSetRange,
          _uom = copy._visibility._uom,
          _minRange = copy._visibility._minRange,
          _maxRange = copy._visibility._maxRange
        };
      }
    }

    private void ReadXml(XmlReader xmlReader)
    {
      ReadAttributes(xmlReader);
      // When the maxLabels attribute is absent, _mMaxLabels keeps its "" default.
      if (xmlReader.MoveToAttribute("maxLabels"))
      {
        _mMaxLabels = xmlReader.GetAttribute("maxLabels");
        if (_mMaxLabels != null)
        {
          _mMaxLabels = _mMaxLabels.Trim();
        }
      }

      // Returns from the attribute to the element, so that IsEmptyElement and ReadStartElement act
      // on the element itself.
      xmlReader.MoveToElement();
      if (xmlReader.IsEmptyElement)   // <Element />
      {
        xmlReader.Skip();
        return;
      }

      xmlReader.ReadStartElement();

      // <Visibility
      if (xmlReader.IsStartElement("Visibility", MwsTags.nsMXPString))
      {
        _visibility = new MwsVisibilityReader(xmlReader);
      }

      // <DataSourceRef
      if (xmlReader.IsStartElement("DataSourceRef", MwsTags.nsMXPString))
      {
        // Trimming and lowercasing here match the normalisation applied to each layer's
        // _dataSource in AssignFeatureLayer, so the comparison ignores case and surrounding
        // spaces.
        if (xmlReader.MoveToAttribute("ref"))
        {
          _mRefId = xmlReader.GetAttribute("ref");
          if (_mRefId != null)
          {
            _mRefId = _mRefId.Trim().ToLower();
          }
        }
        xmlReader.Skip();
      }

      // <BaseLabelProperties>
      if (xmlReader.IsStartElement("BaseLabelProperties", MwsTags.nsMXPString))
      {
        if (xmlReader.IsEmptyElement)   // <BaseLabelProperties/>
        {
          xmlReader.Skip();
        }
        else
        {
          xmlReader.ReadStartElement(); // <BaseLabelProperties>

          if (xmlReader.IsStartElement("LabelProperties", MwsTags.nsMXPString))
          {
            _mLabelPropertiesReader = new MwsLabelPropertiesReader(xmlReader, false);
          }
          xmlReader.ReadEndElement(); // </BaseLabelProperties>
        }
      }

      // < LabelThemeList>
      if (xmlReader.IsStartElement("LabelThemeList", MwsTags.nsMXPString))
      {
        if (xmlReader.IsEmptyElement)   // < LabelThemeList/>
        {
          xmlReader.Skip();
        }
        else
        {
          xmlReader.ReadStartElement(); // < LabelThemeList>

          // <LabelSelectionTheme>
          while (xmlReader.IsStartElement())
          {
            if ("LabelSelectionTheme".Equals(xmlReader.Name))
            {
              _mLabelSelectionThemeList.Add(new MwsLabelSelectionThemeReader(xmlReader));
            }
            else
            {
              xmlReader.Skip();
            }
          }
          xmlReader.ReadEndElement(); // </ LabelThemeList>
        }
      }

      // Read ended tag "</LabelSource>"
      xmlReader.ReadEndElement();
    }

    /// <summary>
    /// Walks the layers in order, counting those whose data source matches, and stops at the
    /// _sameDsNum-th match. With _sameDsNum 2 and layers A, B and C on the same source, B is
    /// chosen. With fewer matches than _sameDsNum, the last match is used. When nothing matches, it
    /// returns false and leaves _featureId unchanged.
    /// </summary>
    internal bool AssignFeatureLayer()
    {
      int sameDsCounter = 0;
      MwsFeatureLayerReader featureLayer = null;

      foreach (MwsFeatureLayerReader layer in _mFeatureLayers)
      {
        if (_mRefId.Equals(layer._dataSource.Trim().ToLower()))
        {
          featureLayer = layer;

          sameDsCounter++;
          //deals with when two layers reference the same data source, we want to use the second one
          if (sameDsCounter >= _sameDsNum)   
          {
            break;
          }
        }
      }

      if (featureLayer == null)
      {
        return false;
      }
      _featureId = featureLayer._layerId;
      return true;
    }

    /// <summary>
    /// Generate MapBasic Statements
    /// </summary>
    /// <param name="command">mapBasic statement</param>
    /// <returns></returns>
    internal override bool GenerateMapbasic(StringBuilder command)
    {
      // LabelSelectionTheme always overrides this unless LabelSourceReader is static label.
      if (!_show)
      {
        // Returns true with nothing appended, so a hidden source is still treated as handled.
        return true;
      }

      // Format: Layer 1 Label Visibility On Min 2.5 Max 9 Zoom Layers 1000 100000 
      command.Append("Layer " + _featureId + " Label ");
      // The override form writes the zoom range and then "Enable On" or "Enable Off". The plain
      // form writes "Visibility " followed by the zoom range when one is set and enabled, or
      // otherwise On or Off, for example "Layer 3 Label Visibility On".
      if (_showAsLabelOverride)
      {
        command.Append(" Override Add ");
      }

      if (_visibility != null)
      {
        if (_showAsLabelOverride)
        {
          _visibility.GenerateZoomCommand(command);
          command.Append(" Enable ");
          command.Append(_visibility._isVisible ? "On " : "Off ");
        }
        else
        {
          command.Append("Visibility ");
          if (_visibility._isSetRange && _visibility._isEnabled)
          {
            _visibility.GenerateZoomCommand(command);
            command.Append(" ");
          }
          else
          {
            command.Append(_visibility._isVisible ? "On " : "Off ");
          }
        }
      }

      if (_mLabelPropertiesReader != null)
      {
        _mLabelPropertiesReader.GenerateMapBasic(command);
      }

      long k;
      // The clause is appended only when the text parses as a long, so "200" gives " Max 200 " and
      // "abc" is omitted.
      if (_mMaxLabels.Length > 0 && long.TryParse(_mMaxLabels, out k))
      {
          //MapBasic Grammar: Max <Label_Count>
          command.Append(" Max " + _mMaxLabels + " ");
      }

      command.AppendLine();

      foreach (MwsLabelSelectionThemeReader labelSelectionThemeReader in _mLabelSelectionThemeList)
      {
        labelSelectionThemeReader.GenerateMapbasic(command);
      }
      command.AppendLine();

      UpdateVisibilityFromLabelLayer(command);

      return true;
    }

    private void UpdateVisibilityFromLabelLayer(StringBuilder command)
    {
      // After a merge with a hidden parent, _isVisible is false, so LabelsVisible can only be true
      // through an enabled zoom range. This extra "Visibility Off" line turns off labels that such
      // a range would otherwise still show.
      if (!_parentLLVisible && !_showAsLabelOverride && LabelsVisible)
      {
        command.Append("Layer " + _featureId + " Label Visibility Off");
        command.AppendLine();
      }
    }

    private bool LabelsVisible
    {
      get { return _visibility != null && (_visibility._isVisible || (_visibility._isSetRange && _visibility._isEnabled)); }
    }

    /// <summary>
    /// When this source has no visibility of its own, the parent's object is adopted and shared. A
    /// hidden parent hides this source and clears _parentLLVisible. An enabled parent range is
    /// intersected with this one by keeping the larger minimum and the smaller maximum. For
    /// example, own 60–100 and parent 0–50 give min 60 and max 50, and the clamp then makes min 50.
    /// </summary>
    internal void MergeVisibilityWithLabelLayer(MwsVisibilityReader labelLayerVisibility)
    {
      if (_visibility != null)
      {
        if (!labelLayerVisibility._isVisible)
        {
          _visibility._isVisible = false;
          _parentLLVisible = false;
          return;
        }

        if (labelLayerVisibility._isEnabled && labelLayerVisibility._isSetRange)
        {
          if (labelLayerVisibility._minRange > _visibility._minRange)
          {
            _visibility._minRange = labelLayerVisibility._minRange;
            _visibility._isEnabled = true;
            _visibility._isSetRange = true;
          }

          if (labelLayerVisibility._maxRange < _visibility._maxRange)
          {
            _visibility._maxRange = labelLayerVisibility._maxRange;
            _visibility._isEnabled = true;
            _visibility._isSetRange = true;
          }

          if (_visibility._minRange > _visibility._maxRange)
          {
            _visibility._minRange = _visibility._maxRange;
          }
        }
      }
      else
      {
        _visibility = labelLayerVisibility;
      }
    }

    //child field, not serialized
    private MwsLabelPropertiesReader _mLabelPropertiesReader;
    /// <summary>
    /// The "" default lets the Length check in GenerateMapbasic run when maxLabels was absent.
    /// </summary>
    private string _mMaxLabels = "";
    private readonly List<MwsLabelSelectionThemeReader> _mLabelSelectionThemeList = new List<MwsLabelSelectionThemeReader>();
    private readonly List<MwsFeatureLayerReader> _mFeatureLayers;
    /// <summary>
    /// Stays true until a merge sees a hidden parent label layer.
    /// </summary>
    private bool _parentLLVisible = true;
  }
}
