/*
 * Opens the line inspection panel as a docked window. The LineInspect control is created the first
 * time and reused from MiProAddInBase.RasterUserControlList afterwards. Every run builds a new
 * LineInspectViewModel, sets its task title, description and icon, and wires it through
 * InitVmEventHandler before binding it as the DataContext. The command's UserControlDataContext is
 * left unset. Exceptions are logged and displayed.
 */
using System;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.Types;
using System.Windows.Controls;
using System.AddIn.Pipeline;
using TeltaTro.RasterEngine.UI.Controls.Analysis;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class LineInspectCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public LineInspectCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.LineInspection)
        {

        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl userControl;
                // Created before the lookup, so both branches bind a fresh view model.
                var vm = new LineInspectViewModel();

                InValidateAddInWindowList();

                // A null result means first use and selects the creation branch.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.LineInspection, out userControl);

                vm.TaskTile = Strings.ResourceManager.GetString("Ribbon_LineInspection");
                vm.TaskDescription = Strings.ResourceManager.GetString("Ribbon_LineInspection_TooltipDescripton");
                vm.TaskImageName = "LineStatistics_16x16.png";

                // Wired before binding, so the control never sees an unwired view model.
                InitVmEventHandler(vm);

                if (userControl == null)
                {
                    userControl = new LineInspect
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_LINEINSPECTION
                    };

                    var dockProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_LINEINSPECTION, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_LINEINSPECTION);

                    // Registered under LineInspection so the next run reuses this control.
                    MiProAddInBase.RasterUserControlList.Add(new System.Collections.Generic.KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.LineInspection, userControl));

                    userControl.DataContext = vm;

                    // Wraps the WPF control as a native handle contract for hosting across the
                    // add-in boundary.
                    var rasterInfoView = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(userControl)) { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_LINEINSPECTION };
                    // The window gets an empty document name because the panel is not tied to a
                    // file.
                    var rasterInfoWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(rasterInfoView, Strings.ResourceManager.GetString("WindowCaption_LineInspection"), dockProperties), "", RasterAddInWindowType.LineInspection, RasterAddInConstants.RASTERADDIN_WINDOWNAME_LINEINSPECTION);
                    AddIn.AddToAddinWindowList(rasterInfoWindow);
                    userControl.DataContext = vm;
                }
                else
                {
                    // The reused panel keeps its docking; only the view model changes.
                    userControl.DataContext = vm;
                }
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_LINEINSPECTION);
            }
            catch (Exception ex)
            {
                // Logged, then shown; nothing is rethrown.
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
