using System;
using System.Windows.Forms;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// What the WinForms dialogs of the layer control and the adornments share: rows of a
    /// caption and a field, and OK, Cancel and Help. A button that closes the dialog first has
    /// the settings taken from the fields (Apply); a field the user got wrong keeps it open.
    /// </summary>
    public abstract class DialogForm : Form
    {
        private readonly TableLayoutPanel _rows = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { AutoSize = true };
        private readonly Action _help;

        protected DialogForm(Action help)
        {
            _help = help;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(_rows);
        }

        protected void AddRow(string caption, Control field)
        {
            _rows.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            _rows.Controls.Add(field);
        }

        /// <summary>A field across both columns.</summary>
        protected void AddRow(Control field)
        {
            _rows.Controls.Add(field);
            _rows.SetColumnSpan(field, 2);
        }

        /// <summary>The buttons' row: OK (then afterOK), Cancel and Help.</summary>
        protected void AddButtons(Action afterOK)
        {
            var cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var help = new Button { Name = "Help", Text = "Help" };
            help.Click += (sender, e) => _help();
            AcceptButton = AddButton("OK", "OK", DialogResult.OK, afterOK);
            CancelButton = cancel;
            _buttons.Controls.Add(cancel);
            _buttons.Controls.Add(help);
            AddRow(_buttons);
        }

        /// <summary>A button that takes the settings, then does what it adds and closes the dialog with its result (None: stays open).</summary>
        protected Button AddButton(string name, string text, DialogResult result, Action afterApply)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true };
            button.Click += (sender, e) =>
            {
                if (!Apply())
                    return;
                if (afterApply != null)
                    afterApply();
                if (result != DialogResult.None)
                    DialogResult = result;
            };
            _buttons.Controls.Add(button);
            return button;
        }

        /// <summary>Takes the settings from the fields; false keeps the dialog open.</summary>
        protected abstract bool Apply();
    }
}
