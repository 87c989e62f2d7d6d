using System.Windows.Forms;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The Add Layer dialog: the open tables that can be mapped; OK adds those chosen.</summary>
    public class LcAddLayerView : DialogForm
    {
        private readonly ILcAddLayerController _controller;
        private readonly ListBox _tables = new ListBox { Name = "Tables", SelectionMode = SelectionMode.MultiExtended, Width = 240, Height = 160 };

        public LcAddLayerView(ILcAddLayerController controller) : base(controller.ShowHelp)
        {
            _controller = controller;
            foreach (TableDefinition table in controller.GetMappableTables())
                _tables.Items.Add(table);
            AddRow("Tables:", _tables);
            AddButtons(null);
        }

        protected override bool Apply()
        {
            foreach (TableDefinition table in _tables.SelectedItems)
                _controller.AddToSelectedTables(table);
            return true;
        }
    }
}
