/*
 * A ribbon command with no window of its own: Execute raises ProxyToCustomControl for whoever
 * subscribed, and CanExecute defers to an optional CanExecuteValidator delegate.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.Types;
using System;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    /// <summary>
    ///     This will proxy the base ribbonButton Execute.
    ///     Triggered when MpPro command got ribbonbutton execute
    /// </summary>
    public class ProxyCommandForCustomControl<T> : AddInCommandBase<T> where T : ICommandControl
    {
        /// <summary>
        /// Optional; when it is left null the command is always enabled.
        /// </summary>
        public Func<bool> CanExecuteValidator;

        public ProxyCommandForCustomControl(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton) :
            base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.Invalid)
        {
        }


        public override void Execute(object parameter)
        {
            OnRequestProxyToCustomControl();
        }


        public override bool CanExecute(object parameter)
        {
            return OnCanExecuteValidator();
        }

        private bool OnCanExecuteValidator()
        {
            if (CanExecuteValidator != null)
            {
                return CanExecuteValidator();
            }
            return true;
        }


        private void OnRequestProxyToCustomControl()
        {
            // The event is read once into a local, so the null check and the call use the same
            // delegate. With no subscribers, Execute does nothing.
            EventHandler handler = ProxyToCustomControl;
            handler?.Invoke(this, new EventArgs());
        }

        public event EventHandler ProxyToCustomControl;
    }
}
