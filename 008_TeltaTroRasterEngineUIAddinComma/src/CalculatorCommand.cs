/*
 * Shows the docked raster calculator: a Calculator control is created and docked on first use, and
 * the registered one is reused afterwards. Each Execute builds a new CalculatorViewModel with a
 * copy of the opened file names and a callback that opens the Task Manager window when needed
 * before adding an operation tracker to the application's background tasks. The new view model
 * becomes both the control's DataContext and UserControlDataContext, and the
 * RequestNewDocumentWindow handler is moved onto it. On the reuse path the handler is first
 * removed from the previous view model. The command is always enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.AddIn.Pipeline;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;

using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.IO;


namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class CalculatorCommand<T> : AddInCommandBase<T>, ICommand
        where T : TeltaTro.Types.IRibbonGalleryItem
    {
        public CalculatorCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CMD_CALCULATOR)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl rasterUserControl = null;
                InValidateAddInWindowList();

                IMiWindow window = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
                // With no active window, or one that is not an IMiWindow, the file name is empty,
                // and that empty name is given to a newly docked window.
                string currentfilename = window == null ? "" : window.WindowDocumentName;

                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.CMD_CALCULATOR, out rasterUserControl);

                CalculatorViewModel viewModel = new CalculatorViewModel();
                // The ObservableCollection constructor copies the names, so later changes to
                // OpenedFileNames are not seen by this view model.
                viewModel.OpenedFileNames = new ObservableCollection<string>(this.OpenedFileNames);

                // Given to the view model as AddTaskToTaskManager; it returns whatever
                // BackgroundTasks.AddTask returns for the tracker.
                Func<RasterOperationTracker, int> addTaskToTaskManager = delegate(RasterOperationTracker tracker)
                {
                    bool isTaskManagerVisible = false;
                    // found is true if any listed window is a Task Manager, and taskWnd is the
                    // first such window or null.
                    bool found = MiUtility.Instance.WindowList.Any(x => x != null && x.WindowType == WindowType.MI_WINDOW_TASK_MANAGER);
                    MiWindow taskWnd = MiUtility.Instance.WindowList.FirstOrDefault(x => x != null && x.WindowType == WindowType.MI_WINDOW_TASK_MANAGER);
                    if (taskWnd != null)
                    {
                        // Visibility comes from the application's window info with the same
                        // WindowId; if none matches, the window counts as not visible.
                        TeltaTro.Types.IWindowInfo taskIWnd = MiApplication.MiApp.Windows.FirstOrDefault(x => x.WindowId == taskWnd.WindowId);
                        if (taskIWnd != null)
                            isTaskManagerVisible = taskIWnd.Visible;
                    }
                    // Example: a Task Manager that is listed but hidden gives found true and
                    // isTaskManagerVisible false, so it is opened; an absent one gives found false
                    // and is opened too. Only a listed, visible one skips the MapBasic command.
                    if (!found || !isTaskManagerVisible)
                       MiMapBasicUtility.ExecuteMapBasicCommand("Open Window TaskManager");

                    // The task is added only after the Task Manager has been opened where needed.
                    return this.TeltaTroApplication.BackgroundTasks.AddTask(tracker, true);
                };

                viewModel.AddTaskToTaskManager = addTaskToTaskManager;

                if (rasterUserControl == null)
                {
                    var rasterUserControlNew = new TeltaTro.RasterEngine.UI.Controls.Calculator();
                    ((BaseControl)rasterUserControlNew).ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CALCULATOR;
                    rasterUserControl = rasterUserControlNew;

                    ((Calculator)rasterUserControl).NativeOwner = this.TeltaTroApplication.MainHwnd;

                    // The width comes from a resource string; int.Parse throws if it is not an
                    // integer, and the catch below reports that.
                    var DefaultDockPanelWidth = int.Parse(Strings.Default_CalculatorDockPanel_Width);
                    var dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CALCULATOR, DefaultDockPanelWidth, "");
                    //Add Extra Properties
                    dockingProperties.Add(new KeyValuePair<string, string>("DesiredWidthInDockedMode", "500"));
                    dockingProperties.Add(new KeyValuePair<string, string>("DesiredWidthInFloatingMode", "500"));
                    dockingProperties.Add(new KeyValuePair<string, string>("DesiredHeightInFloatingMode", "600"));
                    // The icon is passed as a local file path built from the image URI, in
                    // addition to the empty icon argument above.
                    dockingProperties.Add(new KeyValuePair<string, string>("Icon", Helper.GetImagePathUri(RasterAddInConstants.RASTERADDIN_WINDOWICON_CALCULATOR).LocalPath));

                    // Once registered, later executions take the reuse branch instead of docking
                    // again.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.CMD_CALCULATOR, rasterUserControl));
                    rasterUserControl.DataContext = viewModel;
                    this.UserControlDataContext = viewModel;
                    // Subscribed here when the control is first created. On reuse the branch below
                    // moves the handler from the old view model to the new one.
                    this.UserControlDataContext.RequestNewDocumentWindow += new EventHandler(UserControlDataContext_RequestNewDocumentWindow);
                    var newControl = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(rasterUserControl))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CALCULATOR
                    };

                    // The window records currentfilename, which may be empty, as its document
                    // name.
                    var teltaTroWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(newControl, Strings.WindowCaption_Calculator,                          dockingProperties), currentfilename, RasterAddInWindowType.CMD_CALCULATOR, RasterAddInConstants.RASTERADDIN_WINDOWNAME_CALCULATOR);

                    AddIn.AddToAddinWindowList(teltaTroWindow);
                }
                else
                {
                    // Init is called only when the registered control really is a Calculator.
                    if (rasterUserControl is Calculator)
                    {
                        ((Calculator)rasterUserControl).Init();
                    }
                    
                    //the calculator is shown since the control is open
                    if (this.UserControlDataContext != null)
                        this.UserControlDataContext.RequestNewDocumentWindow -= UserControlDataContext_RequestNewDocumentWindow;
                    // The reused control is rebound so it shows the view model built in this call.
                    rasterUserControl.DataContext = viewModel;
                    this.UserControlDataContext = viewModel;
                    // Only the new view model now holds this handler, matching what the creation
                    // branch sets up.
                    this.UserControlDataContext.RequestNewDocumentWindow += new EventHandler(UserControlDataContext_RequestNewDocumentWindow);
                }
                // Brings the calculator tab forward in both branches.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CALCULATOR);
            }
            catch (Exception exc)
            {
                // Errors are logged and displayed, so the command never throws to its caller.
                LogUtil.WriteLog(exc);
                TeltaTro.RasterEngine.OM.MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
            
        }
    }
}
