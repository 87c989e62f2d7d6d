/*
 * Shows the export tool in a docked pane of the host when its ribbon gallery item runs. Each run
 * creates an ExportViewModel, fills its localized title, description and icon, and passes it to
 * InitVmEventHandler before checking for an existing control. If none is registered under
 * ExportWindow, an ExportToAscii control is created, registered in
 * MiProAddInBase.RasterUserControlList, bound to the view model, wrapped as a native-handle
 * contract, docked and recorded with the add-in. Otherwise the existing control just receives the
 * new view model. Both paths end by activating the tab.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Controls.Utilities;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Utilities;
using TeltaTro.Types;
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class ExportCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        /// <summary>
        /// Constructor for ExportCommand<T>
        /// </summary>
        public ExportCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.ExportWindow)
        {
        }

        /// <summary>
        /// Execute will determine if an Export window already exists; if not a UI object will be created.  
        /// It checks if the control ViewModel has been created and if not, creates it and attaches
        /// it to the data context of the control.
        /// </summary>

        public override void Execute(object parameter)
        {
            try
            {
                UserControl exportControl;

                //Create full project VM to handle raster layer
                ExportViewModel exportToAsciiVM = new ExportViewModel();

                InValidateAddInWindowList();

                MiWindow activeWindow = MiUtility.Instance.CurrentActiveWindow as MiWindow;


                // A null result means no export pane exists yet, and it selects the create branch
                // below.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.ExportWindow, out exportControl);

                exportToAsciiVM.TaskTile = Resources.Strings.ResourceManager.GetString("Ribbon_Export");
                exportToAsciiVM.TaskDescription = Resources.Strings.ResourceManager.GetString("Ribbon_Export_TooltipDescription");
                exportToAsciiVM.TaskImageName = "exportToASCII_16x16.png";

                InitVmEventHandler(exportToAsciiVM);

                if (exportControl == null)
                {
                    // ControlName uses the same window-name constant as the docking properties,
                    // the insulator Name and SetActiveTab.
                    exportControl = new ExportToAscii { ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_EXPORT };

                    List<KeyValuePair<string, string>> dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_EXPORT, 500,
                        RasterAddInConstants.RASTERADDIN_WINDOWICON_EXPORT);

                    // Registering the control lets later runs reuse it through the lookup above.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.ExportWindow, exportControl));

                    exportControl.DataContext = exportToAsciiVM;
                    //Convert Contract Add-In Window
                    NativeHandleContractInsulator windowContractInsulator = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(exportControl))
                    { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_EXPORT };


                    // The docked result is wrapped with the window type and the name into the
                    // MiWindow tracked by the add-in.
                    MiWindow exportWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(windowContractInsulator,
                                                         Resources.Strings.ResourceManager.GetString("WindowCaption_Export"), dockingProperties),
                                                         "", RasterAddInWindowType.ExportWindow, RasterAddInConstants.RASTERADDIN_WINDOWNAME_EXPORT);

                    AddIn.AddToAddinWindowList(exportWindow);

                }
                else
                {
                    // A reused pane drops its previous view model here, so each run starts from a
                    // fresh one.
                    exportControl.DataContext = exportToAsciiVM;
                }

                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_EXPORT);
            }
            catch (Exception ex)
            {

                // Errors are logged and then shown to the user, not rethrown.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
                return;
            }
        }


    }
}
