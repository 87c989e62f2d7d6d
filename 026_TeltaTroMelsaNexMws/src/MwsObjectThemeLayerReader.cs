/*
 * Parses an object-theme layer from XML into a bar, pie or graduated-symbol theme, then turns it
 * into Shade clause text. The constructor walks the layer's children and hands each theme element
 * to a nested theme class. Each theme class reads its whole element with small helper readers
 * (base sizes, frame, range definitions) and leaves the reader just past that element's end tag.
 * Every theme and range definition keeps a reference to the outer reader. They use it to fetch the
 * shade id and to push legend-row visibility flags in the order they are parsed. GenerateMapbasic
 * can only run after parsing has stored a theme.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Mws
{
  internal class MwsObjectThemeLayerReader : MwsAbstractThemeLayerReader
  {
    /// <summary>
    /// All parsing happens in the constructor. The reader must be on the layer's start element, and
    /// it ends just after the layer's end tag.
    /// </summary>
    internal MwsObjectThemeLayerReader(XmlReader xmlReader)
    {
      ReadXml(xmlReader);
    }

    private void ReadXml(XmlReader xmlReader)
    {
      // Attributes are read before ReadStartElement, because after that call the reader has moved
      // past the element that carries them.
      ReadAttributes(xmlReader);
      xmlReader.ReadStartElement();

      while (xmlReader.IsStartElement())
      {
        // Visibility and DataSourceRef are matched on the qualified Name, so a prefixed tag is not
        // recognised here. The theme elements below are matched by local name and namespace
        // instead.
        if ("Visibility".Equals(xmlReader.Name))
        {
          _visibility = new MwsVisibilityReader(xmlReader);
        }
        else if ("DataSourceRef".Equals(xmlReader.Name))
        {
          // GetAttribute gives null when ref is absent. Skip then moves past the whole element,
          // children included.
          _dataSource = xmlReader.GetAttribute("ref");
          xmlReader.Skip();
        }
        else if (xmlReader.IsStartElement("FeatureBarTheme", "http://www.teltatro.com/mxp"))
        {
          // Each theme constructor consumes its whole element. If several theme elements appear,
          // the last one replaces the earlier ones in _objectTheme.
          _objectTheme = new MwsBarTheme(xmlReader, this);
        }
        else if (xmlReader.IsStartElement("FeaturePieTheme", "http://www.teltatro.com/mxp"))
        {
          _objectTheme = new MwsPieTheme(xmlReader, this);
        }
        else if (xmlReader.IsStartElement("FeatureGraduatedSymbolTheme", "http://www.teltatro.com/mxp"))
        {
          _objectTheme = new MwsGradSymbolTheme(xmlReader, this);
        }
        else
        {
          // Unrecognised children are skipped so that the loop always advances to the next
          // sibling.
          xmlReader.Skip();
        }
      }

      xmlReader.ReadEndElement();
    }

    /// <summary>
    /// Needs one of the three theme elements to have been read; with none, _objectTheme is null.
    /// The output is the theme's clause followed by a line break.
    /// </summary>
    internal override bool GenerateMapbasic(StringBuilder sb)
    {
      _objectTheme.GenerateMapbasic(sb);
      sb.AppendLine();

      return true;
    }

    internal string _dataSource { get; private set; }
    /// <summary>
    /// Carries the same precondition as GenerateMapbasic: it reads the flag straight from the
    /// stored theme.
    /// </summary>
    internal bool _isExpr => _objectTheme._isExpr;
    internal MwsObjectTheme _objectTheme { get; private set; }

    /// <summary>
    /// Shared state for the three themes: the position words, the expression flag and the outer
    /// reader used for the shade id and legend rows.
    /// </summary>
    internal abstract class MwsObjectTheme : MwsAbstractLayerReader
    {
      /// <summary>
      /// These defaults remain when no Alignment element is present.
      /// </summary>
      protected string _mHorizontalAlignment = "center";
      protected string _mVerticalAlignment = "center";
      protected bool _mIsExpression = true;
      protected MwsAbstractThemeLayerReader _mTopThemeReader = null;

      /// <summary>
      /// Only the id attribute is taken from a theme element. Any other attributes are ignored
      /// here.
      /// </summary>
      protected override void ReadAttributes(XmlReader xmlReader)
      {
        _id = xmlReader.GetAttribute("id");
      }

      protected void ReadAlignment(XmlReader xmlReader)
      {
        xmlReader.ReadStartElement();

        // Only the two alignment children are read; any other child element is skipped.
        while (xmlReader.IsStartElement())
        {
          if (xmlReader.IsStartElement("HorizontalAlignment", "http://www.teltatro.com/mxp"))
          {
            _mHorizontalAlignment = xmlReader.ReadElementString();
            // The comparison is case-sensitive: "left" becomes "Right" and "right" becomes "Left".
            // Any other text, for example "center" or "Left", is kept exactly as read.
            if (_mHorizontalAlignment.Equals("left"))
            {
              _mHorizontalAlignment = "Right";
            }
            else if (_mHorizontalAlignment.Equals("right"))
            {
              _mHorizontalAlignment = "Left";
            }
          }
          else if (xmlReader.IsStartElement("VerticalAlignment", "http://www.teltatro.com/mxp"))
          {
            _mVerticalAlignment = xmlReader.ReadElementString();
            // Likewise "bottom" becomes "Above" and "top" becomes "Below", and other values pass
            // through unchanged.
            if (_mVerticalAlignment.Equals("bottom"))
            {
              _mVerticalAlignment = "Above";
            }
            else if (_mVerticalAlignment.Equals("top"))
            {
              _mVerticalAlignment = "Below";
            }
          }
          else
            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
      }

      internal bool _isExpr => _mIsExpression;
    }

    private class MwsBarTheme : MwsObjectTheme
    {
      private readonly List<MwsRangeDefinition> _mRdList = new List<MwsRangeDefinition>();
      private MwsBarBaseSize _mBarBaseSize;
      private bool _mIndependent;
      private bool _mGraduatedSize;
      private BarType _mBarType;
      private MwsBarFrame _mBarFrame;

      /// <summary>
      /// Defaults that hold when BarLayout is absent or gives no size attributes: side-by-side
      /// bars, not independent, graduated size.
      /// </summary>
      internal MwsBarTheme(XmlReader xmlReader, MwsAbstractThemeLayerReader themeReader)
      {
        _mBarType = BarType.SideBySide;
        _mIndependent = false;
        _mGraduatedSize = true;
        _mTopThemeReader = themeReader;
        ReadXml(xmlReader);
      }

      private void ReadXml(XmlReader xmlReader)
      {
        ReadAttributes(xmlReader);
        // ReadStartElement here throws if the current element is not FeatureBarTheme in the mxp
        // namespace.
        xmlReader.ReadStartElement("FeatureBarTheme", "http://www.teltatro.com/mxp");
        while (xmlReader.IsStartElement())
        {
          if (xmlReader.IsStartElement("Alignment", "http://www.teltatro.com/mxp"))
          {
            ReadAlignment(xmlReader);
          }
          else if (xmlReader.IsStartElement("BarBaseSize", "http://www.teltatro.com/mxp"))
          {
            _mBarBaseSize = new MwsBarBaseSize(xmlReader);
          }
          else if (xmlReader.IsStartElement("BarLayout", "http://www.teltatro.com/mxp"))
          {
            // Each StackedBars or SideBySideBars child sets the bar type, so the last one listed
            // wins.
            xmlReader.ReadStartElement("BarLayout", "http://www.teltatro.com/mxp");
            while (xmlReader.IsStartElement())
            {
              if (xmlReader.IsStartElement("StackedBars", "http://www.teltatro.com/mxp"))
              {
                _mBarType = BarType.Stacked;
                if (xmlReader.MoveToAttribute("graduatedSize"))
                {
                  // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                  // FormatException on other text, such as "1".
                  _mGraduatedSize = Convert.ToBoolean(xmlReader.GetAttribute("graduatedSize"));
                }
              }
              else if (xmlReader.IsStartElement("SideBySideBars", "http://www.teltatro.com/mxp"))
              {
                _mBarType = BarType.SideBySide;
                if (xmlReader.MoveToAttribute("independentSize"))
                {
                  _mIndependent = Convert.ToBoolean(xmlReader.GetAttribute("independentSize"));
                }
                xmlReader.MoveToElement();
              }
              // This Skip runs for every child, matched or not, so each child of BarLayout is
              // consumed whole.
              xmlReader.Skip();
            }
            xmlReader.ReadEndElement();
          }
          else if (xmlReader.IsStartElement("BarFrame", "http://www.teltatro.com/mxp"))
          {
            _mBarFrame = new MwsBarFrame(xmlReader);
          }
          else if (xmlReader.IsStartElement("BarDefinitionList", "http://www.teltatro.com/mxp"))
          {
            xmlReader.ReadStartElement();

            // The theme counts as an expression theme if at least one definition lacks an
            // AttributeName. An empty list therefore sets the flag to false, while a missing list
            // leaves it true.
            var defListHasExprContent = false;

            while (xmlReader.IsStartElement("BarDefinition", "http://www.teltatro.com/mxp"))
            {
              // Each MwsRangeDefinition consumes one BarDefinition. The loop stops at the first
              // other child, and ReadEndElement then requires the list's end tag at that point.
              var rangeDef = new MwsRangeDefinition(xmlReader, _mTopThemeReader);
              if (rangeDef.IsExpr) defListHasExprContent = true;
              _mRdList.Add(rangeDef);
            }

            if (!defListHasExprContent)
            {
              _mIsExpression = false;
            }
            xmlReader.ReadEndElement();
          }
          else
            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
      }

      /// <summary>
      /// Builds the attribute list and a parallel style list. It then adds the bar layout and size,
      /// the frame, the position, and finally the styles. For example, definitions Pop and Area
      /// give " with  Pop, Area" and " Style " followed by their brushes separated by a comma.
      /// </summary>
      internal override bool GenerateMapbasic(StringBuilder sb)
      {
        sb.AppendFormat(" Shade {0} with ", _mTopThemeReader._shadeId);
        var sbStyle = new StringBuilder(" Style ");
        // The flag turns true after the first item, so a comma precedes every later item in both
        // lists.
        var first = false;
        foreach (var rangeDef in _mRdList)
        {
          if (first)
          {
            sb.Append(",");
            sbStyle.Append(",");
          }
          else
          {
            first = true;
          }

          sb.AppendFormat(" {0}", rangeDef.AttributeName);

          // A definition without an area style adds no brush but still adds its comma, so the
          // style list has as many comma-separated slots as there are attribute names.
          if (rangeDef.AreaStyle != null)
            sbStyle.Append(rangeDef.AreaStyle.Brush());
        }

        // Without a BarBaseSize element, no layout keyword, size or width is written at all.
        if (_mBarBaseSize != null)
        {
          if (_mBarType == BarType.Stacked)
          {
            sb.Append(" Stacked Bar");

            if (!_mGraduatedSize)
              sb.Append(" Fixed");

            // Max Size needs both the height and its unit. For example, height "10" with unit "mm"
            // writes Max Size 10 Units "mm".
            if (_mBarBaseSize._height != null && _mBarBaseSize._heightUnit != null)
            {
              sb.AppendFormat(" Max Size {0} Units \"{1}\"",
                _mBarBaseSize._height, _mBarBaseSize._heightUnit);

              // For stacked bars, the value and graduation are written only when size is
              // graduated, that is, not Fixed.
              if (_mBarBaseSize._maxValue != null && _mBarBaseSize._graduation != null && _mGraduatedSize)
                sb.AppendFormat(" at Value {0} Vary Size By \"{1}\"",
                _mBarBaseSize._maxValue, _mBarBaseSize._graduation);
            }
          }
          else
          {
            sb.Append(" Bar ");

            if (_mIndependent)
              sb.Append(" Normalized ");

            if (_mBarBaseSize._height != null && _mBarBaseSize._heightUnit != null)
            {
              sb.AppendFormat(" Max Size {0} Units \"{1}\"",
                _mBarBaseSize._height, _mBarBaseSize._heightUnit);

              // For side-by-side bars, the value and graduation are left out when bars are
              // independent (Normalized).
              if (_mBarBaseSize._maxValue != null && _mBarBaseSize._graduation != null && !_mIndependent)
                sb.AppendFormat(" at Value {0} Vary Size By \"{1}\"",
                _mBarBaseSize._maxValue, _mBarBaseSize._graduation);
            }
          }

          // The width clause applies to both bar types and needs both width and unit.
          if (_mBarBaseSize._width != null && _mBarBaseSize._widthUnit != null)
          {
            sb.AppendFormat(" Width {0} Units \"{1}\"",
              _mBarBaseSize._width, _mBarBaseSize._widthUnit);
          }
        }

        if (_mBarFrame != null)
        {
          _mBarFrame.GenerateMapbasic(sb);
        }

        // Position uses the alignment words as swapped by ReadAlignment.
        sb.AppendFormat(" Position {0} {1} ", _mHorizontalAlignment, _mVerticalAlignment);

        if (sbStyle.Length > 5)
          sb.Append(sbStyle);

        return true;
      }
    }

    private class MwsPieTheme : MwsObjectTheme
    {
      private readonly List<MwsRangeDefinition> _mRdList = new List<MwsRangeDefinition>();
      private MwsPieBaseSize _mPieBaseSize;
      private bool _mGraduatedSize;
      private string _mAngle;
      private string _mDirection;
      private string _mPieArea;
      /// <summary>
      /// Graduated size is on by default and is changed only by a graduatedSize attribute on
      /// PieLayout.
      /// </summary>
      internal MwsPieTheme(XmlReader xmlReader, MwsAbstractThemeLayerReader themeReader)
      {
        _mGraduatedSize = true;
        _mTopThemeReader = themeReader;
        ReadXml(xmlReader);
      }

      private void ReadXml(XmlReader xmlReader)
      {
        ReadAttributes(xmlReader);
        xmlReader.ReadStartElement("FeaturePieTheme", "http://www.teltatro.com/mxp");
        while (xmlReader.IsStartElement())
        {
          if (xmlReader.IsStartElement("Alignment", "http://www.teltatro.com/mxp"))
          {
            ReadAlignment(xmlReader);
          }
          else if (xmlReader.IsStartElement("PieBaseSize", "http://www.teltatro.com/mxp"))
          {
            _mPieBaseSize = new MwsPieBaseSize(xmlReader);
          }
          else if (xmlReader.IsStartElement("PieLayout", "http://www.teltatro.com/mxp"))
          {
            // graduatedSize sits on the PieLayout element itself. The following ReadStartElement
            // moves back from that attribute to the element before consuming it.
            if (xmlReader.MoveToAttribute("graduatedSize"))
            {
              _mGraduatedSize = Convert.ToBoolean(xmlReader.GetAttribute("graduatedSize"));
            }
            xmlReader.ReadStartElement();
            while (xmlReader.IsStartElement())
            {
              if (xmlReader.IsStartElement("PieStartAngle", "http://www.teltatro.com/mxp"))
              {
                // If a child element repeats, its last occurrence wins. Unknown children are
                // skipped.
                _mAngle = xmlReader.ReadElementString();
              }
              else if (xmlReader.IsStartElement("PieDirection", "http://www.teltatro.com/mxp"))
              {
                _mDirection = xmlReader.ReadElementString();
              }
              else if (xmlReader.IsStartElement("PieArea", "http://www.teltatro.com/mxp"))
              {
                _mPieArea = xmlReader.ReadElementString();
              }
              else
                xmlReader.Skip();
            }
            xmlReader.ReadEndElement();
          }
          else if (xmlReader.IsStartElement("WedgeDefinitionList", "http://www.teltatro.com/mxp"))
          {
            xmlReader.ReadStartElement();

            var defListHasExprContent = false;
            // The same expression rule as for bars applies: an empty wedge list sets the flag to
            // false, and a missing list leaves it true.
            while (xmlReader.IsStartElement("WedgeDefinition", "http://www.teltatro.com/mxp"))
            {
              var rangeDef = new MwsRangeDefinition(xmlReader, _mTopThemeReader);
              if (rangeDef.IsExpr) defListHasExprContent = true;
              _mRdList.Add(rangeDef);
            }

            if (!defListHasExprContent)
            {
              _mIsExpression = false;
            }
            xmlReader.ReadEndElement();
          }
          else
            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
      }

      internal override bool GenerateMapbasic(StringBuilder sb)
      {
        // Stays empty unless the first definition has an area style with a non-empty pen.
        var penStyle = "";
        sb.AppendFormat(" Shade {0} with ", _mTopThemeReader._shadeId);
        var sbStyle = new StringBuilder(" Style ");
        var first = false;
        foreach (var rangeDef in _mRdList)
        {
          if (first)
          {
            sb.Append(",");
            sbStyle.Append(",");
          }
          else
          {
            first = true;
            if (rangeDef.AreaStyle != null)
            {
              // borders are only applied once, from the FIRST
              // area style in the graduated pie theme samples
              penStyle = rangeDef.AreaStyle.Pen();
              if (penStyle.Length > 0)
              {
                penStyle = " Border " + penStyle;
              }
            }
          }

          sb.AppendFormat(" {0}", rangeDef.AttributeName);

          if (rangeDef.AreaStyle != null)
            sbStyle.Append(rangeDef.AreaStyle.Brush());
        }

        // The matches on "half" and "counterClockwise" below are case-sensitive; other values add
        // nothing.
        if (_mPieArea != null && _mPieArea.Equals("half"))
        {
          sb.Append(" Half ");
        }

        sb.Append(" Pie ");
        // An empty or missing start angle is left out rather than written as an empty Angle.
        if (!string.IsNullOrEmpty(_mAngle))
        {
          sb.AppendFormat(" Angle {0}", _mAngle);
        }
        if (_mDirection != null && _mDirection.Equals("counterClockwise"))
        {
          sb.Append(" Counter ");
        }
        if (!_mGraduatedSize)
        {
          sb.Append(" Fixed ");
        }

        // Needs a PieBaseSize element to have been read. A diameter without a uom gives Units "".
        if (_mPieBaseSize._diameter != null)
        {
          sb.AppendFormat(" Max Size {0} Units \"{1}\" ", _mPieBaseSize._diameter, _mPieBaseSize._diameterUnit);
          // Value and graduation appear only for graduated pies. Vary Size By also needs At Value,
          // so a graduation without a maximum value is dropped.
          if (_mPieBaseSize._maxValue != null && _mGraduatedSize)
          {
            sb.AppendFormat("At Value {0} ", _mPieBaseSize._maxValue);
            if (_mPieBaseSize._graduation != null)
            {
              sb.AppendFormat("Vary Size By \"{0}\"", _mPieBaseSize._graduation);
            }
          }
        }

        // The border from the first wedge's pen comes after the size clauses and before Position
        // and Style.
        if (!string.IsNullOrEmpty(penStyle))
        {
          sb.Append(penStyle);
        }

        sb.AppendFormat(" Position {0} {1} ", _mHorizontalAlignment, _mVerticalAlignment);

        if (sbStyle.Length > 5)
          sb.Append(sbStyle);

        return true;

      }
    }

    private class MwsGradSymbolTheme : MwsObjectTheme
    {
      private MwsGraduatedSymbolBaseSize _mGraduatedSymbolbase;
      private string _mAttributeName;

      internal MwsGradSymbolTheme(XmlReader xmlReader, MwsAbstractThemeLayerReader themeReader)
      {
        _mTopThemeReader = themeReader;
        ReadXml(xmlReader);
      }

      private void ReadXml(XmlReader xmlReader)
      {
        ReadAttributes(xmlReader);
        xmlReader.ReadStartElement("FeatureGraduatedSymbolTheme", "http://www.teltatro.com/mxp");

        // One flag per legend row, six rows, all visible unless an override hides one.
        bool[] rowVisibility = new bool[6];
        for (var i = 0; i < rowVisibility.Length; i++)
        {
          rowVisibility[i] = true;
        }

        // Parsing elements 
        while (xmlReader.IsStartElement())
        {
          if (xmlReader.IsStartElement("Alignment", "http://www.teltatro.com/mxp"))
          {
            ReadAlignment(xmlReader);
          }
          else if (xmlReader.IsStartElement("SymbolBaseSize", "http://www.teltatro.com/mxp"))
          {
            _mGraduatedSymbolbase = new MwsGraduatedSymbolBaseSize(xmlReader);
          }
          else if (xmlReader.IsStartElement("NumericValueExpression", "http://www.teltatro.com/mxp"))
          {
            xmlReader.ReadStartElement();
            while (xmlReader.IsStartElement())
            {
              if (xmlReader.IsStartElement("AttributeName", "http://www.teltatro.com/mxp"))
              {
                _mAttributeName = xmlReader.ReadElementString("AttributeName", "http://www.teltatro.com/mxp");
                // The expression flag clears only when an AttributeName child is found. Otherwise
                // it stays true and _mAttributeName stays null.
                _mIsExpression = false;
              }
              else
                xmlReader.Skip();
            }
            xmlReader.ReadEndElement();
          }
          else if ("SymbolLegendRowOverrideSet".Equals(xmlReader.Name))
          {
            xmlReader.ReadStartElement("SymbolLegendRowOverrideSet", "http://www.teltatro.com/mxp");
            while (xmlReader.IsStartElement())
            {
              if ("SymbolLegendRowOverride".Equals(xmlReader.Name))
              {
                var attr = xmlReader.GetAttribute("visible");
                // Only a visible attribute that trims to exactly "false" hides a row. A missing
                // attribute or any other value leaves the row visible.
                if (attr != null && attr.Trim().Equals("false"))
                {
                  var row = xmlReader.GetAttribute("row");
                  if (row != null)
                  {
                    // short.Parse throws FormatException on non-numeric text. A row outside 1 to 6
                    // throws IndexOutOfRangeException on the array.
                    var rowInt = short.Parse(row);
                    rowVisibility[rowInt - 1] = false;
                  }
                }
                // Skip moves past the whole override, whether empty or with content.
                xmlReader.Skip();
              }
              else
                xmlReader.Skip();
            }
            xmlReader.ReadEndElement();
            // Legend info is pushed only when an override set exists: first false, then rows 6
            // down to 1. For example, hiding row 2 pushes false, true, true, true, true, false,
            // true.
            _mTopThemeReader.AddLegendRowOverrideInfo(false);
            for (var i = rowVisibility.Length - 1; i >= 0; i--)
            {
              _mTopThemeReader.AddLegendRowOverrideInfo(rowVisibility[i]);
            }
          }
          else
            xmlReader.Skip();
        }
        xmlReader.ReadEndElement();
      }

      internal override bool GenerateMapbasic(StringBuilder sb)
      {
        // Needs a SymbolBaseSize element to have been read. A null attribute name formats as empty
        // text.
        sb.AppendFormat(" Shade {0} with {1} ", _mTopThemeReader._shadeId, _mAttributeName);

        _mGraduatedSymbolbase.GenerateMapbasic(sb);
        return true;
      }
    }

    private abstract class MwsBaseSize
    {
      /// <summary>
      /// Both values are kept as the raw element text and are null when their elements are absent.
      /// </summary>
      protected string _mMaxValue;
      protected string _mGraduation;

      internal string _maxValue => _mMaxValue;
      internal string _graduation => _mGraduation;
    }

    private class MwsBarBaseSize : MwsBaseSize
    {
      internal MwsBarBaseSize(XmlReader xmlReader) { ReadXml(xmlReader); }

      private void ReadXml(XmlReader xmlReader)
      {
        xmlReader.ReadStartElement("BarBaseSize", "http://www.teltatro.com/mxp");

        while (xmlReader.IsStartElement())
        {
          if (xmlReader.IsStartElement("MapScale", "http://www.teltatro.com/mxp"))
          {
            // The MapScale value is read only to advance past it and is discarded.
            xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("DataValueAtSize", "http://www.teltatro.com/mxp"))
          {
            _mMaxValue = xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("BarGraduation", "http://www.teltatro.com/mxp"))
          {
            _mGraduation = xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("Height", "http://www.teltatro.com/mxp"))
          {
            if (xmlReader.MoveToAttribute("uom"))
            {
              // The unit prefix "teltatro:length" is removed and the rest trimmed. For example,
              // "teltatro:length mi" becomes "mi".
              _heightUnit = xmlReader.GetAttribute("uom");
              if (_heightUnit != null)
              {
                // Code for removing teltatro:length from the unit string
                _heightUnit = _heightUnit.Replace("teltatro:length", "");
                _heightUnit = _heightUnit.Trim();
              }
            }

            // The height is kept as text. If uom is missing, _heightUnit stays null, which
            // suppresses the Max Size clause for bars.
            _height = xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("Width", "http://www.teltatro.com/mxp"))
          {
            if (xmlReader.MoveToAttribute("uom"))
            {
              _widthUnit = xmlReader.GetAttribute("uom");
              if (_widthUnit != null)
              {
                // Code for removing teltatro:length from the unit string
                _widthUnit = _widthUnit.Replace("teltatro:length", "");
                _widthUnit = _widthUnit.Trim();
              }
            }

            _width = xmlReader.ReadElementString();
          }
          else
            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
      }

      internal string _height { get; private set; }
      internal string _heightUnit { get; private set; }
      internal string _width { get; private set; }
      internal string _widthUnit { get; private set; }

    }

    private class MwsPieBaseSize : MwsBaseSize
    {
      internal MwsPieBaseSize(XmlReader xmlReader) { ReadXml(xmlReader); }

      private void ReadXml(XmlReader xmlReader)
      {
        xmlReader.ReadStartElement("PieBaseSize", "http://www.teltatro.com/mxp");

        while (xmlReader.IsStartElement())
        {
          if (xmlReader.IsStartElement("MapScale", "http://www.teltatro.com/mxp"))
          {
            xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("DataValueAtSize", "http://www.teltatro.com/mxp"))
          {
            _mMaxValue = xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("PieGraduation", "http://www.teltatro.com/mxp"))
          {
            _mGraduation = xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("Diameter", "http://www.teltatro.com/mxp"))
          {
            if (xmlReader.MoveToAttribute("uom"))
            {
              _diameterUnit = xmlReader.GetAttribute("uom");
              if (_diameterUnit != null)
              {
                // Code for removing teltatro:length from the unit string
                _diameterUnit = _diameterUnit.Replace("teltatro:length", "");
                _diameterUnit = _diameterUnit.Trim();
              }
            }

            // The diameter is kept as text, and its unit may stay null when uom is absent.
            _diameter = xmlReader.ReadElementString();
          }
          else
            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
      }
      internal string _diameter { get; private set; }
      internal string _diameterUnit { get; private set; }
    }

    private class MwsGraduatedSymbolBaseSize : MwsBaseSize
    {
      private MwsPointStyle _mPositiveSymbol;
      private MwsPointStyle _mNegativeSymbol;

      internal MwsGraduatedSymbolBaseSize(XmlReader xmlReader) { ReadXml(xmlReader); }

      private void ReadXml(XmlReader xmlReader)
      {
        xmlReader.ReadStartElement("SymbolBaseSize", "http://www.teltatro.com/mxp");

        while (xmlReader.IsStartElement())
        {
          if (xmlReader.IsStartElement("MapScale", "http://www.teltatro.com/mxp"))
          {
            xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("DataValueAtSize", "http://www.teltatro.com/mxp"))
          {
            _mMaxValue = xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("SymbolGraduation", "http://www.teltatro.com/mxp"))
          {
            _mGraduation = xmlReader.ReadElementString();
          }
          else if (xmlReader.IsStartElement("PositiveSymbol", "http://www.teltatro.com/mxp"))
          {
            // After MwsPointStyle reads its part, ReadEndElement requires the reader to be at
            // PositiveSymbol's end tag.
            xmlReader.ReadStartElement("PositiveSymbol", "http://www.teltatro.com/mxp");

            {
              _mPositiveSymbol = new MwsPointStyle(xmlReader);
              xmlReader.ReadEndElement();
            }
          }
          else if (xmlReader.IsStartElement("NegativeSymbol", "http://www.teltatro.com/mxp"))
          {
            xmlReader.ReadStartElement();

            {
              _mNegativeSymbol = new MwsPointStyle(xmlReader);
              xmlReader.ReadEndElement();
            }
          }
          else
            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
      }

      internal void GenerateMapbasic(StringBuilder sb)
      {
        if (_mPositiveSymbol != null)
        {
          // Nothing is written without a positive symbol. With a maximum of 1000 and symbol size
          // 24, this writes " Graduated 0:0 1000:24 " before the symbol's own text.
          sb.AppendFormat(" Graduated 0:0 {0}:{1} ", _mMaxValue, _mPositiveSymbol._size);

          _mPositiveSymbol.GenerateMapbasic(sb);

          if (_mNegativeSymbol != null)
          {
            // A negative symbol is written only after a positive one, preceded by Inflect.
            sb.Append(" Inflect ");
            _mNegativeSymbol.GenerateMapbasic(sb);
          }
          if (_mGraduation != null)
          {
            sb.AppendFormat(" Vary Size By \"{0}\" ", _mGraduation);
          }
        }
      }
    }

    private class MwsBarFrame
    {
      private bool _mVisible;
      private MwsAreaStyle _mFrameStyle;
      internal MwsBarFrame(XmlReader xmlReader)
      {
        _mVisible = false;
        ReadXml(xmlReader);
      }

      private void ReadXml(XmlReader xmlReader)
      {
        // visible defaults to false. ReadStartElement below returns from the attribute to the
        // BarFrame element before consuming it.
        if (xmlReader.MoveToAttribute("visible"))
        {
          _mVisible = Convert.ToBoolean(xmlReader.GetAttribute("visible"));
        }
        xmlReader.ReadStartElement("BarFrame", "http://www.teltatro.com/mxp");

        // Only an AreaStyle that comes first is read. ReadEndElement then expects BarFrame's end
        // tag to come next.
        if (xmlReader.IsStartElement("AreaStyle", "http://www.teltatro.com/mxp"))
        {
          _mFrameStyle = new MwsAreaStyle(xmlReader);
        }
        xmlReader.ReadEndElement();
      }

      internal void GenerateMapbasic(StringBuilder sb)
      {
        // Nothing is written unless the frame is visible and has a style. Frame and Border are
        // each added only when their text is non-empty.
        if (_mVisible && _mFrameStyle != null)
        {
          var brush = _mFrameStyle.Brush();
          if (brush.Length > 0)
          {
            sb.AppendFormat(" Frame {0} ", brush);
          }
          var pen = _mFrameStyle.Pen();
          if (pen.Length > 0)
          {
            sb.AppendFormat(" Border {0}", pen);
          }
        }
      }
    }

    /// <summary>
    /// Reads one bar or wedge definition and records its attribute name, area style, expression
    /// flag and legend-row visibility.
    /// </summary>
    private class MwsRangeDefinition
    {
      private bool _mIsExpression = true;

      readonly MwsAbstractThemeLayerReader _mTopThemeReader;
      internal MwsRangeDefinition(XmlReader xmlReader, MwsAbstractThemeLayerReader topThemeReader)
      {
        _mTopThemeReader = topThemeReader;
        ReadXml(xmlReader);
      }

      private void ReadXml(XmlReader xmlReader)
      {
        var visible = true;
        // Each definition pushes two legend entries: false before parsing, then its own visibility
        // once its children have been read.
        _mTopThemeReader.AddLegendRowOverrideInfo(false);

        xmlReader.ReadStartElement();
        while (xmlReader.IsStartElement())
        {
          // Children are matched on the qualified Name, so prefixed tags fall through to Skip.
          if ("NumericValueExpression".Equals(xmlReader.Name))
          {
            xmlReader.ReadStartElement();
            while (xmlReader.IsStartElement())
            {
              if ("AttributeName".Equals(xmlReader.Name))
              {
                AttributeName = xmlReader.ReadElementString("AttributeName", "http://www.teltatro.com/mxp");
                _mIsExpression = false;
              }
              else
                xmlReader.Skip();
            }
            xmlReader.ReadEndElement();
          }
          else if ("AreaStyle".Equals(xmlReader.Name))
          {
            AreaStyle = new MwsAreaStyle(xmlReader);
          }
          else if ("LegendRowOverride".Equals(xmlReader.Name))
          {
            var attr = xmlReader.GetAttribute("visible");
            // Only a value that trims to exactly "false" hides the row. Anything else leaves it
            // visible.
            if (attr != null && attr.Trim().Equals("false"))
            {
              visible = false;
            }
            xmlReader.Skip();
          }
          else
            xmlReader.Skip();
        }
        _mTopThemeReader.AddLegendRowOverrideInfo(visible);
        xmlReader.ReadEndElement();
      }

      public string AttributeName { get; private set; }
      public MwsAreaStyle AreaStyle { get; private set; }
      public bool IsExpr => _mIsExpression;
    }
  }
}
