/*
 * Parses a MapLegend element and renders one legend command for the theme layer it references.
 * ReadXml keeps only the first ObjectThemeLegend or ModifierThemeLegend in each LegendList: its
 * attributes, title and subtitle text and fonts, and row font. Offsets and spacing are read and
 * discarded, and unknown elements are skipped. GenerateMapbasic finds the referenced layer in the
 * theme layer list given at construction. It writes the legend settings and lets that layer append
 * its legend rows. It then adds a command that creates a legend frame from the same layer id.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
	internal class MwsMapLegendReader : MwsAbstractLayerReader
	{
		private MwsFontStyle _mTitleFontStyle;
		private MwsFontStyle _mSubTitleFontStyle;
		private MwsFontStyle _mRowFontStyle;
		private readonly List<MwsAbstractThemeLayerReader> _mThemeLayers;

		/// <summary>
		/// The empty defaults keep the Equals, Replace, Trim and Length calls in GenerateMapbasic
		/// from meeting null when an attribute or text is absent.
		/// </summary>
		private string _mRefId = "";
		private string _mTitleText = "";
		private string _mSubTitleText = "";
		private string _mVisible = "";
		private string _mRowOrder = "";
		private string _mShowCount = "";

		internal MwsMapLegendReader(XmlReader xmlReader, List<MwsAbstractThemeLayerReader> themeLayers)
		{
			_mThemeLayers = themeLayers;
			ReadXml(xmlReader);
		}

		private void ReadXml(XmlReader xmlReader)
		{
			ReadAttributes(xmlReader);

			xmlReader.ReadStartElement("MapLegend", "http://www.teltatro.com/mxp");

			xmlReader.MoveToElement();

			while (xmlReader.IsStartElement())
			{
				if ("LegendList".Equals(xmlReader.Name))
				{
					xmlReader.ReadStartElement("LegendList", "http://www.teltatro.com/mxp");
					// Only the first child is read as a legend. If there are several LegendList
					// elements, a later one overwrites values from an earlier one.
					if (xmlReader.IsStartElement() && ("ObjectThemeLegend".Equals(xmlReader.Name) || "ModifierThemeLegend".Equals(xmlReader.Name)))
					{
						// Each MoveToAttribute guards its read, so a missing attribute keeps the
						// empty default. MoveToElement then returns the reader from the attribute
						// to the element, so ReadStartElement can consume it.
						if (xmlReader.MoveToAttribute("showCount"))
							_mShowCount = xmlReader.GetAttribute("showCount");
						if (xmlReader.MoveToAttribute("visible"))
							_mVisible = xmlReader.GetAttribute("visible");
						if (xmlReader.MoveToAttribute("ref"))
							_mRefId = xmlReader.GetAttribute("ref");
						if (xmlReader.MoveToAttribute("rowOrder"))
							_mRowOrder = xmlReader.GetAttribute("rowOrder");
						xmlReader.MoveToElement();

						// A start-tag read without a name accepts either legend element kind.
						xmlReader.ReadStartElement();
						while (xmlReader.IsStartElement())
						{
							if ("LegendTitle".Equals(xmlReader.Name))
							{
								xmlReader.ReadStartElement("LegendTitle", "http://www.teltatro.com/mxp");
								while (xmlReader.IsStartElement())
								{
									if ("Text".Equals(xmlReader.Name))
									{
										_mTitleText = xmlReader.ReadElementString();
									}
									else if ("FontStyle".Equals(xmlReader.Name))
									{
										_mTitleFontStyle = new MwsFontStyle(xmlReader);
									}
									else
									{
										xmlReader.Skip();
									}
								}
								xmlReader.ReadEndElement();
							}
							else if ("LegendSubTitle".Equals(xmlReader.Name))
							{
								xmlReader.ReadStartElement("LegendSubTitle", "http://www.teltatro.com/mxp");
								while (xmlReader.IsStartElement())
								{
									if ("Text".Equals(xmlReader.Name))
									{
										_mSubTitleText = xmlReader.ReadElementString();
									}
									else if ("FontStyle".Equals(xmlReader.Name))
									{
										_mSubTitleFontStyle = new MwsFontStyle(xmlReader);
									}
									else
									{
										xmlReader.Skip();
									}
								}
								xmlReader.ReadEndElement();
							}
							else if ("LegendRowStyle".Equals(xmlReader.Name))
							{
								xmlReader.ReadStartElement("LegendRowStyle", "http://www.teltatro.com/mxp");
								if (xmlReader.IsStartElement() && "FontStyle".Equals(xmlReader.Name))
								{
									_mRowFontStyle = new MwsFontStyle(xmlReader);
								}
								xmlReader.ReadEndElement();
							}
							else if ("LegendFrameLocation".Equals(xmlReader.Name))
							{
								xmlReader.ReadStartElement("LegendFrameLocation", "http://www.teltatro.com/mxp");
								if (xmlReader.IsStartElement() && "Offset".Equals(xmlReader.Name))
								{
									xmlReader.ReadStartElement("Offset", "http://www.teltatro.com/mxp");
									while (xmlReader.IsStartElement())
									{
										if ("XOffset".Equals(xmlReader.Name))
										{
											// Offsets are consumed to advance the reader but are
											// not stored.
											xmlReader.ReadElementString();
										}
										else if ("YOffset".Equals(xmlReader.Name))
										{
											xmlReader.ReadElementString();
										}
										else
										{
											xmlReader.Skip();
										}
									}
									xmlReader.ReadEndElement();
								}
								xmlReader.ReadEndElement();
							}
							else
							{
								xmlReader.Skip();
							}
						}
						xmlReader.ReadEndElement();
					}
					// Any further legend entries in this LegendList are skipped unread.
					while (xmlReader.IsStartElement())
						xmlReader.Skip();
					xmlReader.ReadEndElement();
				}
				else if ("LegendLayout".Equals(xmlReader.Name))
				{
					xmlReader.ReadStartElement("LegendLayout", "http://www.teltatro.com/mxp");
					if (xmlReader.IsStartElement())
					{
						while (xmlReader.IsStartElement())
						{
							if ("LegendFrameSpacing".Equals(xmlReader.Name))
							{
								xmlReader.ReadStartElement("LegendFrameSpacing", "http://www.teltatro.com/mxp");
								while (xmlReader.IsStartElement())
								{
									if ("VerticalSpacing".Equals(xmlReader.Name))
									{
										// Spacing values are consumed but not stored.
										xmlReader.ReadElementString();
									}
									else if ("HorizontalSpacing".Equals(xmlReader.Name))
									{
										xmlReader.ReadElementString();
									}
									else
									{
										xmlReader.Skip();
									}
								}
								xmlReader.ReadEndElement();
							}
							else
							{
								xmlReader.Skip();
							}
						}
					}
					xmlReader.ReadEndElement();
				}
				else
				{
					xmlReader.Skip();
				}
			}

			xmlReader.ReadEndElement();
		}

		internal override bool GenerateMapbasic(StringBuilder addLegend)
		{
			MwsAbstractThemeLayerReader themeLayer = null;
			// Object theme layers match on the id of their inner object theme, never on their own.
			// Other theme layers match on their own _id. The first match wins. If no layer
			// matches, nothing is appended and the method returns false.
			foreach (var themeLayerReader in _mThemeLayers)
			{
				if (themeLayerReader is MwsObjectThemeLayerReader)
				{
					var objTreader = (MwsObjectThemeLayerReader)themeLayerReader;
					if (!_mRefId.Equals(objTreader._objectTheme._id))
						continue;
					themeLayer = themeLayerReader;
					break;
				}
				if (_mRefId.Equals(themeLayerReader._id))
				{
					themeLayer = themeLayerReader;
					break;
				}
			}
			if (themeLayer == null)
				return false;


			addLegend.AppendFormat("Set Legend Layer {0} ", themeLayer._layerId);
			// For example, a visible value of FALSE adds Display Off, while an absent value omits
			// the Display clause.
			AppendBoolParam(addLegend, "Display", _mVisible);
			AppendBoolParam(addLegend, "Count", _mShowCount);

			addLegend.Append(" Title \"" + _mTitleText.Replace("\"", "\"\"") + "\" ");
			if (_mTitleFontStyle != null)
			{
				_mTitleFontStyle.GenerateMapbasic(addLegend);
			}
			addLegend.Append(" SubTitle \"" + _mSubTitleText.Replace("\"", "\"\"") + "\" ");
			if (_mSubTitleFontStyle != null)
			{
				_mSubTitleFontStyle.GenerateMapbasic(addLegend);
			}
			// Ascending in any case, with surrounding spaces allowed, gives Ascending on. An
			// absent or any other rowOrder gives Ascending off.
			addLegend.Append(_mRowOrder.Trim().ToLower().Equals("ascending") ? " Ascending on " : " Ascending off ");

			addLegend.Append(" Ranges ");
			if (_mRowFontStyle != null)
			{
				_mRowFontStyle.GenerateMapbasic(addLegend);
			}
			addLegend.Append(" ");
			// The referenced theme layer appends its own legend rows here, after the Ranges font
			// and before the frame command.
			themeLayer.GenerateMapbasicForLegendRowInfo(addLegend);

			// The frame is created from the same layer number used in Set Legend Layer.
			addLegend.Append(" Create Cartographic Legend Frame From Layer " + themeLayer._layerId + "");

			return true;
		}

		/// <summary>
		/// An empty value writes nothing, so the parameter is omitted. Otherwise true in any case
		/// gives On, and any other text gives Off.
		/// </summary>
		private static void AppendBoolParam(StringBuilder sb, string param, string value)
		{
			if (value.Length > 0)
			{
				sb.Append(param + " ");
				sb.Append(value.ToLower().Equals("true") ? "On " : "Off ");
			}
		}
	}
}
