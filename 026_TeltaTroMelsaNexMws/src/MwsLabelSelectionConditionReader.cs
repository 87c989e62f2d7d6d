/*
 * Reads one LabelSelectionCondition element, keeping the StringValue of its StringFilter as an
 * object id and any LabelProperties that follow, and writes them as one MapBasic " Object <id>
 * ..." line. The constructor consumes the whole element, including its end tag.
 */
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Mws
{
  class MwsLabelSelectionConditionReader
  {
    internal MwsLabelSelectionConditionReader(XmlReader xmlReader)
    {
      ReadXml(xmlReader);
    }

    /// <summary>
    /// Read Attributes.
    /// </summary>
    /// <param name="xmlReader"></param>
    private void ReadXml(XmlReader xmlReader)
    {
      // For an empty element the reader is skipped past it and _mObjectId stays null, so the
      // output later reads " Object  " followed only by a newline.
      if (xmlReader.IsEmptyElement)   // <Element />
      {
        xmlReader.Skip();
        return;
      }
      xmlReader.ReadStartElement();

      // <StringFilter>
      if (xmlReader.IsStartElement("StringFilter", MwsTags.nsMXPString))
      {
        if (xmlReader.IsEmptyElement)   // <StringFilter />
        {
          xmlReader.Skip();
        }
        else
        {
          xmlReader.ReadStartElement(); // <StringFilter>

          // Every child of the filter is consumed. If several StringValue elements appear, the
          // last one wins.
          while (xmlReader.IsStartElement())
          {
            // <StringValueExpression>
            if ("StringValueExpression".Equals(xmlReader.Name))
            {
              xmlReader.Skip();   // <StringValueExpression />
            }
            else if ("Operator".Equals(xmlReader.Name))
            {
              xmlReader.Skip();   // <Operator />
            }
            else if ("StringValue".Equals(xmlReader.Name))
            {
              _mObjectId = xmlReader.ReadElementString();
            }
            else
            {
              xmlReader.Skip();
            }
          }
          xmlReader.ReadEndElement(); // </StringFilter>
        }
      }

      // <LabelProperties>
      if (xmlReader.IsStartElement("LabelProperties", MwsTags.nsMXPString))
      {
        // Only a single LabelProperties element placed directly after the filter is read.
        _mLabelPropertiesReaderList.Add(new MwsLabelPropertiesReader(xmlReader, true));
      }

      xmlReader.ReadEndElement(); // </LabelSelectionCondition>
    }

    /// <summary>
    /// Generate MapBasic Statements
    /// </summary>
    /// <param name="command">mapBasic statement</param>
    /// <returns></returns>
    internal bool GenerateMapbasic(StringBuilder command)
    {
      // For id "12" this writes " Object 12 ", then the output of each label-properties reader,
      // and then a newline.
      command.AppendFormat(" Object {0} ", _mObjectId);
      if (_mLabelPropertiesReaderList != null)
      {
        foreach (MwsLabelPropertiesReader labelPropertiesReader in _mLabelPropertiesReaderList)
        {
          labelPropertiesReader.GenerateMapBasic(command);
        }
      }
      command.AppendLine("");
      return true;
    }

    private string _mObjectId;

    private readonly List<MwsLabelPropertiesReader> _mLabelPropertiesReaderList = new List<MwsLabelPropertiesReader>();
  }
}
