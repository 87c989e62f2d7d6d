using System.Windows.Forms;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The table panel dialog: the table the panel shows. OK creates the panel through the
    /// controller; Back (Retry) returns to the adornment type dialog with the same settings.
    /// </summary>
    public class TableAdornmentView : AdornmentDialog
    {
        private readonly ITableAdornmentController _controller;
        private readonly TextBox _tableName = new TextBox { Name = "TableName" };

        public TableAdornmentView(ITableAdornmentController controller) : base(controller)
        {
            _controller = controller;
            _tableName.Text = controller.GetTableAdornmentInfo().TableName.Value;
            AddRow("Table:", _tableName);
            AddButtons(Controller.OnOK);
            AddButton("Back", "< Back", DialogResult.Retry, null);
        }

        protected override bool Apply()
        {
            _controller.GetTableAdornmentInfo().TableName.Value = _tableName.Text;
            return true;
        }
    }
}
