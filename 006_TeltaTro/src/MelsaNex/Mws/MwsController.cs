using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Mws
{
    using TeltaTro.MelsaNex.Controllers;

    /// <summary>
    /// Workspace reader controller that maps the logic of the MwsWorkSpaceReader and calls to the TeltaTro/Pro yours and MapBasic.
    /// </summary>
    public partial class MwsController : IMwsController
    {
        #region Constructors

        /// <summary>
        /// Workspace reader controller that maps the logic of the MwsWorkSpaceReader and calls to the TeltaTro/Pro yours and MapBasic.
        /// </summary>
        /// <param name="fileName"></param>
        public MwsController(string fileName)
        {
            // The file name is kept so readMwsFileName can change into its folder before the
            // reader runs.
            m_fileName = File.Exists(fileName) ? Path.GetFullPath(fileName) : fileName;
            m_mwsWorkSpaceReader = new MwsWorkSpaceReader(m_fileName, this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the workspace file and runs the MapBasic commands generated from it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool readMwsFileName()
        {
            string currentDir = null;
            try
            {
                // The current directory is saved before anything else so the finally block can
                // restore it even if the reader throws.
                currentDir = Directory.GetCurrentDirectory();
                if (File.Exists(m_fileName))
                {
                    string m_folder = System.IO.Path.GetDirectoryName(m_fileName);
                    // Relative paths inside the workspace are resolved against the workspace's own
                    // folder, so the process directory is switched there while its commands run.
                    Directory.SetCurrentDirectory(m_folder);
                }
                if (m_mwsWorkSpaceReader.ReadMwsFileName())
                {
                    //Generate the MapBasic script and run each of its commands
                    List<string> scriptMapBasic = new List<string>(m_mwsWorkSpaceReader.GenerateMapbasic());
                    for (int i = 0; i < scriptMapBasic.Count; i++)
                    {
                        string command = scriptMapBasic[i];
                        // Null entries in the generated script are skipped rather than sent to
                        // MapBasic.
                        if (command != null)
                        {
                            InteropUtility.RunMapBasicCommand(command, false, false);
                        }
                    }
                }
                else
                {
                    // A failed read is reported through the MapBasic error channel, not by the
                    // return value.
                    InteropUtility.SetMIMBError(4, 1368, m_mwsWorkSpaceReader.ErrorMessage, null);
                }
            }
            finally
            {
                if (currentDir != null)
                {
                    Directory.SetCurrentDirectory(currentDir);
                }
            }
            // Always returns true; failures surface only through SetMIMBError or exceptions.
            return true;
        }
        #endregion

        #region Private data members
        string m_fileName;
        MwsWorkSpaceReader m_mwsWorkSpaceReader;
        #endregion

    }

}
