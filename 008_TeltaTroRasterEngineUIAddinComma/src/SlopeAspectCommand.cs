/*
 * Opens the docked slope-and-aspect pane with a new SlopeAspectViewModel on each run. It reads the
 * active window's document name and passes it to the window it creates. The first run builds the
 * control, registers it in RasterUserControlList and docks it. Later runs reuse the registered
 * control, replace its DataContext and activate its tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class SlopeAspectCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public SlopeAspectCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.SlopeAspect)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl rasterSlopeAspectControl;
                SlopeAspectViewModel vm = new SlopeAspectViewModel();
                InValidateAddInWindowList();

                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.SlopeAspect, out rasterSlopeAspectControl);
                // The active window's document name becomes currentfilename; it is empty when the
                // active window is not an IMiWindow.
                IMiWindow miWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
                var currentfilename = miWindow == null ? "" : miWindow.WindowDocumentName;
                // miWindow is cleared only when no files are open and no listed window has the
                // current document name; currentfilename itself is left as it is.
                if((OpenedFileNames.Count == 0) && (!MiUtility.Instance.WindowList.Any(x => x != null && ((IMiWindow)x).WindowDocumentName == currentfilename)))
                {
                    miWindow = null;
                }
                // Task title, description and icon name for this tool, read from the ribbon
                // resources.
                vm.TaskTile = Resources.Strings.ResourceManager.GetString(@"Ribbon_SlopeAspect");
                vm.TaskDescription = Resources.Strings.ResourceManager.GetString(@"Ribbon_SlopeAspect_TooltipDescripton");
                vm.TaskImageName = @"SlopeAndAspect_16x16.png";

                // Wired before the view model is attached, on both the create and reuse paths.
                InitVmEventHandler(vm);

                // No control is registered yet: build it, register it so later runs reuse it, and
                // dock it.
                if (rasterSlopeAspectControl == null)
                {
                    Controls.SlopeAspect rasterSlopeAspectControlPane = new Controls.SlopeAspect { ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_SLOPEASPECT };
                    rasterSlopeAspectControl = rasterSlopeAspectControlPane;
                    var itemProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_SLOPEASPECT, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_SLOPEASPECT);
                    MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.SlopeAspect, rasterSlopeAspectControl));
                    rasterSlopeAspectControl.DataContext = vm;

                    NativeHandleContractInsulator nativeHandleContractInsulatorSA =
                        new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(rasterSlopeAspectControl))
                        { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_SLOPEASPECT };
                    // The current document name is stored on the new window; on the reuse path no
                    // window is created and the name is not used.
                    var window = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeHandleContractInsulatorSA, Resources.Strings.ResourceManager.GetString(@"WindowCaption_SlopeAspect"), itemProperties), currentfilename, RasterAddInWindowType.SlopeAspect, RasterAddInConstants.RASTERADDIN_WINDOWNAME_SLOPEASPECT);
                    AddIn.AddToAddinWindowList(window);
                }
                else
                {
                    rasterSlopeAspectControl.DataContext = vm;
                }
                // Runs on both paths, so an existing pane is also brought to the front.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_SLOPEASPECT);
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
                MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
        }
    }
}
