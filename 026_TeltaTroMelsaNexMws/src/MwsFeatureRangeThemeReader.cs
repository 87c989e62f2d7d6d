/*
 * Parses one FeatureStyleRangeTheme element from a forward-only XmlReader and turns it into a
 * MapBasic "shade ... ranges" statement. The constructor consumes the whole element in one pass:
 * the attribute name from RangeValueExpression, the base style, one MwsRangeThemeBinReader per
 * RangeThemeBin, an optional AllOthersStyle, and the spread and rounding constraints. Each bin
 * reader pushes its legend visibility into the inherited _mLegendRowOverrideList. After all bins
 * are read, the all-others flag is inserted at index 0, so the list holds the default row first
 * and then the bins in document order. GenerateMapbasic then writes the attribute and base brush,
 * the bins separated by commas, the default style, and a trailing "# use N ... #" hint.
 */
using System.Text;
using System.Xml;
using System.Collections.Generic;


namespace TeltaTro.MelsaNex.Mws
{
  //<FeatureStyleRangeTheme>
  //  <RangeValueExpression>
  //    <StringValueExpression>
  //      <AttributeName>FID</AttributeName>
  //    </StringValueExpression>
  //  </RangeValueExpression>
  //  <RangeThemeBaseStyle applyStylePart="Fill">
  //    <SimpleFillStyle>
  //      <BorderStyle>
  //        <SimpleLineStyle>
  //          <LineColor>#000000</LineColor>
  //          <LinePattern>Solid</LinePattern>
  //          <LineWidth uom="Points">1</LineWidth>
  //        </SimpleLineStyle>
  //      </BorderStyle>
  //      <FillColor>#ffffff</FillColor>
  //    </SimpleFillStyle>
  //  </RangeThemeBaseStyle>
  //  <RangeThemeBinSet>
  //    <RangeThemeBin>
  //      <NumericRange>155268 155269</NumericRange>
  //      <AllStyles>
  //        <AreaStyleCollection>
  //          <SimpleFillStyle>
  //            <BorderStyle>
  //              <SimpleLineStyle>
  //                <LineColor>#000000</LineColor>
  //                <LinePattern>Solid</LinePattern>
  //                <LineWidth uom="Points">1</LineWidth>
  //              </SimpleLineStyle>
  //            </BorderStyle>
  //            <FillColor>#ff0000</FillColor>
  //          </SimpleFillStyle>
  //        </AreaStyleCollection>
  //      </AllStyles>
  //    </RangeThemeBin>
  //    <RangeThemeBin>
  //      <NumericRange>155311 155312</NumericRange>
  //      <AllStyles>
  //        <AreaStyleCollection>
  //          <SimpleFillStyle>
  //            <BorderStyle>
  //              <SimpleLineStyle>
  //                <LineColor>#000000</LineColor>
  //                <LinePattern>Solid</LinePattern>
  //                <LineWidth uom="Points">1</LineWidth>
  //              </SimpleLineStyle>
  //            </BorderStyle>
  //            <FillColor>#ffd8d8</FillColor>
  //          </SimpleFillStyle>
  //        </AreaStyleCollection>
  //      </AllStyles>
  //    </RangeThemeBin>
  //    <RangeThemeBin>
  //      <NumericRange>80054 80055</NumericRange>
  //      <AllStyles>
  //        <AreaStyleCollection>
  //          <SimpleFillStyle>
  //            <BorderStyle>
  //              <SimpleLineStyle>
  //                <LineColor>#000000</LineColor>
  //                <LinePattern>Solid</LinePattern>
  //                <LineWidth uom="Points">1</LineWidth>
  //              </SimpleLineStyle>
  //            </BorderStyle>
  //            <FillColor>#ff7c7c</FillColor>
  //          </SimpleFillStyle>
  //        </AreaStyleCollection>
  //      </AllStyles>
  //    </RangeThemeBin>
  //  </RangeThemeBinSet>
  //  <RangeThemeBinValueConstraints>
  //    <RangeSpreadMethod>EqualSize</RangeSpreadMethod>
  //    <RoundTo>50</RoundTo>
  //    <QuantileExpression>
  //      <NumericValueExpression>
  //        <AttributeName>FID</AttributeName>
  //      </NumericValueExpression>
  //    </QuantileExpression>
  //  </RangeThemeBinValueConstraints>
  //  <RangeThemeBinStyleConstraints>
  //    <ColorSpreadMethod>ColorRange</ColorSpreadMethod>
  //    <SizeSpreadMethod>SizeRange</SizeSpreadMethod>
  //  </RangeThemeBinStyleConstraints>
  //</FeatureStyleRangeTheme>

  #region Range Theme Class

  /// <summary>
  /// supports grammar example:
  /// "shade 1 with [homes] ranges apply brush use brush (7, #000000, #ff0000) ( 0:100000, 100001:20000, 200001:300000 ) legend "
  /// having limited grammar means this code will only generate limited themes points e.g
  /// we don't generate pen/colour/symbol style
  /// </summary>
  internal class MwsFeatureRangeThemeReader : MwsAbstractThemeLayerReader
  {
    /// <summary>
    /// Parsing happens here, so on return the reader sits just past &lt;/FeatureStyleRangeTheme&gt;
    /// and the caller can continue with the next sibling.
    /// </summary>
    internal MwsFeatureRangeThemeReader(XmlReader xmlReader)
    {
      ReadXml(xmlReader);
    }


    /// <summary>
    /// Elements read with a named ReadStartElement or ReadEndElement are required, and XmlReader
    /// throws XmlException when they are missing. The other elements are first tested with
    /// IsStartElement, so they may be absent, but they must appear in the order shown in the sample
    /// above.
    /// </summary>
    private void ReadXml(XmlReader xmlReader)
    {
      // Stays false when there is no AllOthersStyle, or no LegendRowOverride inside it, so by
      // default the legend row for the default style is recorded as hidden.
      var allOthersRowVisible = false;
      // Attributes can only be read while the reader is still on the start tag, so this must come
      // before ReadStartElement.
      ReadAttributes(xmlReader);
      xmlReader.ReadStartElement("FeatureStyleRangeTheme", MwsTags.nsMXPString);

      if(xmlReader.IsStartElement() && "Visibility".Equals(xmlReader.Name))
      {
        _visibility=new MwsVisibilityReader(xmlReader);
      }
      
      xmlReader.ReadStartElement("RangeValueExpression", MwsTags.nsMXPString);
      // Any of the six typed value-expression wrappers is accepted. Only an AttributeName child is
      // captured. Otherwise _mAttrName stays null, and GenerateMapbasic later emits nothing.
      if (xmlReader.IsStartElement() &&
          ("StringValueExpression".Equals(xmlReader.Name) ||
           "NumericValueExpression".Equals(xmlReader.Name) ||
           "DateValueExpression".Equals(xmlReader.Name) ||
           "DateTimeValueExpression".Equals(xmlReader.Name) ||
           "TimeValueExpression".Equals(xmlReader.Name) || 
           "BooleanValueExpression".Equals(xmlReader.Name)
          )
        )
      {
        // The unnamed ReadStartElement enters whichever typed wrapper matched, without checking
        // its name again.
        xmlReader.ReadStartElement();
        if (xmlReader.IsStartElement() && "AttributeName".Equals(xmlReader.Name))
        {
          _mAttrName = xmlReader.ReadElementContentAsString();
        }
        else
        {
          // Only one child of the wrapper is consumed, so the following ReadEndElement expects the
          // wrapper's end tag straight after it.
          xmlReader.Skip();
        }
        xmlReader.ReadEndElement();
      }
      else
      {
        xmlReader.Skip();
      }

      xmlReader.ReadEndElement();
      if (xmlReader.IsStartElement() && "RangeThemeBaseStyle".Equals(xmlReader.Name))
      {
        // Read before entering the element because it is an attribute of the start tag. In the
        // sample it is "Fill", which is later written after "apply".
        _mApplyStylePart = xmlReader.GetAttribute("applyStylePart");
        xmlReader.ReadStartElement("RangeThemeBaseStyle", MwsTags.nsMXPString);
        ReadStyles(_mBaseStyleList, xmlReader);
        xmlReader.ReadEndElement();
      }

      xmlReader.ReadStartElement("RangeThemeBinSet", MwsTags.nsMXPString);

      while (xmlReader.IsStartElement() && "RangeThemeBin".Equals(xmlReader.Name) )
      {
        // Each bin reader consumes exactly one RangeThemeBin and appends one legend flag. The loop
        // ends at the first sibling that is not a bin.
        _mThemeBinList.Add(new MwsRangeThemeBinReader(xmlReader, this));
      }

      if (xmlReader.IsStartElement() && "AllOthersStyle".Equals(xmlReader.Name))
      {
        xmlReader.ReadStartElement("AllOthersStyle", MwsTags.nsMXPString);
        ReadStyles(_mOtherStyleList, xmlReader);

        // The presence of a LegendRowOverride element means visible unless its visible attribute
        // says otherwise. The attribute is trimmed and lowercased, so " TRUE " gives true and
        // "false" gives false, while a missing attribute keeps true.
        if (xmlReader.IsStartElement() && "LegendRowOverride".Equals(xmlReader.Name))
        {
          allOthersRowVisible = true;
          var visible = xmlReader.GetAttribute("visible");
          if (visible != null)
            allOthersRowVisible = (visible.Trim().ToLower().Equals("true"));

          xmlReader.Skip();
        }
        xmlReader.ReadEndElement();
      }

      // Done after the bins have added their flags so that the default row comes first. For
      // example, bin flags [true, false] with a hidden default give [false, true, false].
      _mLegendRowOverrideList.Insert(0, allOthersRowVisible);

      xmlReader.ReadEndElement();

      if (xmlReader.IsStartElement() && "RangeThemeBinValueConstraints".Equals(xmlReader.Name))
      {
        xmlReader.ReadStartElement("RangeThemeBinValueConstraints", MwsTags.nsMXPString);
        // When the constraints element is present, both RangeSpreadMethod and RoundTo are required
        // and must appear in this order. The sample gives "EqualSize" and "50".
        _mRangeSpreadMethod = xmlReader.ReadElementString("RangeSpreadMethod", MwsTags.nsMXPString);
        _mRoundTo = xmlReader.ReadElementString("RoundTo", MwsTags.nsMXPString);

        if (xmlReader.IsStartElement() && "QuantileExpression".Equals(xmlReader.Name))
        {
          xmlReader.Skip();
        }
        if (xmlReader.IsStartElement() && "CustomRangeLimits".Equals(xmlReader.Name))
        {
          xmlReader.Skip();
        }
        xmlReader.ReadEndElement();
      }

      if (xmlReader.IsStartElement() && "RangeThemeBinStyleConstraints".Equals(xmlReader.Name))
      {
        xmlReader.ReadStartElement("RangeThemeBinStyleConstraints", MwsTags.nsMXPString);
        if (xmlReader.IsStartElement() && "ColorSpreadMethod".Equals(xmlReader.Name))
        {
          // The colour and size spread values are read only to advance the reader and are
          // discarded.
          xmlReader.ReadElementString("ColorSpreadMethod", MwsTags.nsMXPString);
        }
        if (xmlReader.IsStartElement() && "ColorSpreadInflection".Equals(xmlReader.Name))
        {
          xmlReader.Skip();
        }
        if (xmlReader.IsStartElement() && "SizeSpreadMethod".Equals(xmlReader.Name))
        {
          xmlReader.ReadElementString("SizeSpreadMethod", MwsTags.nsMXPString);
        }
        xmlReader.ReadEndElement();
      }
      // Closes FeatureStyleRangeTheme, which leaves the reader on whatever follows the theme.
      xmlReader.ReadEndElement();
    }

    /// <summary>
    /// True when no AttributeName was captured from RangeValueExpression.
    /// </summary>
    internal bool _isExpr
    {
      get
      {
        return (_mAttrName == null);
      }
    }

    /// <summary>
    /// Returns false without appending anything when no attribute name was read, so the caller can
    /// tell that no theme was written. Otherwise it returns true.
    /// </summary>
    internal override bool GenerateMapbasic(StringBuilder themeStyle)
    {
      if (_mAttrName == null)
      {
        return false;
      }

      // With _shadeId 1, attribute FID and part Fill, this writes "shade 1 with FID ranges apply
      // Fill use color ".
      themeStyle.AppendFormat("shade {0} with {1} ranges apply {2} use color ", _shadeId, _mAttrName, _mApplyStylePart);

      foreach (var baseStyleReader in _mBaseStyleList)
      {
        // When a base style reader holds exactly one style and that style is an MwsAreaStyle, only
        // its brush is written. For a non-area style, "as" yields null, and the reader's full
        // output is written instead.
        var singleStyle = baseStyleReader._msList.Count == 1 ? baseStyleReader._msList[0] as MwsAreaStyle : null;
        if (singleStyle != null)
        {
          MwsAreaStyle areaStyle = singleStyle;
          areaStyle.GenerateMapbasicBrushOnly(themeStyle);
        }
        else
        {
          baseStyleReader.GenerateMapbasic(themeStyle);
        }
      }

      themeStyle.AppendLine();
      // Every bin except the last is followed by "," and a newline, so the bins form one
      // comma-separated list. An example line is "155268: 155269 <styles>,".
      for (var i = 0; i < _mThemeBinList.Count; i++)
      {
        _mThemeBinList[i].GenerateMapbasic(themeStyle);
        if (i < _mThemeBinList.Count - 1)
          themeStyle.AppendLine(",");
        else
          themeStyle.AppendLine();
      }

      // The default clause is written only when AllOthersStyle supplied at least one style.
      if (_mOtherStyleList.Count > 0)
      {
        themeStyle.Append("default ");
        foreach (var otherStyleReader in _mOtherStyleList)
        {
          otherStyleReader.GenerateMapbasic(themeStyle);
        }
        themeStyle.AppendLine();
      }

      // Calcuate Shade Range Type
      var iMethod = 0;
      // Compares the spread method against the enum names, ignoring case, and maps it to codes 1
      // to 5. A missing or unrecognised method leaves 0. The sample's "EqualSize" gives 2.
      if (_mRangeSpreadMethod != null)
      {
        if (RangeMethodEnum.EqualCount.ToString().Equals(_mRangeSpreadMethod, System.StringComparison.CurrentCultureIgnoreCase))
        {
          iMethod = 1;
        }
        else if (RangeMethodEnum.EqualSize.ToString().Equals(_mRangeSpreadMethod, System.StringComparison.CurrentCultureIgnoreCase))
        {
          iMethod = 2;
        }
        else if (RangeMethodEnum.NaturalBreak.ToString().Equals(_mRangeSpreadMethod, System.StringComparison.CurrentCultureIgnoreCase))
        {
          iMethod = 3;
        }
        else if (RangeMethodEnum.StandardDeviation.ToString().Equals(_mRangeSpreadMethod, System.StringComparison.CurrentCultureIgnoreCase))
        {
          iMethod = 4;
        }
        else if (RangeMethodEnum.Quantile.ToString().Equals(_mRangeSpreadMethod, System.StringComparison.CurrentCultureIgnoreCase))
        {
          iMethod = 5;
        }
      }

      // The sample produces "# use 2 round 50 #". A quantile theme on FID would produce "# use 5
      // Quantile FID round 50 #".
      themeStyle.AppendFormat("# use {0} ", iMethod);
      // Quantile Class Theme...
      if (5 == iMethod)
      {
        themeStyle.AppendFormat("Quantile {0} ", _mAttrName);
      }

      if (_mRoundTo != null)
      {
        themeStyle.AppendFormat("round {0} ", _mRoundTo);
      }
      themeStyle.AppendLine("#");
      return true;
    }


    #region nested class
    /// <summary>
    /// Parses one RangeThemeBin into minimum and maximum strings plus its own styles, and reports
    /// the bin's legend visibility to the owning theme reader.
    /// </summary>
    class MwsRangeThemeBinReader
    {
      internal MwsRangeThemeBinReader(XmlReader xmlReader, MwsAbstractThemeLayerReader themeReader)
      {
        _mThemeReader = themeReader;
        ReadXml(xmlReader);
      }


      private void ReadXml(XmlReader xmlReader)
      {
        // Starts as true, so a bin without a LegendRowOverride, or with any visible value other
        // than "false" after trimming, stays shown in the legend.
        var hasLegendDisplayAttribute = true;
        xmlReader.ReadStartElement("RangeThemeBin", MwsTags.nsMXPString);
        if (xmlReader.IsStartElement() && "NumericRange".Equals(xmlReader.Name))
        {
            // Splits the text on single spaces, so "155268 155269" gives min "155268" and max
            // "155269". At least two tokens are needed.
            var binRange = xmlReader.ReadElementString().Trim().Split(_rangeValueSeparator);
            _mMinRange = binRange[0];
            _mMaxRange = binRange[1];
        }
        else if (xmlReader.IsStartElement() && ("DateRange".Equals(xmlReader.Name) || "TimeRange".Equals(xmlReader.Name)))
        {
            var binRange = xmlReader.ReadElementString().Trim().Split(_rangeValueSeparator);
            // Removes "-", ":", "." and spaces from each bound, so a time such as "10:30:00"
            // becomes "103000".
            _mMinRange = binRange[0].Replace("-", "").Replace(":", "").Replace(".", "").Replace(" ", "");
            _mMaxRange = binRange[1].Replace("-", "").Replace(":", "").Replace(".", "").Replace(" ", "");
        }
        else if (xmlReader.IsStartElement() && "DateTimeRange".Equals(xmlReader.Name))
        {
            var binRange = xmlReader.ReadElementString().Trim().Split(_rangeValueSeparator);
            // Expects four tokens: the minimum's two parts followed by the maximum's two parts.
            // Each pair is joined before its separators are stripped.
            _mMinRange = binRange[0]+binRange[1];
            _mMaxRange = binRange[2]+binRange[3];
            _mMinRange = _mMinRange.Replace("-", "").Replace(":", "").Replace(".", "").Replace(" ", "");
            _mMaxRange = _mMaxRange.Replace("-", "").Replace(":", "").Replace(".", "").Replace(" ", "");
         }
        else
        {
          xmlReader.Skip();
        }
        // The styles that follow the range element are collected into this bin's own list, not the
        // theme's.
        ReadStyles(_mBinStyles, xmlReader);

        if(xmlReader.IsStartElement() && "LegendRowOverride".Equals(xmlReader.Name))
        {
          var visible = xmlReader.GetAttribute("visible");
          if(visible!=null&&visible.Trim().Equals("false"))
          hasLegendDisplayAttribute = false;
          xmlReader.Skip();
        }

        // Called once for every bin, even without an override element, so the owner's list gains
        // exactly one entry per bin.
        _mThemeReader.AddLegendRowOverrideInfo(hasLegendDisplayAttribute);

        xmlReader.ReadEndElement();
      }

      /// <summary>
      /// Writes "min: max " and then each style of the bin, for example "155268: 155269 " followed
      /// by the fill text.
      /// </summary>
      internal void GenerateMapbasic(StringBuilder binStyle)
      {
        // MapBasic Format ${min} ${max} colour ${fillcolor}
        binStyle.AppendFormat("{0}: {1} ", _mMinRange, _mMaxRange);

        foreach (var binStyleReader in _mBinStyles)
        {
          binStyleReader.GenerateMapbasic(binStyle);
        }
      }

      private readonly MwsAbstractThemeLayerReader _mThemeReader;
      private string _mMinRange;
      private string _mMaxRange;

      private readonly List<MwsStyleReader> _mBinStyles = new List<MwsStyleReader>();
    }
    #endregion nested class

    /// <summary>
    /// Separator between the range bounds in the bin text.
    /// </summary>
    private const char _rangeValueSeparator = ' ';
    
    /// <summary>
    /// Null means no AttributeName was found, which disables output.
    /// </summary>
    private string _mAttrName;
    private string _mApplyStylePart;
    /// <summary>
    /// Holds the raw text from the XML, which is matched against enum names only at generation
    /// time.
    /// </summary>
    private string _mRangeSpreadMethod;
    private string _mRoundTo;
    private readonly List<MwsStyleReader> _mBaseStyleList = new List<MwsStyleReader>();
    private readonly List<MwsRangeThemeBinReader> _mThemeBinList = new List<MwsRangeThemeBinReader>();
    private readonly List<MwsStyleReader> _mOtherStyleList = new List<MwsStyleReader>();
  }

  #endregion
}
