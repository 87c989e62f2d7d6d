/*
 * Opens the docked resample pane with a new ReSampleViewModel on each run. The first run creates
 * the control, records it in RasterUserControlList and docks it. Later runs find that entry and
 * only replace the DataContext, then activate the tab.
 */
using System;
using System.Windows.Controls;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class ReSampleCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public ReSampleCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.ReSample) { }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl rasterSlopeAspectControl = null;
                // Each run starts from a new view model, so earlier pane state is not carried
                // over.
                ReSampleViewModel vm = new ReSampleViewModel();
                InValidateAddInWindowList();
                { MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.ReSample, out rasterSlopeAspectControl); }
                // Title, description and icon name taken from the ribbon resources, presumably for
                // the task entry shown for this tool.
                vm.TaskTile = Resources.Strings.ResourceManager.GetString(@"Ribbon_Resample");
                vm.TaskDescription = Resources.Strings.ResourceManager.GetString(@"Ribbon_Resample_TooltipDescripton");
                vm.TaskImageName = @"resample_16x16.png";

                // Wired before the view model is attached to the control, on both the create and
                // reuse paths.
                InitVmEventHandler(vm);

                // No control is registered yet, so build and dock one. Registering it lets later
                // runs take the else branch.
                if (rasterSlopeAspectControl == null)
                {
                    Controls.Processing.ReSample rasterSlopeAspectControlPane = new Controls.Processing.ReSample { ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_RESAMPLE };
                    rasterSlopeAspectControl = rasterSlopeAspectControlPane;
                    var itemProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_RESAMPLE, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_RESAMPLE);
                    MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.ReSample, rasterSlopeAspectControl));
                    rasterSlopeAspectControl.DataContext = vm;
                    NativeHandleContractInsulator nativeHandleContractInsulatorSA =
                        new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(rasterSlopeAspectControl))
                        { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_RESAMPLE };
                    // The window is created with an empty document name, so it is not tied to the
                    // active map document.
                    var window = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeHandleContractInsulatorSA, Resources.Strings.ResourceManager.GetString(@"WindowCaption_Resample"), itemProperties), "", RasterAddInWindowType.ReSample, RasterAddInConstants.RASTERADDIN_WINDOWNAME_RESAMPLE);
                    AddIn.AddToAddinWindowList(window);
                }
                else
                {
                    rasterSlopeAspectControl.DataContext = vm;
                }
                // Runs on both paths, so a reused pane is brought to the front as well.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_RESAMPLE);
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
                MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
        }

    }
}
