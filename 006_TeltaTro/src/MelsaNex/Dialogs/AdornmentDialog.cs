using System.Windows.Forms;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// What the adornment dialogs share: rows of a caption and a field, and OK, Cancel and Help.
    /// A button that closes the dialog first has the settings taken from the fields (Apply); a
    /// field the user got wrong keeps it open.
    /// </summary>
    public abstract class AdornmentDialog : Form
    {
        private readonly TableLayoutPanel _rows = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { AutoSize = true };

        protected AdornmentDialog(IAdornmentController controller)
        {
            Controller = controller;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(_rows);
        }

        protected IAdornmentController Controller { get; private set; }

        protected void AddRow(string caption, Control field)
        {
            _rows.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            _rows.Controls.Add(field);
        }

        /// <summary>The buttons' row; OK calls OnOK of the controller where the dialog says so.</summary>
        protected void AddButtons(bool okRunsController)
        {
            var cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var help = new Button { Name = "Help", Text = "Help" };
            help.Click += (sender, e) => Controller.ShowHelp();
            AcceptButton = AddButton("OK", "OK", DialogResult.OK, okRunsController);
            CancelButton = cancel;
            _buttons.Controls.Add(cancel);
            _buttons.Controls.Add(help);
            _rows.Controls.Add(_buttons);
            _rows.SetColumnSpan(_buttons, 2);
        }

        /// <summary>A button that takes the settings and closes the dialog with its result.</summary>
        protected Button AddButton(string name, string text, DialogResult result, bool runController)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true };
            button.Click += (sender, e) =>
            {
                if (!Apply())
                    return;
                if (runController)
                    Controller.OnOK();
                DialogResult = result;
            };
            _buttons.Controls.Add(button);
            return button;
        }

        /// <summary>Takes the settings from the fields; false keeps the dialog open.</summary>
        protected abstract bool Apply();
    }
}
