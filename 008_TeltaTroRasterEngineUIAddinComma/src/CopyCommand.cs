/*
 * Opens a modal dialog for copying a raster file, and supplies the static dialog-window cache that
 * the copy and delete commands share. CopyCommand.Execute builds a CopyRasterViewModel and
 * preselects the file shown in the active window. It hands the view model a callback that opens
 * the task manager when needed and queues a tracker as a background task. It then places a
 * RasterFileDetails view into the dialog returned by CommonDialogueWindowProvider and shows that
 * dialog modally. The provider keeps at most one RasterDialogueWindow per DialogueType and rebinds
 * it each time it is handed out. It drops the entry when the window's close handler calls
 * RemoveWindow, so the next request builds a new window.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class CopyCommand<T> : AddInCommandBase<T> where T : IRibbonButtonControl
    {
        public CopyCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CommonDialogueForms)
        {
        }
        public override void Execute(object parameter)
        {
            try
            {
                InValidateAddInWindowList();
                IMiWindow activeWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
                // When there is no active window, or the active window is not an IMiWindow, an
                // empty name is used as the match key below.
                String currentfilename = activeWindow == null ? "" : activeWindow.WindowDocumentName;

                var copyViewModel = new CopyRasterViewModel();
                // FirstOrDefault yields null when no listed file has this full name, leaving
                // nothing preselected.
                copyViewModel.ActiveRasterItem = copyViewModel.FileDetails.FirstOrDefault(x => x.RasterItem.RasterItemFullName == currentfilename);
                // The view model invokes this callback with an operation tracker, and the callback
                // returns whatever AddTask returns for that tracker.
                Func<RasterOperationTracker, Int32> func = (tracker) =>
                {


                    // The open command is issued only when no task-manager window is listed; null
                    // entries in the window list are skipped.
                    if (!MiUtility.Instance.WindowList.Any(x => x != null && x.WindowType == (WindowType)MiWindowType.TaskManager))
                    {
                        TeltaTroApplication.RunMapBasicCommand("Open Window TaskManager", true);
                    }
                    return TeltaTroApplication.BackgroundTasks.AddTask(tracker, true);
                };

                copyViewModel.AddTaskToTaskManager = func;

                AttachCommandForShowOutput(copyViewModel);

                var copyRasterImagesView = new RasterFileDetails();
                copyRasterImagesView.DataContext = copyViewModel;
                // This reuses the cached Copy window if one is still registered. The true argument
                // makes the output option visible, and the two strings become the header and the
                // execute-button caption.
                var window = CommonDialogueWindowProvider.CreateandShowCommonDialogueWindow(CommonDialogueWindowProvider.DialogueType.Copy,
                    copyRasterImagesView,
                    copyViewModel,
                    true,
                    Resources.Strings.ResourceManager.GetString("CopyRaster_SaveAs"),
                    Resources.Strings.ResourceManager.GetString("CopyRaster_Save"));

                // The view keeps a reference to the dialog that hosts it.
                copyRasterImagesView.AssociatedWindow = window;
                window.AddRasterWindowProperties(TeltaTroApplication.MainHwnd);

                // Removing the cache entry on close means the next Copy request gets a new
                // RasterDialogueWindow instead of the closed one.
                window.WindowClosedHandler = () =>
                {
                    CommonDialogueWindowProvider.RemoveWindow(CommonDialogueWindowProvider.DialogueType.Copy);
                };
                // ShowDialog blocks until the dialog closes.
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
            // ToList copies the shared collection before Exists checks it. The command is enabled
            // only when at least one item has type Raster, so an empty collection disables it.
            return ViewModelBase.RasterItems.ToList().Exists(x => x.RasterImageType.Equals(RasterItemType.Raster));
        }
    }

    public class CommonDialogueWindowProvider
    {
        public enum DialogueType
        {
            Copy,
            Delete,
            Rename
        }

        /// <summary>
        /// This dictionary is created lazily on first request and holds one window per dialogue
        /// type until RemoveWindow drops it. Because it is static, all commands share it.
        /// </summary>
        private static Dictionary<DialogueType, RasterDialogueWindow> _instanceCollection;

        /// <summary>
        /// Returns the cached window for the type, creating and storing a new RasterDialogueWindow
        /// when none is there. For example, a first Copy request creates a window, and a second
        /// Copy request before close returns that same instance.
        /// </summary>
        public static RasterDialogueWindow Instance(DialogueType windowType)
        {
            if (_instanceCollection == null || (_instanceCollection != null && !_instanceCollection.ContainsKey(windowType)))
            {
                if (_instanceCollection == null)
                {
                    _instanceCollection = new Dictionary<DialogueType, RasterDialogueWindow>();
                }
                if (!_instanceCollection.ContainsKey(windowType))
                {
                    _instanceCollection.Add(windowType, new RasterDialogueWindow());
                }
            }
            return _instanceCollection[windowType];
        }

        /// <summary>
        /// Reconfigures the cached window for this request: the execute command and captions come
        /// from the arguments, and the output area is visible only when isDisplayOutput is true.
        /// The window is returned without being shown; callers call ShowDialog themselves.
        /// </summary>
        public static RasterDialogueWindow CreateandShowCommonDialogueWindow(DialogueType windowType, System.Windows.Controls.UserControl contentControl,
            CommonDialogViewModel viewModel, bool isDisplayOutput, string headerCaption, string executeCaption, bool isCommandParameterItemSource = false)
        {
            var currentWin = Instance(windowType);

            currentWin.ExecuteCommand = viewModel.ExecuteCommand;
            currentWin.Header = headerCaption;
            currentWin.ExecuteControlCaption = executeCaption;
            currentWin.DisplayVisibility = isDisplayOutput ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // By default the execute parameter follows the content control's SelectedItem. With
            // isCommandParameterItemSource set to true, it follows Items instead, so the command
            // receives the whole list.
            if (!isCommandParameterItemSource)
            {
                var executeCommandParameterBinding = new Binding
                {
                    Source = contentControl,
                    Path = new System.Windows.PropertyPath("SelectedItem"),
                    Mode = System.Windows.Data.BindingMode.OneWay
                };
                // The binding is one-way, so selection changes in the content flow into the
                // window's execute parameter and never back.
                BindingOperations.SetBinding(currentWin, RasterDialogueWindow.ExecuteCommandParameterProperty, executeCommandParameterBinding);
            }
            else
            {
                var executeCommandParameterBinding = new Binding
                {
                    Source = contentControl,
                    Path = new System.Windows.PropertyPath("Items"),
                    Mode = System.Windows.Data.BindingMode.OneWay
                };
                BindingOperations.SetBinding(currentWin, RasterDialogueWindow.ExecuteCommandParameterProperty, executeCommandParameterBinding);
            }

            // OneWayToSource pushes the window's IsDisplayOutput value into the view model's
            // DoDisplay; the view model never drives the window's flag.
            var isDisplayOutputBinding = new Binding
            {
                Source = viewModel,
                Path = new System.Windows.PropertyPath("DoDisplay"),
                Mode = System.Windows.Data.BindingMode.OneWayToSource
            };
            BindingOperations.SetBinding(currentWin, RasterDialogueWindow.IsDisplayOutputProperty, isDisplayOutputBinding);


            // Replacing the content here swaps out whatever view a reused window showed for its
            // previous request.
            currentWin.WindowContent = contentControl;

            return currentWin;
        }

        public static void RemoveWindow(DialogueType windowType)
        {
            // An unset dictionary and a missing key are both ignored, so repeated calls do nothing
            // further.
            if (_instanceCollection != null)
            {
                _instanceCollection.Remove(windowType);
            }
        }
    }
}
