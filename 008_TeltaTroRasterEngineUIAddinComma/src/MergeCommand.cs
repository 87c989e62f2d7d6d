/*
 * Opens the Merge panel from the ribbon. Each run builds a fresh MergeViewModel with a localized
 * title, description and icon, and wires it through InitVmEventHandler. It then either creates and
 * docks a MergeRasters control or rebinds the cached one, and activates its tab. The control is
 * kept in RasterUserControlList under RasterAddInWindowType.Merge, so later runs only swap its
 * DataContext. Failures are logged and shown to the user, not thrown back to the ribbon.
 */
#pragma warning disable CS0108
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using System.Collections.Generic;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using System;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class MergeCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public MergeCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) :
            base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Merge)
        { }

        public override void Execute(Object parameter)
        {
            try
            {

                var uc = (UserControl)null;
                var viewModel = new MergeViewModel();

                InValidateAddInWindowList();

                // A miss leaves uc null and selects the create-and-dock branch below; a hit reuses
                // the existing control.
                RasterUserControlList.TryGetValue(RasterAddInWindowType.Merge, out uc);


                viewModel.TaskTile = Strings.ResourceManager.GetString("Ribbon_Merge");
                viewModel.TaskDescription = Strings.ResourceManager.GetString("Ribbon_Merge_TooltipDescripton");
                viewModel.TaskImageName = "merge_16x16.png";



                // Gives the view model's file-name list the host's main window handle.
                viewModel.GridFileNames.NativeOwner = TeltaTroApplication.MainHwnd;

                InitVmEventHandler(viewModel);

                if (uc == null)
                {
                    var control = new MergeRasters
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_MERGE
                    };

                    uc = control;
                    var properties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_MERGE, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_MERGE);
                    // Merge adds floating-mode sizes, 520 wide and 600 high, to the properties
                    // passed to DockUserControl.
                    properties.Add(new KeyValuePair<string, string>("DesiredWidthInFloatingMode", "520"));
                    properties.Add(new KeyValuePair<string, string>("DesiredHeightInFloatingMode", "600"));
                    // Cached before docking, so the next run takes the else branch and rebinds
                    // instead of docking a second panel.
                    RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Merge, uc));
                    uc.DataContext = viewModel;

                    // System.AddIn's ViewToContractAdapter converts the WPF control into a
                    // native-handle contract, so the host's docking manager can embed it.
                    var nativeControl = new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(uc))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_MERGE
                    };

                    var window = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeControl, Strings.ResourceManager.GetString("WindowCaption_Merge"), properties), "", RasterAddInWindowType.Merge, RasterAddInConstants.RASTERADDIN_WINDOWNAME_MERGE);
                    AddIn.AddToAddinWindowList(window);
                }
                else
                {
                    // Binding a new view model means each run starts from fresh state on the same
                    // panel.
                    uc.DataContext = viewModel;
                }

                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_MERGE);

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
