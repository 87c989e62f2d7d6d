/*
 * Shows a form modally without an explicit owner and returns the result the form closed with.
 */
using System.Windows.Forms;

namespace TeltaTro.MelsaNex.Controllers
{
    public class DialogController
    {
        public DialogController()
        {
        }

        public DialogResult InvokeForm(Form form)
        {
            return form.ShowDialog();
        }
    }
}
