/*
 * Opens the filter panel as a docked add-in window. The panel is created on first use and reused
 * on later runs. Each run builds a fresh FilterViewModel, fills its task title, description and
 * icon from resources, and wires it through InitVmEventHandler. The control is stored in
 * MiProAddInBase.RasterUserControlList under RasterAddInWindowType.Filter, so later runs find it
 * there and only swap its DataContext. Both paths end by activating the filter tab. Any exception
 * is logged and shown to the user instead of leaving Execute.
 */
using System;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.Types;
using System.Windows.Controls;
using System.AddIn.Pipeline;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    /// <summary>
    /// Triggered from a ribbon gallery item; the base constructor binds the command to
    /// RasterAddInWindowType.Filter.
    /// </summary>
    public class FilterCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public FilterCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Filter)
        {

        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl userControl = null;
                var vm = new FilterViewModel();

                // Called before the cached control is looked up, so the lookup sees the list as
                // this call leaves it.
                InValidateAddInWindowList();

                // userControl stays null when no filter panel has been registered yet, and that
                // null selects the creation branch below.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.Filter, out userControl);

                vm.TaskTile = Strings.ResourceManager.GetString("Ribbon_Filter");
                vm.TaskDescription = Strings.ResourceManager.GetString("Ribbon_Filter_TooltipDescripton");
                vm.TaskImageName = "filterTool_16x16.png";

                InitVmEventHandler(vm);

                if (userControl == null)
                {
                    userControl = new FilterTool
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_FILTER
                    };

                    var dockProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_FILTER, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_FILTERS);

                    // Registering under the Filter key is what lets the next Execute take the
                    // reuse branch instead of docking a second panel.
                    MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.Filter, userControl));
                    
                    userControl.DataContext = vm;
                    
                    // ViewToContractAdapter turns the WPF control into a native handle contract
                    // that can be hosted across the add-in boundary; the insulator wraps that
                    // contract and carries the window name.
                    var rasterInfoView = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(userControl) ) {Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_FILTER};
                    // The window gets an empty document name because the filter panel is not tied
                    // to the active file.
                    var rasterInfoWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(rasterInfoView, Strings.ResourceManager.GetString("WindowCaption_Filter"), dockProperties), "", RasterAddInWindowType.Filter, RasterAddInConstants.RASTERADDIN_WINDOWNAME_FILTER);
                    AddIn.AddToAddinWindowList(rasterInfoWindow);
                }
                else
                {
                    // A reused panel keeps its docking; only its DataContext moves to the new view
                    // model.
                    userControl.DataContext = vm;
                }
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_FILTER);
            }
            catch (Exception ex)
            {
                // The error is logged first and then shown, and Execute returns normally.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
