/*
 * Parses a FeatureStyleDensityTheme element into an attribute name, a value per dot and a list of
 * dot styles, then renders them as one dot-density shade command. ReadXml reads the children in a
 * fixed order. DensityValueExpression is required, and the other children are optional. At the end
 * it passes a legend-row visibility flag to the base class through AddLegendRowOverrideInfo.
 * GenerateMapbasic takes the dot colour from the styles that were read.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
	internal class MwsFeatureDensityThemeReader : MwsAbstractThemeLayerReader
	{
		private string _mAttrName;
		private string _mValuePerDot;
		private readonly List<MwsStyleReader> _mDotStyle = new List<MwsStyleReader>();

		internal MwsFeatureDensityThemeReader(XmlReader xmlReader)
		{
			ReadXml(xmlReader);
		}

		private void ReadXml(XmlReader xmlReader)
		{
			var applyLegendRowOverride = true;
			ReadAttributes(xmlReader);

			xmlReader.ReadStartElement("FeatureStyleDensityTheme", "http://www.teltatro.com/mxp");

			if (xmlReader.IsStartElement() && "Visibility".Equals(xmlReader.Name))
			{
				_visibility = new MwsVisibilityReader(xmlReader);
			}

			// Only a NumericValueExpression whose first child is AttributeName sets _mAttrName.
			// Otherwise the name stays null, and GenerateMapbasic then writes nothing.
			xmlReader.ReadStartElement("DensityValueExpression", "http://www.teltatro.com/mxp");
			if (xmlReader.IsStartElement() && "NumericValueExpression".Equals(xmlReader.Name))
			{
				xmlReader.ReadStartElement();
				if (xmlReader.IsStartElement() && "AttributeName".Equals(xmlReader.Name))
				{
					_mAttrName = xmlReader.ReadElementContentAsString();
				}
				else
				{
					xmlReader.Skip();
				}
				xmlReader.ReadEndElement();
			}
			xmlReader.ReadEndElement();

			if (xmlReader.IsStartElement() && "ValuePerDot".Equals(xmlReader.Name))
			{
				_mValuePerDot = xmlReader.ReadElementContentAsString();
			}

			if (xmlReader.IsStartElement() && "DotStyle".Equals(xmlReader.Name))
			{
				xmlReader.ReadStartElement("DotStyle", "http://www.teltatro.com/mxp");
				ReadStyles(_mDotStyle, xmlReader);
				xmlReader.ReadEndElement();
			}

			if (xmlReader.IsStartElement() && "LegendRowOverride".Equals(xmlReader.Name))
			{
				var visibility = xmlReader.GetAttribute("visible");
				// Only the exact trimmed text false clears the flag. A missing attribute, or any
				// other value such as FALSE, leaves the flag true.
				if (visibility != null && visibility.Trim().Equals("false"))
				{
					applyLegendRowOverride = false;
				}
				xmlReader.Skip();
			}

			xmlReader.ReadEndElement();

			AddLegendRowOverrideInfo(applyLegendRowOverride);
		}

		internal bool _isExpr
		{
			get { return _mAttrName == null; }
		}

		internal override bool GenerateMapbasic(StringBuilder themeStyle)
		{
			// Without an attribute name nothing is appended, and false tells the caller that no
			// shade command was written.
			if (_mAttrName == null)
				return false;
			var color = (uint)0;
			// Each matching style overwrites color, so the last style holding exactly one point
			// style wins. If none match, color stays 0.
			foreach (var s in _mDotStyle)
			{
				if (s._msList.Count == 1 && s._msList[0] is MwsPointStyle)
					color = ((MwsPointStyle)s._msList[0])._color;
			}

			// For example, shade id 2, attribute Pop, 100 per dot and colour 255 give: shade 2
			// with Pop density 100 square width 3 color 255.
			themeStyle.AppendFormat("shade {0} with {1} density {2} square width 3 color {3}",
															_shadeId, _mAttrName, _mValuePerDot, color);
			themeStyle.AppendLine();
			return true;
		}
	}
}
