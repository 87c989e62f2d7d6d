/*
 * Shows the Reproject panel; Execute simply delegates to Add. Add builds a ReprojectViewmodel with
 * a localized title, description and icon, and wires it through InitVmEventHandler. It binds the
 * view model to the Reproject control cached under RasterAddInWindowType.Reproject, which is
 * created, cached, wrapped and docked only the first time; afterwards only its DataContext
 * changes. Add ends by activating the panel's tab, and any exception is logged and displayed
 * instead of propagating.
 */
#pragma warning disable CS0108
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using System.Collections.Generic;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    /// <summary>
    /// ReProject command class. This class provides functionality for creating and updating Re project UI.
    /// </summary>
    /// <typeparam name="T">It should be a ribbon gallery item</typeparam>
     public class ReProjectCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public ReProjectCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) :
            base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Reproject)
        { }
        /// <summary>
        /// Public, so it can be called directly as well as through Execute. It takes no parameter
        /// and gives the same result either way.
        /// </summary>
        public void Add()
        {

            try
            {
                var uc = (UserControl)null;
                var viewModel = new ReprojectViewmodel();

                InValidateAddInWindowList();

                // A hit means the panel already exists and only needs a new view model.
                RasterUserControlList.TryGetValue(RasterAddInWindowType.Reproject, out uc);

                viewModel.TaskTile = Strings.ResourceManager.GetString("Ribbon_Reproject");
                viewModel.TaskDescription = Strings.ResourceManager.GetString("Ribbon_Reproject_TooltipDescripton");
                viewModel.TaskImageName = "reproject_16x16.png";


                InitVmEventHandler(viewModel);

                if (uc == null)
                {
                    var control = new Reproject
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_REPROJECT
                    };

                    uc = control;
                    var properties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_REPROJECT, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_REPROJECT);
                    // Cached here so a later call reuses this control rather than docking a second
                    // Reproject panel.
                    RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Reproject, uc));
                    uc.DataContext = viewModel;

                    var nativeControl = new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(uc))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_REPROJECT
                    };

                    // The docked window returned by DockUserControl is wrapped in an MiWindow
                    // tagged with the Reproject type and window name, then registered with the
                    // add-in.
                    var window = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeControl, Strings.ResourceManager.GetString("WindowCaption_Reproject"), properties), "", RasterAddInWindowType.Reproject, RasterAddInConstants.RASTERADDIN_WINDOWNAME_REPROJECT);
                    AddIn.AddToAddinWindowList(window);

                }
                else
                {
                    uc.DataContext = viewModel;

                }

                // Reached on both branches, so an existing panel is brought forward too.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_REPROJECT);

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }

        }


        public override void Execute(Object parameter)
        {
            // The command parameter is ignored.
            Add();
        }
    }
}
