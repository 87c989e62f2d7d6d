/*
 * Fills its fields from the controller's hotlink info and writes them back into that info on OK,
 * together with the save-to-table preference, which the controller holds. The expression box
 * accepts typed text as well as a picked column. The build button hands that text to the core's
 * expression dialog.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The hotlink options of a layer: the file name expression (a column of the table or an
    /// expression built in the core's dialog), whether names are relative to the table, what
    /// launches it, and whether the options are saved with the table.
    /// </summary>
    public class LcHotlinkPropsView : DialogForm
    {
        private readonly ILcHotlinkPropsController _controller;
        private readonly ComboBox _expression = new ComboBox { Name = "Expression", Width = 200 };
        private readonly CheckBox _relative = new CheckBox { Name = "Relative", Text = "File names are relative to the table", AutoSize = true };
        private readonly ComboBox _mode = new ComboBox { Name = "Mode", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox _saveToTable = new CheckBox { Name = "SaveToTable", Text = "Save options to the table", AutoSize = true };

        public LcHotlinkPropsView(ILcHotlinkPropsController controller) : base(controller.ShowHelp)
        {
            _controller = controller;
            LcHotlinkPropsInfo info = controller.GetHotlinkInfo();
            Text = controller.GetActiveTableName();

            var columns = new List<string>();
            controller.GetTableColumns(columns);
            _expression.Items.AddRange(columns.ToArray());
            _expression.Text = info.Expression.Value;
            var build = new Button { Name = "BuildExpression", Text = "Expression...", AutoSize = true };
            build.Click += (sender, e) =>
            {
                string expression = _expression.Text;
                // The text is passed by reference and replaced only when the dialog returns true,
                // so cancelling there leaves the box unchanged.
                if (_controller.ShowExpressionDialog(ref expression, _controller.GetActiveTableName()))
                    _expression.Text = expression;
            };
            _relative.Checked = info.Relative.Value;
            _mode.Items.AddRange(new object[] { "Labels", "Objects", "Labels and objects" });
            // Mode 0, 1 or 2 is used directly as the item index, in the order the items are added
            // above.
            _mode.SelectedIndex = info.Mode.Value;
            _saveToTable.Enabled = controller.CanWriteMetaData();
            // A disabled box is always unchecked, so when the table can't take metadata, OK stores
            // false as the preference.
            _saveToTable.Checked = _saveToTable.Enabled && controller.AlwaysWriteMetaData;

            AddRow("File name:", _expression);
            AddRow("", build);
            AddRow(_relative);
            AddRow("Launch from:", _mode);
            AddRow(_saveToTable);
            AddButtons(null);
        }

        protected override bool Apply()
        {
            LcHotlinkPropsInfo info = _controller.GetHotlinkInfo();
            info.Expression.Value = _expression.Text;
            info.Relative.Value = _relative.Checked;
            // The item index is stored as the mode; for example, Labels and objects gives 2.
            info.Mode.Value = (short)_mode.SelectedIndex;
            _controller.AlwaysWriteMetaData = _saveToTable.Checked;
            return true;
        }
    }
}
