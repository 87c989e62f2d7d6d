/*
 * Opens the gridding panel, which takes vector input, and preselects what the user is working on.
 * It collects the active window, the active vector file name and the opened vector files. It then
 * builds a GridCreationViewModel using the grid creation method carried by the parameter. When
 * there is a selection, the selection is written to a temporary table in the configured temp
 * directory and handed to the view model. The panel is created and docked on first use or reused
 * from MiProAddInBase.RasterUserControlList; there is no catch, so exceptions reach the caller.
 */
using System;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;
using System.Windows.Controls;
using System.AddIn.Pipeline;
using TeltaTro.RasterEngine.UI.Controls;
using System.Collections.ObjectModel;
using TeltaTro.RasterEngine.Common;
using System.IO;
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class GriddingCommand<T> : AddInCommandBase<T> where T : IRibbonButtonControl
    {
        public GriddingCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Gridding)
        {

        }

        public override void Execute(object parameter)
        {
            UserControl userControl = null;
            InValidateAddInWindowList();

            var currentActiveWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
            var fileName = AddInRibbon.GetActiveVectorFileName();
            // The ObservableCollection constructor copies the names, so the view model works on
            // its own list rather than OpenedVectorFileNames.
            var openedVectorFileNames = new ObservableCollection<string>(OpenedVectorFileNames);

            MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.Gridding, out userControl);

            // Any parameter that is not a CreateRasterMenuInfo, including null, leaves the method
            // at GridCreationMethodTypes.Dynamic.
            var createRasterMenuInfo = parameter as CreateRasterMenuInfo;
            var gridCreationMethod = GridCreationMethodTypes.Dynamic;
            if (createRasterMenuInfo != null)
            {
                gridCreationMethod = createRasterMenuInfo.GridCreationMethod;
            }
            var vm = new GridCreationViewModel(openedVectorFileNames, gridCreationMethod)
            {
                OpenedFileNames = openedVectorFileNames
            };

            // Preselects the active vector file; this is skipped when GetActiveVectorFileName
            // returns null or empty.
            if (!string.IsNullOrEmpty(fileName))
            {
                vm.SelectInputGridItem(fileName);
            }

            // Resource keys for title and tooltip plus the icon name are handed to
            // InitializeTaskManager before any temp table is added.
            InitializeTaskManager(vm, "Ribbon_Gridding", "Ribbon_Gridding_TooltipDescription", "CreateRasterMenu_16x16.png");
            var selUtil = new MiSelectionUtility();
            // A temporary table is written only when the selection check passes, and its name is
            // set on the view model after the preselection above.
            if (selUtil.CheckSelection())
            {
                var tempFileDir = RasterConfig.GetUserPreferences().Common.TempDirectory;
                // Path.GetTempPath already ends with a separator, while a configured directory
                // gets a backslash appended, so both forms end the same way.
                if(string.IsNullOrWhiteSpace(tempFileDir))
                { 
                    tempFileDir = Path.GetTempPath();
                }
                else
                {
                    tempFileDir += "\\";
                }

                // Without an active IMiWindow there is no document name or window id to take the
                // selection from, so no temp table is made.
                if (currentActiveWindow != null)
                {
                    var tableName = selUtil.CreateTempTableFromSelection(currentActiveWindow.WindowDocumentName, currentActiveWindow.WindowId, -1, tempFileDir);
                    // A null or empty table name leaves the view model's input choice unchanged.
                    if (!String.IsNullOrEmpty(tableName))
                    {
                        vm.SetOpenFileName(tableName);
                    }
                }
            }

            // Attached before the view model is bound in either branch below.
            AttachCommandForShowOutput(vm);

            if (userControl == null)
            {
                userControl = new GridCreationControl
                {
                    ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_GRIDDING
                };

                var dockProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_GRIDDING, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_GRIDDING);

                MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Gridding, userControl));
                
                userControl.DataContext = vm;
                // The view model is also kept on the command, in this branch and in the reuse
                // branch alike.
                UserControlDataContext = vm;
                var rasterInfoView = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(userControl)) { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_GRIDDING };
                // The window carries the active vector file name, which may be empty when none was
                // found.
                var rasterInfoWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(rasterInfoView, Strings.ResourceManager.GetString("WindowCaption_Gridding"), dockProperties), fileName, RasterAddInWindowType.Gridding, RasterAddInConstants.RASTERADDIN_WINDOWNAME_GRIDDING);
                AddIn.AddToAddinWindowList(rasterInfoWindow);
            }
            else
            {
                userControl.DataContext = vm;
                UserControlDataContext = vm;

            }
            SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_GRIDDING);
        }
    }
}
