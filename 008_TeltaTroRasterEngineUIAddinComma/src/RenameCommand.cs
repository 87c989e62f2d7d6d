/*
 * Shows a modal rename dialogue for raster files instead of a docked panel. Execute preselects the
 * file that matches the active window's document, and gives the view model a delegate that queues
 * work as a background task. It then shows RasterFileDetails inside a common dialogue window,
 * which removes itself from the provider when closed. CanExecute enables the command only when at
 * least one raster item is an image. Failures are logged and displayed.
 */
#pragma warning disable CS0108
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using System.Linq;
using System;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class RenameCommand<T> : AddInCommandBase<T> where T : IRibbonButtonControl
    {
        public RenameCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) :
            base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Invalid)
        { }

        public override void Execute(object parameter)
        {
            try
            {
                InValidateAddInWindowList();
                var currentWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;

                string currentfilename = currentWindow == null ? "" : currentWindow.WindowDocumentName;
                var viewModel = new RenameRasterViewModel();


                // FirstOrDefault leaves ActiveRasterItem null when no entry's full name equals the
                // active document name.
                viewModel.ActiveRasterItem = viewModel.FileDetails.FirstOrDefault(x => x.RasterItem.RasterItemFullName == currentfilename);

                // Called by the view model with a tracker. If WindowList holds no TaskManager
                // window (null entries are skipped), it first opens one through a MapBasic
                // command. It then hands the tracker to BackgroundTasks.AddTask and returns that
                // call's int result.
                Func<RasterOperationTracker, int> action = tracker =>
                {
                    if (!MiUtility.Instance.WindowList.Any(x => x != null && x.WindowType == WindowType.TaskManager))
                    {
                        TeltaTroApplication.RunMapBasicCommand("Open Window TaskManager", true);
                    }
                    return TeltaTroApplication.BackgroundTasks.AddTask(tracker, true);
                };
                viewModel.AddTaskToTaskManager = action;

                AttachCommandForShowOutput(viewModel);

                var control = new RasterFileDetails { IsDataGridReadOnly = false };
                control.DataContext = viewModel;

                var dialogueWindow = CommonDialogueWindowProvider.CreateandShowCommonDialogueWindow(CommonDialogueWindowProvider.DialogueType.Rename, control, viewModel, true,
                                                                                                    Strings.ResourceManager.GetString("RenameRaster_Title"), Strings.ResourceManager.GetString("RenameRaster_RenameAs"),
                                                                                                    true);
                // Set afterwards, because the dialogue window exists only once
                // CreateandShowCommonDialogueWindow returns.
                control.AssociatedWindow = dialogueWindow;

                dialogueWindow.AddRasterWindowProperties(TeltaTroApplication.MainHwnd);
                // Closing removes the Rename dialogue from CommonDialogueWindowProvider.
                dialogueWindow.WindowClosedHandler = new System.Action(() =>
                {
                    CommonDialogueWindowProvider.RemoveWindow(CommonDialogueWindowProvider.DialogueType.Rename);
                });
                // Modal: Execute blocks here until the dialogue closes.
                dialogueWindow.ShowDialog();

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }

        }

        public override bool CanExecute(object parameter)
        {
            // ToList snapshots RasterItems before the check. With no items, or none of type Image,
            // the command is disabled.
            return ViewModelBase.RasterItems.ToList().Exists(x => x.RasterImageType.Equals(RasterItemType.Image));
        }

    }
}
