/*
 * Opens the Region Inspection panel. A fresh RegionInspectViewModel receives a localized title,
 * description and icon, is wired through InitVmEventHandler, and is bound to the RegionInspect
 * control cached under RasterAddInWindowType.RegionInspection. The first run creates, caches,
 * wraps and docks that control; later runs only replace its DataContext. The tab is then
 * activated, and exceptions are logged and shown.
 */
#pragma warning disable CS0108
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls.Analysis;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using System.Collections.Generic;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class RegionInspectCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        public RegionInspectCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) :
            base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.RegionInspection)
        { }


        public override void Execute(object parameter)
        {
            try
            {
                var viewModel = new RegionInspectViewModel();
                var uc = (UserControl)null;

                InValidateAddInWindowList();
                var window = MiUtility.Instance.CurrentActiveWindow;

                // Null afterwards means no panel has been built for this window type yet.
                RasterUserControlList.TryGetValue(RasterAddInWindowType.RegionInspection, out uc);

                viewModel.TaskTile = Strings.ResourceManager.GetString("Ribbon_RegionInspection");
                viewModel.TaskDescription = Strings.ResourceManager.GetString("Ribbon_RegionInspection_TooltipDescripton");
                viewModel.TaskImageName = "regionInspection_16x16.png";


                // Done before the branch, so new and reused panels get the same wiring.
                InitVmEventHandler(viewModel);

                if (uc == null)
                {
                    var control = new RegionInspect
                    {
                        ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_REGIONINSPECTION
                    };

                    uc = control;
                    // The 500 argument matches the value the other panel commands pass.
                    var properties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_REGIONINSPECTION,
                                        500,
                                        RasterAddInConstants.RASTERADDIN_WINDOWICON_REGIONINSPECTION);
                    // Cached before docking; the else branch relies on this entry to reuse the
                    // control.
                    RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.RegionInspection, uc));
                    uc.DataContext = viewModel;

                    // ViewToContractAdapter from System.AddIn converts the WPF control into a
                    // native-handle contract that the host's docking manager can embed.
                    var nativeControl = new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(uc))
                    {
                        Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_REGIONINSPECTION
                    };

                    // Registered with the add-in, so the add-in's window list includes the docked
                    // panel.
                    var miwindow = new MiWindow(TeltaTroApplication.DockingManager.DockUserControl(nativeControl, Strings.ResourceManager.GetString("WindowCaption_RegionInspection"), properties), "", RasterAddInWindowType.RegionInspection, RasterAddInConstants.RASTERADDIN_WINDOWNAME_REGIONINSPECTION);
                    AddIn.AddToAddinWindowList(miwindow);
                }
                else
                {
                    // The old view model is dropped, so the panel starts from new state on each
                    // run.
                    uc.DataContext = viewModel;

                }

                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_REGIONINSPECTION);

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }
    }
}
