using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// The files of the custom frames of a workspace: each frame's saved state and its picture
    /// (XPS) go into the workspace's custom frame folder, which the frames' MapBasic names.
    /// </summary>
    public partial class LayoutProvider
    {
        /// <summary>
        /// A workspace is being saved into env: its custom frame folder is the one beside it.
        /// </summary>
        public static unsafe void OnWorkspaceSaving(_iobuf* env)
        {
            _pEnv = env;
            char* workspace = Module1.GetWorkspaceFileName();
            _customFrameFolder = GetWorkspaceCustomFolder(workspace == null ? null : new string(workspace));
        }

        /// <summary>
        /// The workspace has custom frames: it has a custom frame folder.
        /// </summary>
        private static bool DoWeHaveCustomFrames()
        {
            return !string.IsNullOrEmpty(_customFrameFolder);
        }

        /// <summary>
        /// Copies a placeholder frame's saved file (its picture when xps) into the custom frame
        /// folder; returns the copy's name in the folder and its full path in inpath, or an empty
        /// name when the frame has no such file.
        /// </summary>
        private string HandleCustomFrameAssociateFile(INoAddInCustomFrame noAddInCustomFrame, bool xps, ref string inpath)
        {
            string source = noAddInCustomFrame == null ? null : (xps ? noAddInCustomFrame.XpsDocumentPath : noAddInCustomFrame.SeriliazedFileName);
            if (string.IsNullOrEmpty(source) || !File.Exists(source))
            {
                return string.Empty;
            }
            Directory.CreateDirectory(_customFrameFolder);
            string destination = Path.Combine(_customFrameFolder, Path.GetFileName(source));
            if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(destination), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(source, destination, true);
            }
            inpath = destination;
            return Path.GetFileName(destination);
        }

        /// <summary>
        /// The add-in's path as the workspace names it (relative to the workspace's folder).
        /// </summary>
        private string GetAddinMbxPartialPath(string addinMbxFileName)
        {
            return _layoutController != null ? _layoutController.GetPartialPathRelativeToWor(addinMbxFileName) : addinMbxFileName;
        }

        /// <summary>
        /// Writes an add-in frame's state (XML) and its picture (XPS) into folder under new names,
        /// which come back in serializedName and xpsName (and are added to the files in use).
        /// </summary>
        private static bool SaveAddinCustomFrameFiles(ICustomFrameControl customFrame, string folder, LayoutFrameProperties itemFrameProperties,
            List<string> usedFiles, ref string serializedName, ref string xpsName)
        {
            IInternalAddInCustomFrame frame = customFrame.InternalAddInFrame;
            if (frame == null)
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(folder);
                int nextId = 1;
                serializedName = InteropUtility.FindNextName(folder, CustomFramePrefix, ".xml", ref nextId, usedFiles);
                xpsName = InteropUtility.FindNextName(folder, CustomFramePrefix, ".xps", ref nextId, usedFiles);
                new XElement("CustomFrame",
                    new XAttribute("Addin", frame.AddinMBXFileName ?? string.Empty),
                    new XAttribute("Name", frame.FrameName ?? string.Empty),
                    new XAttribute("X", itemFrameProperties.X1),
                    new XAttribute("Y", itemFrameProperties.Y1),
                    new XAttribute("Width", itemFrameProperties.Width),
                    new XAttribute("Height", itemFrameProperties.Height),
                    new XAttribute("Pen", frame.PenBorderClause ?? string.Empty),
                    new XAttribute("Brush", frame.BrushClause ?? string.Empty)).Save(Path.Combine(folder, serializedName));
                using (MemoryStream content = frame.PrintContent(1.0))
                {
                    if (content == null)
                    {
                        return false;
                    }
                    File.WriteAllBytes(Path.Combine(folder, xpsName), content.ToArray());
                }
                usedFiles.Add(Path.Combine(folder, serializedName));
                usedFiles.Add(Path.Combine(folder, xpsName));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private const string CustomFramePrefix = "CustomFrame";
    }
}
