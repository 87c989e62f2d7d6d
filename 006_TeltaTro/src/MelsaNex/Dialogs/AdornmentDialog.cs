using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>An adornment dialog: Help and, where the dialog says so, OK go to its controller.</summary>
    public abstract class AdornmentDialog : DialogForm
    {
        protected AdornmentDialog(IAdornmentController controller) : base(controller.ShowHelp)
        {
            Controller = controller;
        }

        protected IAdornmentController Controller { get; private set; }
    }
}
