/*
 * Opens the docked clip panel, building a new ClipViewModel on each execution with the clip task's
 * title, description and image name and with its events wired through InitVmEventHandler. The
 * first execution creates a Clip control, registers it under CMD_CLIP, binds and docks it with an
 * empty document name. Later executions reuse the registered control and only swap in the new view
 * model. Exceptions are logged and shown to the user.
 */
using System;
using System.Collections.Generic;
using System.AddIn.Pipeline;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.OM;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class ClipCommand<T> : AddInCommandBase<T> where T : TeltaTro.Types.IRibbonGalleryItem
    {
        public ClipCommand(RasterAddIn addIn, TeltaTro.Types.ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CMD_CLIP)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl rasterUserControl = null;

                // Built fresh every time, so each opening of the panel starts from a new view
                // model.
                var clipVm = new ClipViewModel();

                InValidateAddInWindowList();

                // rasterUserControl stays null when no clip control is registered, which leads to
                // creation below.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.CMD_CLIP, out rasterUserControl);

                clipVm.TaskTile = Strings.Ribbon_Clip;
                clipVm.TaskDescription = Strings.Ribbon_Clip_TooltipDescripton;
                clipVm.TaskImageName = @"clip_16x16.png";
                // Wired before binding so the control never holds a view model without its
                // handlers.
                InitVmEventHandler(clipVm);

                if (rasterUserControl == null)
                {
                    var rasterUserControlNew = new TeltaTro.RasterEngine.UI.Controls.Processing.Clip();
                    ((BaseControl)rasterUserControlNew).ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLIP;

                    rasterUserControl = rasterUserControlNew;

                    var dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLIP, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_CLIP);

                    // Once registered, the control is found by later executions and not docked
                    // again.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.CMD_CLIP, rasterUserControl));

                    rasterUserControl.DataContext = clipVm;

                    var newControl = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(rasterUserControl))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLIP
                    };

                    // An empty document name is passed, so the clip window is not tied to the
                    // active file.
                    var teltaTroWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(newControl, Strings.WindowCaption_Clip,
                        dockingProperties), "", RasterAddInWindowType.CMD_CLIP, RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLIP);

                    AddIn.AddToAddinWindowList(teltaTroWindow);
                }
                else
                {
                    // The registered control is rebound to the view model built in this call.
                    rasterUserControl.DataContext = clipVm;
                }

                // Brings the clip tab forward whether it was just docked or reused.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLIP);
            }
            catch (Exception exc)
            {
                // Errors are logged and displayed instead of being thrown from the command.
                LogUtil.WriteLog(exc);
                TeltaTro.RasterEngine.OM.MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
        }
    }
}
