/*
 * Shows the values of raster cells at the clicked map point in a docked panel, keeping one
 * CellValueViewModel in a field across executions. On first docking it resets the view model,
 * reads cursor-tracking settings, selects the active file if it is open, docks a CellValueControl,
 * records the window id and subscribes to the application's WindowClosed event. On reuse it
 * rebinds the registered control and takes the id of the first cell-value add-in window in the
 * list. Either way it then reads the clicked coordinates through MapBasic, stores them and asks
 * the view model for cell values. The command is enabled only while some raster item is an image.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.AddIn.Pipeline;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.OM;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.Models;
using System.Linq;


namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class CellValueCommand<T> : AddInCommandBase<T>
        where T : TeltaTro.Types.IRibbonToolButtonControl
    {
        private CellValueViewModel viewModel;
        /// <summary>
        /// Stays -1 until a window is docked or found, and is compared with the ids of closing
        /// windows.
        /// </summary>
        private int _windowId = -1;

        public CellValueCommand(RasterAddIn addIn, TeltaTro.Types.ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CMD_CELLVALUE)
        {
        }

        public override void Execute(object parameter)
        {
            UserControl rasterUserControl = null;

            //update any open windows
            InValidateAddInWindowList();

            IMiWindow window = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
            string currentfilename = window == null ? "" : window.WindowDocumentName;

            // Example: with no opened files and no listed window whose document name equals
            // currentfilename, window is set to null and the view model gets the default
            // constructor. With any opened file, window is kept.
            if (this.OpenedFileNames.Count == 0 && !MiUtility.Instance.WindowList.Any(x => x != null && x.WindowDocumentName == currentfilename))
            { 
                //not a valid raster window, clear it
                window = null;
            }


            //See if a control already exists. If so pop up the window
            MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.CMD_CELLVALUE, out rasterUserControl);
            // The view model is built once per command instance, so the file chosen here applies
            // only to the first execution.
            if (this.viewModel == null)
            {

                // The file-specific constructor is used only when the window exists and has a
                // non-empty document name.
                this.viewModel = window != null && !string.IsNullOrEmpty(window.WindowDocumentName) ? new
                    CellValueViewModel(window.WindowDocumentName, this.OpenedFileNames.ToArray()) : new CellValueViewModel();
            }
            // The opened-file list is copied again on every execution, including when the view
            // model is reused.
            this.viewModel.OpenedFileNames = new ObservableCollection<string>(this.OpenedFileNames);
            if (rasterUserControl == null)
            {

                // The reset and the tracking read happen only when a new control is about to be
                // docked.
                this.viewModel.ResetDataOnWindowClose();
                this.viewModel.ReadCursorTrackingInformation();

                if (window != null && !string.IsNullOrEmpty(currentfilename))
                {
                    // The grid selection is skipped when the active file is not one of the opened
                    // files.
                    if (this.OpenedFileNames.Contains(currentfilename))
                    {
                        this.viewModel.SelectInputGridItem(currentfilename);
                    }
                }

                var rasterUserControlNew = new TeltaTro.RasterEngine.UI.Controls.CellValueControl();
                ((BaseControl)rasterUserControlNew).ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CELLVALUE;
                rasterUserControl = rasterUserControlNew;

                var dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CELLVALUE, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_CELLVALUE);
                //Add Extra Properties
                dockingProperties.Add(new KeyValuePair<string, string>("DesiredWidthInFloatingMode", "540"));
                dockingProperties.Add(new KeyValuePair<string, string>("DesiredHeightInFloatingMode", "600"));
                
                // Registering the control makes later executions take the rebind branch.
                MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.CMD_CELLVALUE, rasterUserControl));

                rasterUserControl.DataContext = this.viewModel;
                this.UserControlDataContext = this.viewModel;

                var newControl = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(rasterUserControl))
                {
                    Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CELLVALUE
                };

                var teltaTroWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(newControl, Strings.WindowCaption_CellValue,
                    dockingProperties), currentfilename, RasterAddInWindowType.CMD_CELLVALUE, RasterAddInConstants.RASTERADDIN_WINDOWNAME_CELLVALUE);


                AddIn.AddToAddinWindowList(teltaTroWindow);
                // The id lets OnMiAppWindowClosed tell this window apart from other closing
                // windows.
                _windowId = teltaTroWindow.WindowId;
                // Subscribed each time a control is docked; the handler removes itself when its
                // window closes.
                MiApplication.MiAppEvents.WindowClosed += new EventHandler<TeltaTro.Types.IWindowInfo>(OnMiAppWindowClosed);
            }
            else
            {
                //the control is already open - so populate it with the data context
                rasterUserControl.DataContext = this.viewModel;
                this.UserControlDataContext = this.viewModel;
                // Takes the first add-in window of the CMD_CELLVALUE type and stops there.
                foreach (IMiWindow miAddInWindow in MiProAddInBase.AddInWindowInfoList)
                {
                    if (miAddInWindow.AddInWindowType == RasterAddInWindowType.CMD_CELLVALUE)
                    {
                        _windowId = miAddInWindow.WindowId;
                        break;
                    }
                }
            }


            var util = new MiMapBasicUtility();

            // values[0] is read as x and values[1] as y.
            string[] values = util.GetClickedCoordinates();

            string xValue = values[0];
            string yValue = values[1];

            // Double.Parse uses the current culture and throws on text that is not a number; with
            // no try block here, that exception leaves Execute.
            this.viewModel.MapCoordinateX = Double.Parse(xValue);
            this.viewModel.MapCoordinateY = Double.Parse(yValue);

            this.viewModel.GetCellValues(false);


            SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CELLVALUE);

        }

        public override bool CanExecute(object parameter)
        {
            // RasterItems is copied to a list to use Exists, which is true as soon as one item has
            // the Image type.
            return ViewModelBase.RasterItems.ToList().Exists((x => x.RasterImageType.Equals(RasterItemType.Image)));
        }

        private void OnMiAppWindowClosed(object sender, TeltaTro.Types.IWindowInfo e)
        {
            // Closing any other window leaves tracking and the subscription unchanged.
            if (e.WindowId == _windowId)
            { 
                this.viewModel.TrackCursor = false;
                // Removing a newly created delegate works because delegates compare equal when
                // their target and method match.
                MiApplication.MiAppEvents.WindowClosed -= new EventHandler<TeltaTro.Types.IWindowInfo>(OnMiAppWindowClosed);
            }
            
        }
    }
}
