/*
 * Opens the raster information panel for the files tracked in OpenedRasterFileNames and preselects
 * the active window's document. A new RasterInformationVM is built on every run. The RasterInfo
 * control is created and docked on the first run, then reused from
 * MiProAddInBase.RasterUserControlList. In both cases the view model becomes the control's
 * DataContext and the command's UserControlDataContext, and then the info tab is activated.
 * Exceptions are logged and shown.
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
using System.Linq;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class InfoCommand<T> : AddInCommandBase<T> where T : IRibbonButtonControl
    {
        public InfoCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Info)
        {

        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl userControl = null;

                InValidateAddInWindowList();

                var currentActiveWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
                // Empty when there is no active window, which skips the preselection below.
                var currentfilename = currentActiveWindow == null ? "" : currentActiveWindow.WindowDocumentName;

                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.Info, out userControl);

                // ToArray takes a snapshot of OpenedRasterFileNames as it stands at this call.
                var vm = new RasterInformationVM(OpenedRasterFileNames.ToArray(), false, true);
                // Any non-empty active document name is passed on, whether or not it is in
                // OpenedRasterFileNames.
                if (!string.IsNullOrEmpty(currentfilename))
                {
                    vm.SelectInputGridItem(currentfilename);
                }
                
                if (userControl == null)
                {
                    userControl = new RasterInfo
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_INFO
                    };

                    var dockProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_INFO, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_INFO);

                    // The Info key is what the TryGetValue above finds on the next run.
                    MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Info, userControl));
                    
                    userControl.DataContext = vm;
                    UserControlDataContext = vm;
                    
                    // Wraps the WPF control as a native handle contract so the host can dock it
                    // across the add-in boundary.
                    var rasterInfoView = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(userControl)) {Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_INFO};
                    // The window carries the active document name, which is empty without an
                    // active window.
                    var rasterInfoWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(rasterInfoView, Strings.ResourceManager.GetString("WindowCaption_Info"), dockProperties), currentfilename, RasterAddInWindowType.Info, RasterAddInConstants.RASTERADDIN_WINDOWNAME_INFO);
                    
                    AddIn.AddToAddinWindowList(rasterInfoWindow);                   
                }
                else
                {
                    // The reused panel keeps its docking and switches to the new view model.
                    userControl.DataContext = vm;
                    UserControlDataContext = vm;
                }
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_INFO);
            }
            catch (Exception ex)
            {
                // Logged, then shown; Execute returns normally.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
