/*
 * Opens a modal dialog for deleting raster files, following the same sequence as the copy command.
 * It preselects the file shown in the active window and gives the view model a callback that opens
 * the task manager if needed and queues the tracker. It then shows a RasterFileDetails view in the
 * cached Delete dialog from CommonDialogueWindowProvider. CanExecute enables the command only
 * while at least one known item is a raster.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;
using System;
using System.Linq;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class DeleteCommand<T> : AddInCommandBase<T> where T : IRibbonButtonControl
    {
        public DeleteCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CommonDialogueForms)
        {
        }
        public override void Execute(object parameter)
        {
            try
            {
                InValidateAddInWindowList();
                IMiWindow activeWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
                String currentfilename = activeWindow == null ? "" : activeWindow.WindowDocumentName;

                var deleteRasterViewModel = new DeleteRasterViewModel();
                // This is null when the active window's document name matches no listed file, or
                // when there is no active window.
                deleteRasterViewModel.ActiveRasterItem = deleteRasterViewModel.FileDetails.FirstOrDefault(x => x.RasterItem.RasterItemFullName == currentfilename);

                Func<RasterOperationTracker, Int32> func = (tracker) =>
                {


                    // The task manager is opened only when no window of that type is listed; null
                    // entries are skipped.
                    if (!MiUtility.Instance.WindowList.Any(x => x != null && x.WindowType == (WindowType)MiWindowType.TaskManager))
                    {
                        TeltaTroApplication.RunMapBasicCommand("Open Window TaskManager", true);
                    }
                    return TeltaTroApplication.BackgroundTasks.AddTask(tracker, true);
                };

                deleteRasterViewModel.AddTaskToTaskManager = func;

                AttachCommandForShowOutput(deleteRasterViewModel);

                // Extended selection lets the user pick several rows. The provider binds the
                // view's SelectedItem as the execute parameter.
                var deleteRasterImageView = new RasterFileDetails() { GridViewSelectionMode = DataGridSelectionMode.Extended };
                deleteRasterImageView.DataContext = deleteRasterViewModel;
                // The false argument collapses the output area for deletes.
                var window = CommonDialogueWindowProvider.CreateandShowCommonDialogueWindow(CommonDialogueWindowProvider.DialogueType.Delete,
                    deleteRasterImageView, deleteRasterViewModel, false, Resources.Strings.ResourceManager.GetString("DeleteRaster_Title"),
                    Resources.Strings.ResourceManager.GetString("DeleteRaster_Delete"));


                deleteRasterImageView.AssociatedWindow = window;
                window.AddRasterWindowProperties(TeltaTroApplication.MainHwnd);
                // Dropping the Delete entry on close makes the next request create a new dialog.
                window.WindowClosedHandler = () =>
                {
                    CommonDialogueWindowProvider.RemoveWindow(CommonDialogueWindowProvider.DialogueType.Delete);
                };
                window.ShowDialog();
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
                MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
        }

        public override bool CanExecute(object parameter)
        {
            // An empty item collection, or one without any Raster item, disables the command.
            return ViewModelBase.RasterItems.ToList().Exists(x => x.RasterImageType.Equals(RasterItemType.Raster));
        }
    }
}
