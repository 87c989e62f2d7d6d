/*
 * Opens the docked color tool for the file in the active window, and keeps one control registered
 * under CMD_COLOR in the shared RasterUserControlList for reuse. Each Execute builds a new color
 * view model context from that file's render style and the opened file names, publishes it as
 * UserControlDataContext and selects the file in its input grid. A ColorTool control is created,
 * registered, bound and docked only when none is registered yet. The command is enabled only when
 * a style change can be applied to the active file. When a view model announces a replacement,
 * UserControlDataContext follows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.AddIn.Pipeline;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.OM;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class AdvColorOptionsCommand<T> : AddInCommandBase<T> where T : TeltaTro.Types.ICommandControl
    {
        public AdvColorOptionsCommand(RasterAddIn addIn, TeltaTro.Types.ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CMD_COLOR)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                InValidateAddInWindowList();

                //get the file name of the active window
                String filename = AddInRibbon.GetActiveFileName();

                //re-use the control if it exists, otherwise create and dock it
                UserControl rasterUserControl = null;

                // TryGetValue leaves rasterUserControl null when nothing is registered under
                // CMD_COLOR, and that null selects the create-and-dock branch below.
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.CMD_COLOR, out rasterUserControl);

                var vmc = ColorVMBase.CreateViewModelContext(ColorVMBase.GetRenderStyle(filename), filename, this.OpenedFileNames.ToArray(), false);
                // IsInitializing stays true while the grid selection and any docking run, and is
                // cleared only after them.
                vmc.IsInitializing = true;
                this.UserControlDataContext = vmc;
                vmc.SelectInputGridItem(filename);

                // Only the first execution, or one after the registration has gone, creates a
                // control; otherwise the registered control is kept as it is.
                if (rasterUserControl == null)
                {

                    //create the userctrl and dock it
                    var rasterUserControlNew = new TeltaTro.RasterEngine.UI.Controls.ColorTool();
                    ((BaseControl)rasterUserControlNew).ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_COLOR;

                    rasterUserControl = rasterUserControlNew;

                    var dockingProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_COLOR, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_COLOR);

                    // Registering before docking means the next Execute finds this control and
                    // skips creation.
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.CMD_COLOR, rasterUserControl));

                    rasterUserControl.DataContext = vmc;    

                    // ViewToContractAdapter turns the WPF control into a native handle contract so
                    // it can cross the add-in boundary and be hosted by the docking manager.
                    var newControl = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(rasterUserControl))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_COLOR
                    };

                    var caption = Strings.WindowCaption_Color;
                    // The docked result is wrapped in a MiWindow tagged with the active file name,
                    // the CMD_COLOR type and the window name, then added to the add-in window
                    // list.
                    var teltaTroWindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(newControl, caption, dockingProperties), filename, RasterAddInWindowType.CMD_COLOR, RasterAddInConstants.RASTERADDIN_WINDOWNAME_COLOR);
  
                    AddIn.AddToAddinWindowList(teltaTroWindow);
                }
                vmc.IsInitializing = false;
                // Subscribed only after IsInitializing is cleared; each Execute subscribes to the
                // context it has just built.
                vmc.ViewModelChanged += viewModel_ViewModelChanged;
                // Brings the color tab to the front whether the control was just created or
                // reused.
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_COLOR);
            }
            catch (Exception exc)
            {
                // Any failure in the sequence above is logged and shown to the user rather than
                // leaving the command.
                LogUtil.WriteLog(exc);
                TeltaTro.RasterEngine.OM.MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
        }

        public override bool CanExecute(object parameter)
        {
            return TeltaTro.RasterEngine.UI.ViewModels.ColorViewModel.CanApplyColorSetting(AddInRibbon.GetActiveFileName(), ColorChangeOptions.ChangeStyle);
        }

        /// <summary>
        /// The handler attaches itself to each replacement view model, so a chain of replacements
        /// keeps UserControlDataContext pointing at the latest one.
        /// </summary>
        private void viewModel_ViewModelChanged(object sender, ColorVMBase newViewModel)
        {
            this.UserControlDataContext = newViewModel;
            newViewModel.ViewModelChanged += viewModel_ViewModelChanged;
        }
    }
}
