/*
 * Opens the raster help at its introduction page. It uses the help viewer in the host
 * application's QT folder and the miraster.qhc collection next to the add-in.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    using System;
    using System.IO;
    using Teltatro.MelsaNex.Help;

    public class HelpCommand<T> : AddInCommandBase<T> where T : IRibbonButtonControl
    {
        public HelpCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.None)
        {
        }

        /// <summary>
        /// The base constructor is given RasterAddInWindowType.None, and Execute opens no panel.
        /// </summary>
        public override void Execute(object parameter)
        {
            var helpfile = new HelpViewerInvoker(Path.Combine(Helper.GetHostApplicationDirectory(), "QT\\"));
            var qchfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "miraster.qhc");
            string pageURL = "qthelp://miraster/doc/help/introduction/introduction.html";

            helpfile.InvokeHelp(qchfile, pageURL, "");
        }
    }
}
