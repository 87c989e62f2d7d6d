/*
 * Parses a FeatureStyleOverrideTheme element into optional visibility settings and a list of
 * styles. It then renders either a named, zoom-ranged override or a global style clause, followed
 * by the styles.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
	internal class MwsFeatureStyleOverrideReader : MwsAbstractLayerReader
	{
		private readonly List<MwsStyleReader> _mSList = new List<MwsStyleReader>();

		internal MwsFeatureStyleOverrideReader(XmlReader xmlReader)
		{
			ReadXml(xmlReader);
		}

		private void ReadXml(XmlReader xmlReader)
		{
			ReadAttributes(xmlReader);

			xmlReader.ReadStartElement("FeatureStyleOverrideTheme", "http://www.teltatro.com/mxp");

			if (xmlReader.IsStartElement() && "Visibility".Equals(xmlReader.Name))
			{
				_visibility = new MwsVisibilityReader(xmlReader);
			}
			ReadStyles(_mSList, xmlReader);

			xmlReader.ReadEndElement();
		}

		internal override bool GenerateMapbasic(StringBuilder mapStyle)
		{
			// A visibility with a set range selects the Override Add form. The name is quoted with
			// inner quotes doubled, so a"b becomes "a""b", and a null name becomes "". Otherwise
			// the prefix is Global.
			if (_visibility != null && _visibility._isSetRange)
			{
				mapStyle.Append("Override Add \"" + (_name ?? "").Replace("\"", "\"\"") + "\" ");
				_visibility.GenerateZoomCommand(mapStyle);
				mapStyle.Append(" ");
				mapStyle.Append(_visibility._isEnabled ? "Enable On " : "Enable Off ");
			}
			else
			{
				mapStyle.Append("Global ");
			}
			if (_mSList.Count > 0)
			{
				// Each style is followed by a space, so the text always ends with a trailing
				// space.
				foreach (var s in _mSList)
				{
					s.GenerateMapbasic(mapStyle);
					mapStyle.Append(" ");
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same test that GenerateMapbasic uses to choose the Override Add form.
		/// </summary>
		internal bool _isZoomOverride
		{
			get { return _visibility != null && _visibility._isSetRange; }
		}
	}
}
