/*
 * Shows the Combine tool in a docked pane of the host when its ribbon gallery item runs. Execute
 * first looks for a control already registered under CombineWindow in the shared
 * MiProAddInBase.RasterUserControlList. Only if none is found does it build a Combine control,
 * register it, wrap it as a native-handle contract so it can cross the add-in boundary, dock it,
 * and record the resulting MiWindow with the add-in. Every run then binds a fresh
 * CombineViewModel, passes it to InitVmEventHandler, sets its task texts and icon, and activates
 * the tab.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using TeltaTro.Types;
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class CombineCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        /// <summary>
        /// Constructor for CombineCommand
        /// </summary>
        public CombineCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CombineWindow)
        {

        }

        /// <summary>
        /// Execute will determine if a Combine toolbox window already exists; if not a UI object will be created.  
        /// Then it checks if the control ViewModel has been created and if not, creates it and attaches
        /// it to the data context of the control.
        /// </summary>
        public override void Execute(object parameter)
        {
            try
            {
                UserControl combineControl = null;
                //Create full project VM to handle raster layer
                CombineViewModel combineProjVM = new CombineViewModel();

                InValidateAddInWindowList();

                // TryGetValue leaves combineControl null when nothing is registered under
                // CombineWindow, and that null is what selects the create path below.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.CombineWindow, out combineControl);

                if (combineControl == null)
                {
                    // ControlName reuses the window-name constant that also names the insulator,
                    // keys the docking properties and picks the tab in SetActiveTab, so all of
                    // these refer to one pane.
                    combineControl = new Controls.Processing.Combine { ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_COMBINE };

                    List<KeyValuePair<string, string>> dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_COMBINE, 500,
                        RasterAddInConstants.RASTERADDIN_WINDOWICON_COMBINE);

                    // Registering the control here is what lets later runs reuse this pane instead
                    // of docking another one.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.CombineWindow, combineControl));

                    //Convert Contract Add-In Window

                    NativeHandleContractInsulator windowContractInsulator = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(combineControl))
                    { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_COMBINE };


                    // DockUserControl receives the insulated contract, a localized caption and the
                    // docking pairs. Its result, an empty string, the window type and the name are
                    // wrapped into the MiWindow that the add-in tracks.
                    MiWindow combineWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(windowContractInsulator,
                                                          Resources.Strings.ResourceManager.GetString("WindowCaption_Combine"), dockingProperties),
                                                          "", RasterAddInWindowType.CombineWindow, RasterAddInConstants.RASTERADDIN_WINDOWNAME_COMBINE);

                    AddIn.AddToAddinWindowList(combineWindow);

                }


                // This runs on both paths, so each Execute swaps in a new view model and a reused
                // pane starts from fresh state.
                combineControl.DataContext = combineProjVM;
                InitVmEventHandler(combineProjVM);

                combineProjVM.TaskTile = Resources.Strings.ResourceManager.GetString("Ribbon_Combine");
                combineProjVM.TaskDescription = Resources.Strings.ResourceManager.GetString("Ribbon_Combine_TooltipDescripton");
                combineProjVM.TaskImageName = "combine_16x16.png";


                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_COMBINE);
            }
            catch (Exception ex)
            {

                // Errors are logged first and then shown to the user, so failures inside the try
                // are not thrown back to the ribbon.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
                return;
            }
        }
    }
}
