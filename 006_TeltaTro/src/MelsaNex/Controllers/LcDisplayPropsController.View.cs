using System;
using System.Windows.Forms;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>The half of LcDisplayPropsController that shows its dialog.</summary>
    public partial class LcDisplayPropsController
    {
        /// <summary>
        /// Shows the layer properties dialog on the tab asked for (-1 its first); OK merges the
        /// edits into the layers, Cancel takes back what was previewed. True for OK.
        /// </summary>
        public virtual bool InvokeView(IntPtr hWndParent, int nActiveTab)
        {
            _lcDisplayPropsView = new LcDisplayPropsView(this, nActiveTab);
            try
            {
                bool ok = _lcDisplayPropsView.ShowDialog(new WindowWrapper(hWndParent)) == DialogResult.OK;
                if (ok)
                    OnOK();
                else
                    OnCancel();
                return ok;
            }
            finally
            {
                _lcDisplayPropsView.Dispose();
            }
        }
    }
}
