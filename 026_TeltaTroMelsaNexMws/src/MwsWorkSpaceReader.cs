/*
 * Loads a workspace XML file into data-source and map readers and turns them into MapBasic
 * commands. ReadMwsFileName clears both lists, walks the WorkSpace root and builds one reader per
 * recognized child. On any failure it clears them again, so GenerateMapbasic after a failed read
 * yields no commands. Map readers receive this object, from which GetDsNameById resolves
 * data-source ids to table names. GenerateMapbasic puts all data-source commands before any map's
 * commands and shares one scratch StringBuilder among them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
    /// <summary>
    /// Reads a WorkSpace document: the DataSourceDefinitionSet (TAB file and SQL data sources), then
    /// each MapDefinition of the MapDefinitionSet. Other children are skipped.
    /// GenerateMapbasic gives the commands: one Open Table per data source, then those of each map.
    /// </summary>
    public class MwsWorkSpaceReader
    {
        private readonly string _mFileName;
        private readonly List<MwsDataSourceReader> _mDataSources = new List<MwsDataSourceReader>();
        private readonly List<MwsMapReader> _mMaps = new List<MwsMapReader>();

        public MwsWorkSpaceReader(string fileName, IMwsController mwsController)
        {
            _mFileName = fileName;
            MwsController = mwsController;
        }

        internal IMwsController MwsController { get; private set; }

        /// <summary>
        /// Set when ReadMwsFileName fails.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Reads the workspace file; false with ErrorMessage set when it cannot be opened, is not
        /// valid XML or cannot be parsed.
        /// </summary>
        public bool ReadMwsFileName()
        {
            // Clearing first lets the same reader be read again without keeping the previous
            // workspace.
            _mDataSources.Clear();
            _mMaps.Clear();
            ErrorMessage = null;
            try
            {
                // Dropping whitespace, comments and processing instructions leaves only elements
                // for the IsStartElement checks.
                var settings = new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true };
                using (XmlReader xmlReader = XmlReader.Create(_mFileName, settings))
                {
                    ReadXml(xmlReader);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // IO and permission errors are reported as unopenable, XML syntax errors as
                // invalid XML, and anything else, including errors thrown by the readers, as a
                // parsing error.
                ErrorMessage = string.Format(callalia.Properties.callalia.MWS_CANNOT_OPEN, _mFileName);
            }
            catch (XmlException e)
            {
                ErrorMessage = string.Format(callalia.Properties.callalia.MWS_INVALID_XML, _mFileName, e.Message);
            }
            catch (Exception e)
            {
                ErrorMessage = string.Format(callalia.Properties.callalia.MWS_ERROR_IN_PARSING, _mFileName, e.Message);
            }
            // Partial results of a failed read are discarded.
            _mDataSources.Clear();
            _mMaps.Clear();
            return false;
        }

        private void ReadXml(XmlReader xmlReader)
        {
            xmlReader.MoveToContent();
            // Throws XmlException, reported as invalid XML, if the root is not WorkSpace in the
            // MwsTags.nsMXPString namespace.
            xmlReader.ReadStartElement("WorkSpace", MwsTags.nsMXPString);
            while (xmlReader.IsStartElement())
            {
                // Empty sets are skipped, since ReadStartElement on an empty element would leave
                // no end tag for ReadEndElement.
                if ("DataSourceDefinitionSet".Equals(xmlReader.Name) && !xmlReader.IsEmptyElement)
                {
                    xmlReader.ReadStartElement();
                    while (xmlReader.IsStartElement())
                    {
                        if ("TABFileDataSourceDefinition".Equals(xmlReader.Name))
                        {
                            // The loop relies on each reader's constructor moving past its
                            // element; otherwise IsStartElement would see the same element again.
                            _mDataSources.Add(new MwsTabFileDataSourceReader(xmlReader));
                        }
                        else if ("TeltatroSQLDataSourceDefinition".Equals(xmlReader.Name))
                        {
                            _mDataSources.Add(new MwsTeltatroSqlDataSourceReader(xmlReader));
                        }
                        else
                        {
                            xmlReader.Skip();
                        }
                    }
                    xmlReader.ReadEndElement();
                }
                else if ("MapDefinitionSet".Equals(xmlReader.Name) && !xmlReader.IsEmptyElement)
                {
                    xmlReader.ReadStartElement();
                    while (xmlReader.IsStartElement())
                    {
                        if ("MapDefinition".Equals(xmlReader.Name))
                        {
                            _mMaps.Add(new MwsMapReader(xmlReader, this));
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
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// The MapBasic commands of the workspace read last.
        /// </summary>
        public IEnumerable<string> GenerateMapbasic()
        {
            var commands = new List<string>();
            var sb = new StringBuilder();
            foreach (MwsDataSourceReader dataSource in _mDataSources)
            {
                dataSource.GenerateMapbasic(sb);
                // Each data source gives exactly one command, and the builder is cleared after
                // each so no text carries over.
                commands.Add(sb.ToString());
                sb.Clear();
            }
            foreach (MwsMapReader map in _mMaps)
            {
                // Each map adds its commands straight to the list, after all the Open Table
                // commands.
                map.GenerateMapbasic(commands, sb);
            }
            return commands;
        }

        /// <summary>
        /// The table name a data source opens as: its DataSourceName, else its file's name; null for
        /// an unknown id.
        /// </summary>
        internal string GetDsNameById(string id)
        {
            foreach (MwsDataSourceReader dataSource in _mDataSources)
            {
                // Ids are compared as strings; with duplicate ids the first source wins.
                if (dataSource._dataSourceId == id)
                {
                    // With no DataSourceName, a file named roads.tab opens as roads.
                    return string.IsNullOrEmpty(dataSource._dataSourceName)
                        ? Path.GetFileNameWithoutExtension(dataSource._dataSourceFileName)
                        : dataSource._dataSourceName;
                }
            }
            return null;
        }
    }
}
