/*
 * Opens the Point Inspection panel. A new PointInspectViewModel gets its localized task title,
 * description and icon, and is wired by InitVmEventHandler. The PointInspect control cached under
 * RasterAddInWindowType.PointInspection is then reused, or on first use it is created, cached,
 * wrapped for the host and docked. Either way the control's DataContext ends up as the new view
 * model, and the panel's tab is made active. Exceptions are logged and displayed, not rethrown.
 */
#pragma warning disable CS0108
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using System.Collections.Generic;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.UI.Controls.Analysis;
using System;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class PointInspectCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public PointInspectCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) :
            base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.PointInspection)
        { }

        public override void Execute(object parameter)
        {
            try
            {

                var viewModel = new PointInspectViewModel();
                var uc = (UserControl)null;


                InValidateAddInWindowList();


                // The lookup result decides the branch below: null means no panel exists yet for
                // this window type.
                RasterUserControlList.TryGetValue(RasterAddInWindowType.PointInspection, out uc);


                viewModel.TaskTile = Strings.ResourceManager.GetString("Ribbon_PointInspection");
                viewModel.TaskDescription = Strings.ResourceManager.GetString("Ribbon_PointInspection_TooltipDescripton");
                viewModel.TaskImageName = "pointInspection_16x16.png";


                InitVmEventHandler(viewModel);


                if (uc == null)
                {
                    var control = new PointInspect
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_POINTINSPECTION
                    };

                    uc = control;
                    // No floating-mode sizes are added here, so the docking properties come only
                    // from AddDockingProperties.
                    var properties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_POINTINSPECTION,
                                                          500,
                                                          RasterAddInConstants.RASTERADDIN_WINDOWICON_POINTINSPECTION);
                    // Cached before docking, so later runs reach the else branch and reuse this
                    // control.
                    RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.PointInspection, uc));
                    uc.DataContext = viewModel;

                    var nativeControl = new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(uc))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_POINTINSPECTION
                    };
                   
                    // DockUserControl receives the wrapped control and its localized caption. The
                    // docked window it returns is wrapped in an MiWindow and registered with the
                    // add-in.
                    var window = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeControl, Strings.ResourceManager.GetString("WindowCaption_PointInspection"), properties), "", RasterAddInWindowType.PointInspection, RasterAddInConstants.RASTERADDIN_WINDOWNAME_POINTINSPECTION);
                    AddIn.AddToAddinWindowList(window);

                    uc.DataContext = viewModel;

                }
                else
                {
                    // For an existing panel only the view model is replaced, which discards the
                    // state from the previous run.
                    uc.DataContext = viewModel;

                }


                // Runs on both branches, so the panel is brought forward whether it is new or
                // reused.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_POINTINSPECTION);

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }

        }

    }
}
