/*
 * Opens the docked statistics pane over the raster files currently open. The first run builds a
 * StatisticsViewModel from OpenedRasterFileNames and preselects the active raster if there is one.
 * It then creates, registers and docks the control. Later runs find the registered control and put
 * the stored view model back as its DataContext instead of building a new one.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class StatisticsCommand<T> : AddInCommandBase<T> where T :  IRibbonButtonControl
    {
        /// <summary>
        /// Set only on the create path and reused afterwards, so the file list it was built with
        /// stays as it was on the first run.
        /// </summary>
        private StatisticsViewModel viewModel;

        public StatisticsCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.StatisticsWindow)
        {
        }

        public override void Execute(object parameter)
        {
            UserControl statisticsControl = null;
            InValidateAddInWindowList();
            IMiWindow miWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
            var currentfilename = miWindow == null ? "" : miWindow.WindowDocumentName;
            // Kept only if the active document is an open raster. For example, an active window
            // showing a non-raster document gives "", and then nothing is preselected and the
            // window gets an empty document name.
            currentfilename = OpenedRasterFileNames.Contains(currentfilename) ? currentfilename : "";

            MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.StatisticsWindow, out statisticsControl);
            if (statisticsControl == null)
            {
                // Built from a snapshot array of the open raster names.
                viewModel = new StatisticsViewModel(OpenedRasterFileNames.ToArray());
                if (!String.IsNullOrEmpty(currentfilename))
                {
                    viewModel.SelectInputGridItem(currentfilename);
                }

                // create Control, set DataContext
                Statistics statisticsControlPane = new Statistics();
                // The control name is later passed to SetActiveTab to bring this pane to the
                // front.
                statisticsControlPane.ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_STATISTICS;
                statisticsControl = statisticsControlPane;
                var itemProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_STATISTICS, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_STATISTICS);

                // Registering the control sends later runs to the else branch.
                MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.StatisticsWindow, statisticsControl));
                statisticsControl.DataContext = viewModel;

                UserControlDataContext = viewModel;

                // wrap control as INativeHandleContract
                NativeHandleContractInsulator nativeHandleContractInsulatorStatistics =
                    new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(statisticsControl))
                    { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_STATISTICS };

                // now dock the user control
                var window = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeHandleContractInsulatorStatistics, Resources.Strings.ResourceManager.GetString(@"WindowCaption_Statistics"), itemProperties), currentfilename, RasterAddInWindowType.StatisticsWindow, RasterAddInConstants.RASTERADDIN_WINDOWNAME_STATISTICS);
                // store the window in the window list
                AddIn.AddToAddinWindowList(window);
            }
            else
            {
                // Reuses the view model held in the field instead of building a new one, so
                // previous selections persist.
                statisticsControl.DataContext = viewModel;
                UserControlDataContext = viewModel;
            }

            // Runs on both paths, so a reused pane is activated too.
            SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_STATISTICS);

        }
    }

}
