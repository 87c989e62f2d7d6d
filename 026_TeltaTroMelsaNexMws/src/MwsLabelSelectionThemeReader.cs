/*
 * Reads a LabelSelectionTheme element, keeping its visibility, skipping its LabelProperties and
 * collecting one MwsLabelSelectionConditionReader per LabelSelectionCondition. GenerateMapbasic
 * writes one line per condition followed by a blank line, or writes nothing when the visibility
 * says the theme is hidden.
 */
using System.Text;
using System.Xml;
using System.Collections.Generic;


namespace TeltaTro.MelsaNex.Mws
{
  class MwsLabelSelectionThemeReader : MwsAbstractLayerReader
  {
    internal MwsLabelSelectionThemeReader(XmlReader xmlReader)
    {
      ReadXml(xmlReader);
    }

    /// <summary>
    /// Read Attributes.
    /// </summary>
    /// <param name="xmlReader"></param>
    private void ReadXml(XmlReader xmlReader)
    {
      // Attributes are read while the reader is still on the start tag, before the empty-element
      // check.
      ReadAttributes(xmlReader);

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
      
      // <LabelProperties
      if ("LabelProperties".Equals(xmlReader.Name))
      {
        xmlReader.Skip();
      }
      
      // <LabelSelectionConditionList>
      if ("LabelSelectionConditionList".Equals(xmlReader.Name))
      {
        if (xmlReader.IsEmptyElement)  // <LabelSelectionConditionList />
        {
          xmlReader.Skip();
        }
        else
        {
          xmlReader.ReadStartElement(); // <LabelSelectionConditionList>

          // <LabelSelectionCondition>
          while (xmlReader.IsStartElement("LabelSelectionCondition", MwsTags.nsMXPString))
          {
            _mLabelSelectionConditionList.Add(new MwsLabelSelectionConditionReader(xmlReader));
          }
          xmlReader.ReadEndElement(); // </LabelSelectionConditionList>
        }
      }
      xmlReader.ReadEndElement(); // </LabelSelectionTheme>
    }

    /// <summary>
    /// Generate MapBasic Statements
    /// </summary>
    /// <param name="command">mapBasic statement</param>
    /// <returns></returns>
    internal override bool GenerateMapbasic(StringBuilder command)
    {
      // A hidden theme returns true with nothing appended. A theme without a Visibility element is
      // treated as visible.
      if (_visibility != null)
      {
        if (!_visibility._isVisible)
        {
          return true;
        }
      }
      foreach (MwsLabelSelectionConditionReader reader in _mLabelSelectionConditionList)
      {
        reader.GenerateMapbasic(command);
      }

      command.AppendLine("");
      return true;
    }

    private readonly List<MwsLabelSelectionConditionReader> _mLabelSelectionConditionList = new List<MwsLabelSelectionConditionReader>();
  }
}
