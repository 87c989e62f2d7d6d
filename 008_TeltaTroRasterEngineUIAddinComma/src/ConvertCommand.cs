/*
 * Shows the Convert tool in a docked pane of the host when its ribbon gallery item runs. Execute
 * reuses the control registered under ConvertWindow in the shared
 * MiProAddInBase.RasterUserControlList if there is one. Otherwise it creates a Convert control,
 * registers it, wraps it through FrameworkElementAdapters.ViewToContractAdapter in a
 * NativeHandleContractInsulator, docks it with a localized caption, and records the resulting
 * MiWindow with the add-in. After that, on both paths, a fresh ConvertViewModel becomes the
 * control's data context, goes to InitVmEventHandler and receives its task texts and icon before
 * the tab is activated.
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
    public class ConvertCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        /// <summary>
        /// Constructor for ConvertCommand
        /// </summary>
        public ConvertCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.ConvertWindow)
        {

        }

        /// <summary>
        /// Execute will determine if a Convert toolbox window already exists; if not a UI object will be created.  
        /// Then it checks if the control ViewModel has been created and if not, creates it and attaches
        /// it to the data context of the control. 
        /// </summary>
        public override void Execute(object parameter)
        {
            try
            {
                UserControl convertControl = null;
                //Create full project VM to handle raster layer
                ConvertViewModel convertProjVM = new ConvertViewModel();

                InValidateAddInWindowList();

                // convertControl stays null when the lookup finds nothing, which triggers creation
                // below.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.ConvertWindow, out convertControl);

                if (convertControl == null)
                {
                    // Controls.Processing.Convert is written out in full to keep it apart from
                    // System.Convert, which the using System directive also brings into scope.
                    convertControl = new Controls.Processing.Convert { ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONVERT };

                    List<KeyValuePair<string, string>> dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONVERT, 500,
                        RasterAddInConstants.RASTERADDIN_WINDOWICON_CONVERT);

                    // Once the control is registered, later runs skip this branch and reuse the
                    // same pane.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.ConvertWindow, convertControl));

                    //Convert Contract Add-In Window

                    NativeHandleContractInsulator windowContractInsulator = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(convertControl))
                    { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONVERT };


                    // The docked result is wrapped with an empty string, the window type and the
                    // name into the MiWindow that is added to the add-in's list.
                    MiWindow convertWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(windowContractInsulator,
                                                          Resources.Strings.ResourceManager.GetString("WindowCaption_Convert"), dockingProperties),
                                                          "", RasterAddInWindowType.ConvertWindow, RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONVERT);

                    AddIn.AddToAddinWindowList(convertWindow);

                }


                // This is assigned on both paths, so each run replaces the earlier view model of a
                // reused control.
                convertControl.DataContext = convertProjVM;
                InitVmEventHandler(convertProjVM);

                convertProjVM.TaskTile = Resources.Strings.ResourceManager.GetString("Convert_Title");
                convertProjVM.TaskDescription = Resources.Strings.ResourceManager.GetString("Convert_Options_Description");
                convertProjVM.TaskImageName = "convert_16x16.png";


                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CONVERT);
            }
            catch (Exception ex)
            {

                // The exception is logged and displayed, not rethrown.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
                return;
            }
        }
    }
}
