/*
 * Answers native-side requests about layout frames by looking up items through the held
 * ILayoutView by item number and page index. It copies text and file names into caller-supplied
 * char buffers, and it builds MapBasic "Add Custom Frame" statements for custom frames. The view
 * and controller are per instance and are cleared on Dispose. The custom frame folder, the list of
 * no-addin frame files and the native _iobuf pointer are static and shared by every instance.
 * GetCustomFrameMB produces output only while _customFrameFolder is non-empty. OnWorkspaceSaved
 * and UnregisterAll reset that folder to empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;

namespace TeltaTro.MelsaNex.Interop
{
    // This class is used to control all communications from C to C# pertaining to
    // custom frame functionality. 
    public partial class LayoutProvider : IDisposable
    {
        /// <summary>
        /// Also seeds the shared static state: the file list is recreated if UnregisterAll left it
        /// null, and a null folder becomes empty.
        /// </summary>
        public LayoutProvider(ILayoutController layoutController, ILayoutView layoutView)
        {
            _layoutView = layoutView;
            _layoutController = layoutController;

            if (_noAddinCustomFrameFiles == null)
            {
                _noAddinCustomFrameFiles = new List<string>();
            }

            // Empty string is NO custom frame folder; we don't know for sure yet if we do.
            if (_customFrameFolder == null)
            {
                _customFrameFolder = string.Empty;
            }
        }

        /// <summary>
        /// Both paths only drop the view and controller references; nothing native or on disk is
        /// released here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseReferences();
                return;
            }
            ReleaseReferencesOnFinalize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void ReleaseReferences()
        {
            _layoutView = null;
            _layoutController = null;
        }

        private void ReleaseReferencesOnFinalize()
        {
            _layoutView = null;
            _layoutController = null;
        }

        /// <summary>
        /// Copies a null-terminated native string into the frame's Text; if either argument is
        /// null, the frame is left untouched and false is returned.
        /// </summary>
        public virtual unsafe bool SetTextFrameString(ITextFrameControl textFrame, char* pString)
        {
            bool result = false;
            if (textFrame != null && pString != null)
            {
                textFrame.Text = new string(pString);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Copies the addin MBX file name of the custom frame at (itemNum, layoutPageIndex) into a
        /// caller buffer of lenBuf chars. It returns false for negative indices, a null buffer,
        /// lenBuf of zero or less, a missing view, an item that is not a custom frame, or an empty
        /// name; otherwise the result is whatever StringToChar reports.
        /// </summary>
        public virtual unsafe bool GetLayoutItemMbxAddinFileName(int itemNum, int layoutPageIndex, char* mbxAddinFileName, int lenBuf)
        {
            bool result = false;
            if (itemNum >= 0 && layoutPageIndex >= 0 && mbxAddinFileName != null && lenBuf > 0 && _layoutView != null)
            {
                ICustomFrameControl customFrameControl = GetCustomFrameControl(itemNum, layoutPageIndex);
                if (customFrameControl != null && customFrameControl.InternalAddInFrame != null && !string.IsNullOrEmpty(customFrameControl.InternalAddInFrame.AddinMBXFileName))
                {
                    result = InteropUtility.StringToChar(customFrameControl.InternalAddInFrame.AddinMBXFileName, mbxAddinFileName, (ulong)lenBuf);
                }
            }
            return result;
        }

        /// <summary>
        /// SeriliazedFileName lives on two concrete control types, so each is tried in turn, with
        /// CustomFrameControl checked first; any other ICustomFrameControl implementation, or an
        /// empty name, gives false.
        /// </summary>
        public virtual unsafe bool GetLayoutItemSeriliazedFileName(int itemNum, int layoutPageIndex, char* seriliazedFileName, int lenBuf)
        {
            if (itemNum >= 0 && layoutPageIndex >= 0 && seriliazedFileName != null && lenBuf > 0 && _layoutView != null)
            {
                ICustomFrameControl customFrameControl = GetCustomFrameControl(itemNum, layoutPageIndex);
                if (customFrameControl != null)
                {
                    if (customFrameControl is CustomFrameControl && !string.IsNullOrEmpty(((CustomFrameControl)customFrameControl).SeriliazedFileName))
                    {
                        return InteropUtility.StringToChar(((CustomFrameControl)customFrameControl).SeriliazedFileName, seriliazedFileName, (ulong)lenBuf);
                    }
                    if (customFrameControl is ActivatableCustomFrameControl && !string.IsNullOrEmpty(((ActivatableCustomFrameControl)customFrameControl).SeriliazedFileName))
                    {
                        return InteropUtility.StringToChar(((ActivatableCustomFrameControl)customFrameControl).SeriliazedFileName, seriliazedFileName, (ulong)lenBuf);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup and argument checks as the serialized-name getter, but it reads XpsFileName
        /// instead.
        /// </summary>
        public virtual unsafe bool GetLayoutItemXpsFileName(int itemNum, int layoutPageIndex, char* xpsFileName, int lenBuf)
        {
            if (itemNum >= 0 && layoutPageIndex >= 0 && xpsFileName != null && lenBuf > 0 && _layoutView != null)
            {
                ICustomFrameControl customFrameControl = GetCustomFrameControl(itemNum, layoutPageIndex);
                if (customFrameControl != null)
                {
                    if (customFrameControl is CustomFrameControl && !string.IsNullOrEmpty(((CustomFrameControl)customFrameControl).XpsFileName))
                    {
                        return InteropUtility.StringToChar(((CustomFrameControl)customFrameControl).XpsFileName, xpsFileName, (ulong)lenBuf);
                    }
                    if (customFrameControl is ActivatableCustomFrameControl && !string.IsNullOrEmpty(((ActivatableCustomFrameControl)customFrameControl).XpsFileName))
                    {
                        return InteropUtility.StringToChar(((ActivatableCustomFrameControl)customFrameControl).XpsFileName, xpsFileName, (ulong)lenBuf);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Called to determine if we have custom frames with the specific addinmbx name.
        /// </summary>
        /// <param name="addinMbxFullFileName">Specified addinmbx to look for</param>
        /// <returns>True if custom frames were created with the specified addinmbx name.</returns>
        public virtual bool DoWeHaveCustomFrames(string addinMbxFullFileName)
        {
            // Needs the concrete LayoutController to get the page count, so any other controller
            // answers false; the scan stops at the first matching frame.
            LayoutController layoutController = _layoutController as LayoutController;
            if (layoutController == null)
            {
                return false;
            }
            int numberOfPages = 0;
            layoutController.GetNumberOfPages(ref numberOfPages);
            for (int i = 0; i < numberOfPages; i++)
            {
                for (int j = 0; j < _layoutView.GetNumItemsOnPage(i); j++)
                {
                    ICustomFrameControl customFrameControl = GetCustomFrameControl(j, i);
                    if (customFrameControl != null && customFrameControl.InternalAddInFrame != null)
                    {
                        string addinMBXFileName = customFrameControl.InternalAddInFrame.AddinMBXFileName;
                        // Frames flagged IsNoAddin never match, and the comparison ignores case,
                        // so "C:\A.MBX" matches "c:\a.mbx".
                        if (!customFrameControl.IsNoAddin && string.Equals(addinMbxFullFileName, addinMBXFileName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs after a workspace save: when custom frames exist and no layout window clone is in
        /// progress, an empty custom frame folder is deleted and the shared folder path is cleared.
        /// </summary>
        public static unsafe void OnWorkspaceSaved()
        {
            DirectoryInfo directoryInfo = null;
            _pEnv = null;

            if (DoWeHaveCustomFrames() && Module1.bDoingLayoutWindowClone == 0)
            {
                // Any exception from checking or deleting the folder is swallowed, and the folder
                // path is still cleared below.
                try
                {
                        if (!string.IsNullOrEmpty(_customFrameFolder) && Directory.Exists(_customFrameFolder))
                        {
                            // If we have custom frames, are there any seriliazed files or xpf files?
                            directoryInfo = new DirectoryInfo(_customFrameFolder);
                            // GetFileSystemInfos counts both files and subfolders, so the folder
                            // is removed only when it holds neither; the non-recursive
                            // Directory.Delete needs it empty.
                            if (directoryInfo.GetFileSystemInfos().Length == 0)
                            {
                                // Nope, get rid of this bogus folder since we don't have any use for it.
                                Directory.Delete(_customFrameFolder);
                            }
                        }
                }
                catch (Exception)
                {
                }

                // Until they reload, our workspace has no custom frames.
                _customFrameFolder = string.Empty;
            }
        }

        /// <summary>
        /// Resets all shared static state. List&lt;string&gt; does not implement IDisposable, so
        /// the cast yields null and the list is simply dropped; the next constructor creates a new
        /// one.
        /// </summary>
        public static unsafe void UnregisterAll()
        {
            _pEnv = null;
            _customFrameFolder = string.Empty;

            if (_noAddinCustomFrameFiles != null)
            {
                IDisposable disposable = _noAddinCustomFrameFiles as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }

                _noAddinCustomFrameFiles = null;
            }
        }

        /// <summary>
        /// Returns an empty string unless both arguments are present, a custom frame folder is set
        /// and no layout window clone is running; otherwise it dispatches on IsNoAddin.
        /// </summary>
        public virtual string GetCustomFrameMB(ICustomFrameControl customFrame, LayoutFrameProperties itemFrameProperties)
        {
            if (customFrame != null && itemFrameProperties != null && !string.IsNullOrEmpty(_customFrameFolder) && Module1.bDoingLayoutWindowClone == 0)
            {
                // no addin?
                if (customFrame.IsNoAddin)
                {
                    return GetNoAddinCustomFrameMB(customFrame, itemFrameProperties);
                }
                return GetAddinCustomFrameMB(customFrame, itemFrameProperties);
            }
            return string.Empty;
        }

        /// <summary>
        /// True if any item on any page of the view is a custom frame; a null view gives false.
        /// </summary>
        public virtual bool DoesThisLayoutHaveCustomFrames()
        {
            bool result = false;
            ILayoutView layoutView = _layoutView;
            if(layoutView != null)
            {
                int numberOfPages = layoutView.NumberOfPages;
                for (int j = 0; j < numberOfPages; j++)
                {
                    for (int k = 0; k < _layoutView.GetNumItemsOnPage(j); k++)
                    {
                        if (GetCustomFrameControl(k, j) != null)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// On success both paths are recorded in the shared list, serialized first and then XPS, so
        /// entries are added in pairs.
        /// </summary>
        private bool AddNoAddinCustomFrame(string mbxFullName, string serializedFullName, string xpsFullFileName, LayoutFrameProperties itemFrameProperties)
        {
            ILayoutView layoutView = _layoutView;
            if (layoutView == null)
            {
                return false;
            }
            bool added = layoutView.AddNoAddinCustomFrame(mbxFullName, serializedFullName, xpsFullFileName, itemFrameProperties);
            if (added)
            {
                _noAddinCustomFrameFiles.Add(serializedFullName);
                _noAddinCustomFrameFiles.Add(xpsFullFileName);
            }
            return added;
        }
        
        /// <summary>
        /// Main point is to strip the extension off of the workspace file name
        /// Then combine it with the path and return to the caller.
        /// Example "c:\data\test\aw.mws" returns "c:\data\test\aw" followed by the custom frame folder suffix.
        /// </summary>
        /// <param name="workSpaceFileName">workspace file name</param>
        private static unsafe string GetWorkspaceCustomFolder(string workSpaceFileName)
        {
            // Traced on the summary's example: the directory is "c:\data\test" and the base name
            // is "aw", to which the suffix is appended. Null or empty input gives an empty string,
            // and so does a bare name like "aw.mws", whose directory part is empty.
            if (string.IsNullOrEmpty(workSpaceFileName))
            {
                return string.Empty;
            }
            string directoryName = Path.GetDirectoryName(workSpaceFileName);
            if (string.IsNullOrEmpty(directoryName))
            {
                return string.Empty;
            }
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(workSpaceFileName);
            string folderName;
            // The suffix is read from a native string resource and copied into a managed string.
            string folderSuffix = new string(Module1.strres(8350));
            folderName = fileNameWithoutExtension + folderSuffix;
            return Path.Combine(directoryName, folderName);
        }

        /// <summary>
        /// Builds the statement for a frame with no addin. The call with false yields the
        /// serialized name and its path, and the call with true yields the XPS name. If the XPS
        /// step fails, the already prepared serialized file is deleted so no half pair is left, and
        /// an empty string is returned.
        /// </summary>
        private string GetNoAddinCustomFrameMB(ICustomFrameControl customFrame, LayoutFrameProperties itemFrameProperties)
        {
            string serializedFilePath = null;
            INoAddInCustomFrame noAddInCustomFrame = customFrame.InternalAddInFrame as INoAddInCustomFrame;
            serializedFilePath = null;
            string serializedFileName = HandleCustomFrameAssociateFile(noAddInCustomFrame, false, ref serializedFilePath);
            if (string.IsNullOrEmpty(serializedFileName))
            {
                return string.Empty;
            }
            string xpsFilePath = null;
            string xpsFileName = HandleCustomFrameAssociateFile(noAddInCustomFrame, true, ref xpsFilePath);
            if (string.IsNullOrEmpty(xpsFileName))
            {
                try
                {
                    // The serialized file is deleted only if it exists; a failed delete is
                    // ignored, and the empty return still signals failure.
                    if (!string.IsNullOrEmpty(serializedFilePath) && File.Exists(serializedFilePath))
                    {
                        File.Delete(serializedFilePath);
                    }
                }
                catch (Exception)
                {
                }
                return string.Empty;
            }
            itemFrameProperties.OptionalNameClause(_layoutController);
            // Placeholders: {0}-{3} are position and size in inches at 4 decimals, {4} pen, {5}
            // brush, {6} Z priority plus one (so 0 is written as 1), {7} optional name clause, {8}
            // newline, {9} partial MBX path, {10} serialized file, {11} XPS file.
            string format = "Add Custom Frame Position ({0},{1}) Units \"in\" Width {2} Units \"in\" Height {3} Units \"in\" {4} {5}";
            format = format + " Priority {6}{7}{8}  From File \"{9}\" Using \"{10}\" View \"{11}\"\n";
            object[] args = new object[]
            {
                WpfHelper.DoubleToMbString(itemFrameProperties.X1, 4),
                WpfHelper.DoubleToMbString(itemFrameProperties.Y1, 4),
                WpfHelper.DoubleToMbString(itemFrameProperties.Width, 4),
                WpfHelper.DoubleToMbString(itemFrameProperties.Height, 4),
                itemFrameProperties.BorderPen.ToMapBasicPen(),
                itemFrameProperties.BackgroundBrush.ToMapBasicBrush(),
                _layoutController.GetFrameZPriority((IFrame)customFrame) + 1,
                itemFrameProperties.OptionalNameClause(_layoutController),
                Environment.NewLine,
                GetAddinMbxPartialPath(noAddInCustomFrame.AddinMBXFileName),
                serializedFileName,
                xpsFileName
            };
            return string.Format(format, args);
        }
        
        /// <summary>
        /// Addin frames pass the shared file list to SaveAddinCustomFrameFiles. The full paths are
        /// stored back on whichever of the two concrete control types the frame is, while the
        /// statement itself uses the relative names.
        /// </summary>
        private string GetAddinCustomFrameMB(ICustomFrameControl customFrame, LayoutFrameProperties itemFrameProperties)
        {
            string serializedFileName = null;
            string xpsFileName = null;
            string addinMBXFileName = customFrame.InternalAddInFrame.AddinMBXFileName;
            // Writes the frame's files into the custom frame folder and returns their names
            // relative to it through serializedFileName and xpsFileName.
            if (!SaveAddinCustomFrameFiles(customFrame, _customFrameFolder, itemFrameProperties, _noAddinCustomFrameFiles, ref serializedFileName, ref xpsFileName))
            {
                return string.Empty;
            }
            // For example, folder "c:\ws\frames" and name "f1.xps" combine to
            // "c:\ws\frames\f1.xps".
            string serializedFileFullPath = Path.Combine(_customFrameFolder, serializedFileName);
            string xpsFileFullPath = Path.Combine(_customFrameFolder, xpsFileName);
            CustomFrameControl customFrameControl = customFrame as CustomFrameControl;
            if (customFrameControl != null)
            {
                customFrameControl.SeriliazedFileName = serializedFileFullPath;
                customFrameControl.XpsFileName = xpsFileFullPath;
            }
            else
            {
                ActivatableCustomFrameControl activatableCustomFrameControl;
                activatableCustomFrameControl = customFrame as ActivatableCustomFrameControl;
                if (activatableCustomFrameControl != null)
                {
                    activatableCustomFrameControl.SeriliazedFileName = serializedFileFullPath;
                    activatableCustomFrameControl.XpsFileName = xpsFileFullPath;
                }
            }
            // Same statement layout as the no-addin case, so the two formats must be changed
            // together.
            string format = "Add Custom Frame Position ({0},{1}) Units \"in\" Width {2} Units \"in\" Height {3} Units \"in\" {4} {5}";
            format = format + " Priority {6}{7}{8}  From File \"{9}\" Using \"{10}\" View \"{11}\"\n";
            object[] args = new object[]
            {
                WpfHelper.DoubleToMbString(itemFrameProperties.X1, 4),
                WpfHelper.DoubleToMbString(itemFrameProperties.Y1, 4),
                WpfHelper.DoubleToMbString(itemFrameProperties.Width, 4),
                WpfHelper.DoubleToMbString(itemFrameProperties.Height, 4),
                itemFrameProperties.BorderPen.ToMapBasicPen(),
                itemFrameProperties.BackgroundBrush.ToMapBasicBrush(),
                _layoutController.GetFrameZPriority((IFrame)customFrame) + 1,
                itemFrameProperties.OptionalNameClause(_layoutController),
                Environment.NewLine,
                GetAddinMbxPartialPath(addinMBXFileName),
                serializedFileName,
                xpsFileName
            };
            return string.Format(format, args);
        }

        /// <summary>
        /// Each Get...Control accessor below follows this pattern: it fetches the item content at
        /// (itemNum, layoutPageIndex) from the view and casts it with "as", giving null when the
        /// view is gone or the item is some other type.
        /// </summary>
        public ICustomFrameControl GetCustomFrameControl(int itemNum, int layoutPageIndex)
        {
            ICustomFrameControl result;
            ILayoutView layoutView = _layoutView;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as ICustomFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public IFrame GetFrame(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            IFrame result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as IFrame);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public ImageFrameControl GetImageFrameControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            ImageFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as ImageFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public TextFrameControl GetTextFrameControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            TextFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as TextFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public ShapeFrameControl GetShapeFrameControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            ShapeFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as ShapeFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public SymbolFrameControl GetSymbolFrameControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            SymbolFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as SymbolFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Casts to the interface rather than to TextFrameControl, so it matches every
        /// implementation of ITextFrameControl.
        /// </summary>
        public ITextFrameControl GetTextFrameInterface(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            ITextFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as ITextFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Interface cast, so any IActivatableCustomFrameControl implementation matches, not one
        /// concrete class.
        /// </summary>
        public IActivatableCustomFrameControl GetActivatableCustomFrameControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            IActivatableCustomFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as IActivatableCustomFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public MapFrameControl GetMapFrameControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            MapFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as MapFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public DataGridControl GetDataGridControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            DataGridControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as DataGridControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public LegendControl GetLegendControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            LegendControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as LegendControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public EmptyFrameControl GetEmptyFrameControl(int itemNum, int layoutPageIndex)
        {
            ILayoutView layoutView = _layoutView;
            EmptyFrameControl result;
            if (null != layoutView)
            {
                result = (layoutView.GetItemContent(itemNum, layoutPageIndex) as EmptyFrameControl);
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Per-instance references, set by the constructor and nulled by Dispose; most lookups
        /// check _layoutView for null first.
        /// </summary>
        private ILayoutController _layoutController;
        private ILayoutView _layoutView;
        /// <summary>
        /// Empty means no custom frame folder is known, and GetCustomFrameMB writes nothing while
        /// it stays empty.
        /// </summary>
        private static string _customFrameFolder;
        /// <summary>
        /// Reset to null by OnWorkspaceSaved, UnregisterAll and the static constructor.
        /// </summary>
        private static unsafe _iobuf* _pEnv;
        /// <summary>
        /// Paths recorded for no-addin frames, added in serialized/XPS pairs; null after
        /// UnregisterAll until the next instance is constructed.
        /// </summary>
        private static List<string> _noAddinCustomFrameFiles;
        /// <summary>
        /// Starts the shared state with an empty folder, a null stream and no file list; the
        /// instance constructor creates the list.
        /// </summary>
        static unsafe LayoutProvider()
        {
            _customFrameFolder = string.Empty;
            _pEnv = null;
            _noAddinCustomFrameFiles = null;
        }
    }
}
