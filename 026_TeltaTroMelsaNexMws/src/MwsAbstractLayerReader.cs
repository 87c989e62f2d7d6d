/*
 * Base class for readers that parse one layer element of an XML map description and append
 * matching map command text. Subclasses call ReadAttributes while the reader still sits on the
 * element's start tag, then consume the tag and use ReadStyles to collect consecutive style
 * children into a list that their GenerateMapbasic later renders.
 */
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Mws
{
	internal abstract class MwsAbstractLayerReader
	{
		protected internal string _id { get; protected set; }

		internal string _name { get; private set; }

		internal string _alias { get; private set; }

		internal int _layerId { get; set; }

		protected internal MwsVisibilityReader _visibility { get; protected set; }

		protected MwsAbstractLayerReader()
		{
		}

		internal abstract bool GenerateMapbasic(StringBuilder style);

		/// <summary>
		/// GetAttribute reads the element under the reader, so this must run before
		/// ReadStartElement moves past the start tag. An absent attribute leaves its field null.
		/// </summary>
		protected virtual void ReadAttributes(XmlReader xmlReader)
		{
			_id = xmlReader.GetAttribute("id");
			_name = xmlReader.GetAttribute("name");
			_alias = xmlReader.GetAttribute("alias");
		}

		protected static internal void ReadStyles(List<MwsStyleReader> sList, XmlReader xmlReader)
		{
			// The loop stops at the first element that is not one of these style names. It ends
			// only because each MwsStyleReader constructor advances the reader past the element it
			// reads.
			while (xmlReader.IsStartElement() &&
					(
							"PointStyle".Equals(xmlReader.Name) ||
									"LineStyle".Equals(xmlReader.Name) ||
									"AreaStyle".Equals(xmlReader.Name) ||
									"FontStyle".Equals(xmlReader.Name) ||
									"CompositeStyle".Equals(xmlReader.Name) ||
									"RasterStyle".Equals(xmlReader.Name) ||
									"GridStyle".Equals(xmlReader.Name) ||
									"TeltatroTextObjectStyle".Equals(xmlReader.Name)
					)
				)
			{
				sList.Add(new MwsStyleReader(xmlReader));
			}
		}
	}
}
