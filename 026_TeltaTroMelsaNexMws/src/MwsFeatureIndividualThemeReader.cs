/*
 * Parses a FeatureStyleIndividualValueTheme element into an attribute name, an optional base
 * style, a set of value bins and an optional style for all other values. It then renders them as
 * one individual-value shade command. The nested MwsIndividualValueBinReader reads one bin each
 * and reports that bin's legend-row flag to this theme, so flags are added in bin order. After the
 * bins are read, the all-others flag is inserted at index 0, ahead of them. GenerateMapbasic
 * writes a header line, then the bins separated by commas, then an optional default clause.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
	internal class MwsFeatureIndividualThemeReader : MwsAbstractThemeLayerReader
	{
		private string _mAttrName;
		private string _mApplyStylePart;
		private readonly List<MwsStyleReader> _mBaseStyles = new List<MwsStyleReader>();
		private readonly List<MwsIndividualValueBinReader> _mBinList = new List<MwsIndividualValueBinReader>();
		private readonly List<MwsStyleReader> _mOtherStyleList = new List<MwsStyleReader>();

		internal MwsFeatureIndividualThemeReader(XmlReader xmlReader)
		{
			ReadXml(xmlReader);
		}

		private void ReadXml(XmlReader xmlReader)
		{
			// Unlike the bin flags, this one starts false. It becomes true only when an
			// AllOthersStyle carries a LegendRowOverride.
			var otherStyleRowOverrideFound = false;

			ReadAttributes(xmlReader);

			xmlReader.ReadStartElement("FeatureStyleIndividualValueTheme", "http://www.teltatro.com/mxp");

			if (xmlReader.IsStartElement() && "Visibility".Equals(xmlReader.Name))
			{
				_visibility = new MwsVisibilityReader(xmlReader);
			}

			xmlReader.ReadStartElement("IndividualValueExpression", "http://www.teltatro.com/mxp");
			if (xmlReader.IsStartElement() &&
					(
							"StringValueExpression".Equals(xmlReader.Name) ||
									"NumericValueExpression".Equals(xmlReader.Name) ||
									"DateValueExpression".Equals(xmlReader.Name) ||
									"DateTimeValueExpression".Equals(xmlReader.Name) ||
									"TimeValueExpression".Equals(xmlReader.Name) ||
									"BooleanValueExpression".Equals(xmlReader.Name)
					)
				)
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
			else
			{
				// Any other expression kind is skipped whole, which leaves _mAttrName null, so
				// GenerateMapbasic writes nothing for this theme.
				xmlReader.Skip();
			}
			xmlReader.ReadEndElement();

			if (xmlReader.IsStartElement() && "IndividualValueBaseStyle".Equals(xmlReader.Name))
			{
				_mApplyStylePart = xmlReader.GetAttribute("applyStylePart");
				xmlReader.ReadStartElement("IndividualValueBaseStyle", "http://www.teltatro.com/mxp");
				ReadStyles(_mBaseStyles, xmlReader);
				// The end tag is consumed only when the reader is positioned on
				// IndividualValueBaseStyle after the styles have been read.
				if ("IndividualValueBaseStyle".Equals(xmlReader.Name))
				{
					xmlReader.ReadEndElement();
				}
			}

			xmlReader.ReadStartElement("IndividualValueBinSet", "http://www.teltatro.com/mxp");
			while (xmlReader.IsStartElement() && "IndividualValueBin".Equals(xmlReader.Name))
			{
				_mBinList.Add(new MwsIndividualValueBinReader(xmlReader, this));
				// AllOthersStyle is checked after every bin, so it is found only when it follows a
				// bin. Its styles all go into the one _mOtherStyleList.
				if (xmlReader.IsStartElement() && "AllOthersStyle".Equals(xmlReader.Name))
				{
					xmlReader.ReadStartElement("AllOthersStyle", "http://www.teltatro.com/mxp");
					ReadStyles(_mOtherStyleList, xmlReader);
					if (xmlReader.IsStartElement() && "LegendRowOverride".Equals(xmlReader.Name))
					{
						otherStyleRowOverrideFound = true;
						var visibility = xmlReader.GetAttribute("visible");
						if (visibility != null)
						{
							// Here the test ignores case and requires true. An override with no
							// visible attribute counts as true.
							otherStyleRowOverrideFound = visibility.Trim().ToLower().Equals("true");
						}
						xmlReader.Skip();
					}
					xmlReader.ReadEndElement();
				}
			}

			// Index 0 puts the all-others flag ahead of the per-bin flags, which the bin readers
			// appended in order while parsing.
			_mLegendRowOverrideList.Insert(0, otherStyleRowOverrideFound);

			// The first call closes IndividualValueBinSet and the second closes the theme element.
			xmlReader.ReadEndElement();

			xmlReader.ReadEndElement();
		}

		internal bool _isExpr
		{
			get { return _mAttrName == null; }
		}

		internal override bool GenerateMapbasic(StringBuilder themeStyle)
		{
			if (_mAttrName == null)
				return false;

			// For example, shade id 3, attribute Type and apply part all give the line: shade 3
			// with Type values apply all.
			themeStyle.AppendFormat("shade {0} with {1} values apply {2} ", _shadeId, _mAttrName, _mApplyStylePart);
			themeStyle.AppendLine();
			// Every bin except the last ends with a comma line break, which separates the value
			// entries.
			for (var i = 0; i < _mBinList.Count; i++)
			{
				_mBinList[i].GenerateMapbasic(themeStyle);
				if (i < _mBinList.Count - 1)
				{
					themeStyle.AppendLine(",");
				}
				else
				{
					themeStyle.AppendLine();
				}
			}
			// The default clause appears only when AllOthersStyle supplied styles, and those
			// styles are written back to back.
			if (_mOtherStyleList.Count > 0)
			{
				themeStyle.Append("default ");
				foreach (var s in _mOtherStyleList)
				{
					s.GenerateMapbasic(themeStyle);
				}
				themeStyle.AppendLine();
			}
			return true;
		}

		/// <summary>
		/// Reads one IndividualValueBin: a typed value, its styles and a legend-row flag. It
		/// renders them as one value entry of the shade command.
		/// </summary>
		private class MwsIndividualValueBinReader
		{
			private string _mValue;
			private readonly MwsAbstractThemeLayerReader _mThemeReader;
			private readonly List<MwsStyleReader> _mBinStyles = new List<MwsStyleReader>();
			private bool _mIsQuoted;

			internal MwsIndividualValueBinReader(XmlReader xmlReader, MwsAbstractThemeLayerReader themeReader)
			{
				_mThemeReader = themeReader;
				ReadXml(xmlReader);
			}

			private void ReadXml(XmlReader xmlReader)
			{
				var applyLegendRowOverride = true;
				xmlReader.ReadStartElement("IndividualValueBin", "http://www.teltatro.com/mxp");

				if (xmlReader.IsStartElement() &&
						(
								"DateValue".Equals(xmlReader.Name) || "TimeValue".Equals(xmlReader.Name) ||
										"DateTimeValue".Equals(xmlReader.Name)
						)
					)
				{
					_mValue = xmlReader.ReadElementString();
					// Date and time separators and spaces are stripped, so a value such as
					// 12:30:00.5 becomes 1230005.
					if (_mValue != null)
						_mValue = _mValue.Replace("-", "").Replace(":", "").Replace(".", "").Replace(" ", "");
				}
				else if (xmlReader.IsStartElement() && "StringValue".Equals(xmlReader.Name))
				{
					_mValue = xmlReader.ReadElementString();
					// Only string values are quoted on output. Numeric and boolean values are
					// written bare.
					_mIsQuoted = true;
				}
				else if (xmlReader.IsStartElement() &&
								(
										"NumericValue".Equals(xmlReader.Name) || "BooleanValue".Equals(xmlReader.Name)
								)
					)
				{
					_mValue = xmlReader.ReadElementString();
				}

				// Styles follow the value. A bin with none of the listed value elements gets here
				// with _mValue still null.
				ReadStyles(_mBinStyles, xmlReader);

				if (xmlReader.IsStartElement() && "LegendRowOverride".Equals(xmlReader.Name))
				{
					var visibility = xmlReader.GetAttribute("visible");
					if (visibility != null && visibility.Trim().Equals("false"))
					{
						applyLegendRowOverride = false;
					}
					xmlReader.Skip();
				}

				// Reporting the flag from inside the bin keeps the theme's flag list in the same
				// order as _mBinList.
				_mThemeReader.AddLegendRowOverrideInfo(applyLegendRowOverride);
				xmlReader.ReadEndElement();
			}

			internal void GenerateMapbasic(StringBuilder binStyle)
			{
				// Quotes inside a string are doubled, so He said "hi" is written as "He said
				// ""hi""" followed by the bin's styles.
				binStyle.AppendFormat(_mIsQuoted ? "\"{0}\" " : "{0} ",
					_mIsQuoted && _mValue != null ? _mValue.Replace("\"", "\"\"") : _mValue);
				foreach (var s in _mBinStyles)
				{
					s.GenerateMapbasic(binStyle);
				}
			}
		}
	}
}
