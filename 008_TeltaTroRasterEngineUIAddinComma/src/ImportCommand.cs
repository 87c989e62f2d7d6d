/*
 * Opens the ASCII import panel and offers raster images from the active window as input. Those
 * images are merged into OpenedFileNames, an ImportViewModel is built from that list, and the
 * current document is preselected when it is tracked. Task manager details come from resource
 * keys, and the output command is attached before the view model is bound. The ImportAscii control
 * is created and docked once, then reused from MiProAddInBase.RasterUserControlList with a new
 * view model on each run. Exceptions are logged and displayed.
 */
using System;
using System.Collections.Generic;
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

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class ImportCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public ImportCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Import)
        {

        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl userControl = null;
                ImportViewModel vm = null;
                
                InValidateAddInWindowList();

                var currentActiveWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
                // Empty when there is no active window, so the checks below treat that case as no
                // current document.
                var currentfilename = currentActiveWindow == null ? "" : currentActiveWindow.WindowDocumentName;

                // With nothing tracked and no listed window showing this document, the active
                // window is dropped and the parameterless view model is used.
                if (OpenedFileNames.Count == 0 && (!MiUtility.Instance.WindowList.Any(x => x != null && x.WindowDocumentName == currentfilename)))
                {
                    currentActiveWindow = null;
                }

                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.Import, out userControl);
                
                string selectedFileName = null;
                if (currentActiveWindow != null)
                {
                    var tables = MiUtility.Instance.TablesInWindow(currentActiveWindow);
                    // Each raster image table adds its file name to OpenedFileNames unless it is
                    // already there, so repeated runs add no duplicates.
                    foreach (var table in tables)
                    {
                        if (table.IsRasterImage)
                        {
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

                // The file-list constructor needs an active window with a non-empty document name.
                vm = (currentActiveWindow != null && !string.IsNullOrEmpty(currentActiveWindow.WindowDocumentName)) ? new ImportViewModel(OpenedFileNames.ToArray()) : new ImportViewModel();
                // A copy of the list as it stands after the scan.
                vm.OpenedFileNames = new ObservableCollection<string>(OpenedFileNames);

                // Only a document already in OpenedFileNames is preselected.
                if (currentActiveWindow != null && !String.IsNullOrEmpty(currentfilename) && OpenedFileNames.Contains(currentfilename))
                {
                    vm.SelectInputGridItem(currentfilename);
                }

                // Title and tooltip resource keys and the icon name are set before binding.
                InitializeTaskManager(vm, "Ribbon_Import", "Ribbon_Import_TooltipDescription", "importASCII_16x16.png");
                // Wired before either branch assigns the view model as DataContext.
                AttachCommandForShowOutput(vm);

                if (userControl == null)
                {
                    userControl = new ImportAscii
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_IMPORT
                    };

                    var dockProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_IMPORT, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_IMPORT);

                    // The Import key lets later runs take the reuse branch.
                    MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Import, userControl));

                    userControl.DataContext = vm;
                    UserControlDataContext = vm;
                    var rasterInfoView = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(userControl)) { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_IMPORT };
                    // The window carries the current document name, which is empty without an
                    // active window.
                    var rasterInfoWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(rasterInfoView, Strings.ResourceManager.GetString("WindowCaption_Import"), dockProperties), currentfilename, RasterAddInWindowType.Import, RasterAddInConstants.RASTERADDIN_WINDOWNAME_IMPORT);
                    AddIn.AddToAddinWindowList(rasterInfoWindow);                  
                }
                else
                {
                    // The existing docked panel is kept; only its view model is replaced.
                    userControl.DataContext = vm;
                    UserControlDataContext = vm;
                }
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_IMPORT);
            }
            catch (Exception ex)
            {
                // Logged, then shown; nothing is rethrown.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
