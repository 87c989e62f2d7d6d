/*
 * Wraps an options info object so that a modal options view can read it through GetOptionsInfo,
 * and opens that view over a native parent window handle.
 */
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using System.Windows.Forms;

namespace TeltaTro.MelsaNex.Controllers
{

	public class LcOptionsController : ILcOptionsController
    {
        private LcOptionsInfo _info;

        // Constructor
        public LcOptionsController( LcOptionsInfo info )
        {
            _info = info;
        }

        public virtual bool InvokeView( System.IntPtr hWndParent )
        {
            LcOptionsView view = new LcOptionsView( ( ILcOptionsController )this );
            WindowWrapper owner = new WindowWrapper(hWndParent);
            view.ShowDialog(owner);
            // Returns true only when the dialog closed with OK, and false for Cancel or any other
            // close.
            return (view.DialogResult == DialogResult.OK);
        }

        public virtual LcOptionsInfo GetOptionsInfo()
        {
            return _info;
        }

        public virtual void ShowHelp()
        {
            InteropUtility.OpenHelpContext(10021);
        }
    }
}
