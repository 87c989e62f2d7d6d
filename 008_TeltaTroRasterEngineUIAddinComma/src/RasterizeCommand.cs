/*
 * Opens the Rasterize panel. A fresh RasterizeViewModel gets localized text and an icon, and is
 * wired through InitVmEventHandler. It is bound to the Rasterize control cached under
 * RasterAddInWindowType.Rasterize, which is created and docked only when the cache holds none. The
 * panel's tab is then activated, and any exception is logged and shown.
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
    public class RasterizeCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public RasterizeCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) :
            base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Rasterize)
        { }

        public override void Execute(object parameter)
        {
            try
            {
                InValidateAddInWindowList();
                UserControl uc = null;

                // A null result sends control into the first-time creation branch.
                RasterUserControlList.TryGetValue(RasterAddInWindowType.Rasterize, out uc);

                var viewModel = new RasterizeViewModel();


                viewModel.TaskTile = Strings.ResourceManager.GetString("Ribbon_Rasterize");
                viewModel.TaskDescription = Strings.ResourceManager.GetString("Ribbon_Rasterize_TooltipDescripton");
                viewModel.TaskImageName = "rasterize_16x16.png";


                // Wiring happens before the view model is bound, on both the new path and the
                // reused path.
                InitVmEventHandler(viewModel);

                if (uc == null)
                {
                    var control = new Rasterize
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_RASTERIZE
                    };

                    uc = control;
                    var properties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_RASTERIZE, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_RASTERIZE);
                    // Added to the cache only when the lookup missed, so this command never adds a
                    // second entry for Rasterize.
                    RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Rasterize, uc));
                    uc.DataContext = viewModel;

                    // System.AddIn's ViewToContractAdapter turns the WPF control into a
                    // native-handle contract that the host's docking manager can hold. Its name
                    // matches the window-name constant.
                    var nativeControl = new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(uc))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_RASTERIZE
                    };

                    var window = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeControl, Strings.ResourceManager.GetString("WindowCaption_Rasterize"), properties), "", RasterAddInWindowType.Rasterize, RasterAddInConstants.RASTERADDIN_WINDOWNAME_RASTERIZE);
                    AddIn.AddToAddinWindowList(window);

                }
                else
                {
                    // A reused panel keeps its control and docking but gets a brand-new view
                    // model.
                    uc.DataContext = viewModel;
                }

                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_RASTERIZE);

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
