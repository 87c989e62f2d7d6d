/*
 * Opens the hillshade panel, preloaded with the raster images shown in the active window. Raster
 * images from the active window's tables are merged into the command's OpenedFileNames, and the
 * first one is suggested as input. A HillShadeVm is then built from that list. The panel is
 * created and docked on first use, with its dock width read from a resource string, or reused from
 * MiProAddInBase.RasterUserControlList. In both cases the new view model becomes the DataContext
 * and UserControlDataContext, and its RequestNewDocumentWindow event is hooked. Errors are logged
 * and shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;
using System.Windows.Controls;
using System.AddIn.Pipeline;
using TeltaTro.RasterEngine.UI.Controls;
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class HillShadeCommand<T> : AddInCommandBase<T> where T : ICommandControl
    {
        public HillShadeCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Hillshade)
        {
           
        }

        public override void Execute(object parameter)
        {
            try
            {
                InValidateAddInWindowList();

                UserControl userControl;
                var currentActiveWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
                // A missing active window yields an empty name, which the checks below treat as no
                // current document.
                var currentfilename = currentActiveWindow == null ? "" : currentActiveWindow.WindowDocumentName;

                // With no tracked files and no listed window showing this document, the active
                // window is ignored. For example, an empty OpenedFileNames and an active document
                // named in no WindowList entry send the method down the no-window path.
                if (OpenedFileNames.Count == 0 && (!MiUtility.Instance.WindowList.Any(x => x != null && x.WindowDocumentName == currentfilename)))
                {
                    currentActiveWindow = null;
                }

                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.Hillshade, out userControl);

                string selectedFileName = null;
                if (currentActiveWindow != null)
                {
                    // For tables a.tif (raster), b (not raster) and c.tif (raster),
                    // OpenedFileNames gains a.tif and c.tif if missing, and selectedFileName
                    // becomes a.tif.
                    var tables = MiUtility.Instance.TablesInWindow(currentActiveWindow);
                    foreach (var table in tables)
                    {
                        if (table.IsRasterImage)
                        {
                            // The Contains check keeps OpenedFileNames free of duplicates across
                            // repeated runs.
                            if (!OpenedFileNames.Contains(table.ImageFileName))
                            {
                                OpenedFileNames.Add(table.ImageFileName);
                            }
                            if (String.IsNullOrEmpty(selectedFileName))
                            {
                                selectedFileName = table.ImageFileName;
                            }
                        }
                    }
                }

                // The file-list constructor is used only with an active window that has a document
                // name; otherwise the parameterless one is used.
                HillShadeVm vm = (currentActiveWindow != null && !string.IsNullOrEmpty(currentActiveWindow.WindowDocumentName)) ? new HillShadeVm(OpenedFileNames.ToArray()) : new HillShadeVm();

                if (!string.IsNullOrEmpty(selectedFileName))
                {
                    // The first raster found is written into the input box text.
                    vm.RecentInputFileUpload.EditableText = selectedFileName;
                }

                // The view model gets a copy of the list as it stands after the scan.
                vm.OpenedFileNames = new ObservableCollection<string>(OpenedFileNames);

                // A document name missing from the tracked list is never passed to
                // SelectInputGridItem.
                if (currentActiveWindow != null && !String.IsNullOrEmpty(currentfilename) && OpenedFileNames.Contains(currentfilename))
                {
                    vm.SelectInputGridItem(currentfilename);
                }

                if (userControl == null)
                {
                    userControl = new HillShade
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_HILLSHADE
                    };

                    // int.Parse throws if the resource is missing or not an integer. That happens
                    // before registration, so the catch reports it and nothing is added to
                    // RasterUserControlList.
                    var hillshadeDockWidth = int.Parse(Strings.ResourceManager.GetString("Default_HillShadeDockPanel_Width"));
                    var dockProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_HILLSHADE, hillshadeDockWidth, "sunShadeTool_16x16.png");

                    MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Hillshade, userControl));

                    userControl.DataContext = vm;

                    UserControlDataContext = vm;
                    // Subscribed here when the panel is created. A reused panel's new view model
                    // is subscribed in the branch below.
                    UserControlDataContext.RequestNewDocumentWindow += UserControlDataContext_RequestNewDocumentWindow;
                    // Wraps the WPF control as a native handle contract so it can be hosted across
                    // the add-in boundary.
                    var rasterInfoView = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(userControl)) { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_HILLSHADE };
                    // The window carries the current document name, which is empty when there was
                    // no active window.
                    var rasterInfoWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(rasterInfoView, Strings.ResourceManager.GetString("WindowCaption_Hillshade"), dockProperties), currentfilename, RasterAddInWindowType.Hillshade, RasterAddInConstants.RASTERADDIN_WINDOWNAME_HILLSHADE);
                    AddIn.AddToAddinWindowList(rasterInfoWindow);
                }
                else
                {
                    // The reused panel gets the new view model, and the handler is attached to
                    // this new instance as well.
                    userControl.DataContext = vm;
                    UserControlDataContext = vm;
                    UserControlDataContext.RequestNewDocumentWindow += UserControlDataContext_RequestNewDocumentWindow;
                }
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_HILLSHADE);
            }
            catch (Exception ex)
            {
                // Logged, then shown; Execute returns normally.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
