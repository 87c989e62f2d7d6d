/*
 * Opens the docked classify panel with a new ClassifiedViewModel each time, giving it the title,
 * description and image name of the task and wiring its events through InitVmEventHandler before
 * it is bound. On first use a Classified control is created, registered under CMD_CLASSIFY, bound
 * and docked with an empty document name. Later calls find the registered control and only replace
 * its DataContext. Errors are logged and shown instead of being thrown.
 */
using System;
using System.Collections.Generic;


using System.AddIn.Pipeline;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.OM;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class ClassifyCommand<T> : AddInCommandBase<T> where T : TeltaTro.Types.IRibbonGalleryItem
    {
        public ClassifyCommand(RasterAddIn addIn, TeltaTro.Types.ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CMD_CLASSIFY)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl rasterUserControl = null;
                // A new view model is created on every execution, so nothing from the previous
                // run's view model is reused.
                var classifiedVm = new ClassifiedViewModel();

                InValidateAddInWindowList();

                var window = MiUtility.Instance.CurrentActiveWindow;

                // A null result here selects the create-and-dock branch.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.CMD_CLASSIFY, out rasterUserControl);

                classifiedVm.TaskTile = Strings.Ribbon_Classified;
                classifiedVm.TaskDescription = Strings.Ribbon_Classify_TooltipDescripton;
                classifiedVm.TaskImageName = @"classifyReclassify_16x16.png";
                // Handlers are attached before either branch binds the view model, so the new and
                // the reused control both get a wired view model.
                InitVmEventHandler(classifiedVm);

                if (rasterUserControl == null)
                {

                    var rasterUserControlNew = new TeltaTro.RasterEngine.UI.Controls.Analysis.Classified();
                    ((BaseControl)rasterUserControlNew).ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLASSIFY;

                    rasterUserControl = rasterUserControlNew;

                    var dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLASSIFY, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_CLASSIFY);

                    // Registered before docking, so the next execution takes the rebind branch.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.CMD_CLASSIFY, rasterUserControl));

                    rasterUserControl.DataContext = classifiedVm;

                    // The adapter lets the WPF control cross the add-in boundary as a native
                    // handle contract for the docking manager.
                    var newControl = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(rasterUserControl))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLASSIFY
                    };

                    // The classify window is created with an empty document name and is not tied
                    // to the active file.
                    var teltaTroWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(newControl, Strings.WindowCaption_Classify,
                        dockingProperties), "", RasterAddInWindowType.CMD_CLASSIFY, RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLASSIFY);

                    AddIn.AddToAddinWindowList(teltaTroWindow);
                }
                else
                {
                    // The existing control drops its old view model and shows the one built in
                    // this call.
                    rasterUserControl.DataContext = classifiedVm;
                }

                // Brings the classify tab forward in both branches.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CLASSIFY);
            }
            catch (Exception exc)
            {
                // Failures are logged and reported to the user instead of leaving the command.
                LogUtil.WriteLog(exc);
                TeltaTro.RasterEngine.OM.MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
        }
    }
}
