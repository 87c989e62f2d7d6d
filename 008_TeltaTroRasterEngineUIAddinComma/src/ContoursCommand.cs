/*
 * Shows the Contours tool in a docked pane of the host when its ribbon gallery item runs. A new
 * ContoursViewModel gets its localized title, description and icon, and is passed to
 * InitVmEventHandler before the cached-control check. When no control is registered under
 * ContoursWindow, a Contours control is created and registered in
 * MiProAddInBase.RasterUserControlList. That new control is given the view model as its
 * DataContext, wrapped as a native-handle contract, docked and recorded with the add-in. When a
 * control already exists, its data context is not touched here. Either way, the tab is activated
 * at the end.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.Types;
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class ContoursCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        /// <summary>
        /// Constructor for ContoursCommand
        /// </summary>
        public ContoursCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.ContoursWindow)
        {

        }

        /// <summary>
        /// Execute will determine if a Contours window already exists; if not a UI object will be created.  
        /// It checks if the control ViewModel has been created and if not, creates it and attaches
        /// it to the data context of the control.
        /// </summary>

        public override void Execute(object parameter)
        {
            try
            {
                UserControl contoursControl;

                //Create full project VM to handle raster layer
                ContoursViewModel contoursProjVM = new ContoursViewModel();

                InValidateAddInWindowList();

                // A null result from TryGetValue means no pane exists yet, and it selects the
                // create branch below.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.ContoursWindow, out contoursControl);

                contoursProjVM.TaskTile = Resources.Strings.ResourceManager.GetString("Ribbon_Contour");
                contoursProjVM.TaskDescription = Resources.Strings.ResourceManager.GetString("Ribbon_Contour_TooltipDescripton");
                contoursProjVM.TaskImageName = "regionContours_16x16.png";

                InitVmEventHandler(contoursProjVM);

                if (contoursControl == null)
                {

                    // The name constant set here also names the insulator and selects the tab in
                    // SetActiveTab.
                    contoursControl = new Controls.Contours { ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONTOURS };

                    List<KeyValuePair<string, string>> dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONTOURS, 500,
                        RasterAddInConstants.RASTERADDIN_WINDOWICON_CONTOURS);

                    // The control is registered before docking, so later runs find and reuse it.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.ContoursWindow, contoursControl));
                    // The data context is assigned only on this creation path.
                    contoursControl.DataContext = contoursProjVM;
                    //Convert Contract Add-In Window
                    NativeHandleContractInsulator windowContractInsulator = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(contoursControl))
                    { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONTOURS };


                    // DockUserControl takes the insulated contract, a localized caption and the
                    // docking pairs built above. Its result becomes the MiWindow that the add-in
                    // tracks.
                    MiWindow contoursWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(windowContractInsulator,
                                                          Resources.Strings.ResourceManager.GetString("WindowCaption_Contours"), dockingProperties),
                                                          "", RasterAddInWindowType.ContoursWindow, RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONTOURS);

                    AddIn.AddToAddinWindowList(contoursWindow);

                }
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONTOURS);
            }
            catch (Exception ex)
            {

                // Failures are logged and then shown to the user; nothing is rethrown to the
                // caller.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
                return;
            }
        }
    }
}
