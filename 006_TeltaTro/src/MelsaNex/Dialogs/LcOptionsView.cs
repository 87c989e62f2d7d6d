/*
 * Pairs each of the info's seven options with a check box through parallel arrays, adds one row
 * per option and, on OK, copies each box back into its option.
 */
using System.Windows.Forms;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The layer control options: one check box an option; OK keeps them.</summary>
    public class LcOptionsView : DialogForm
    {
        private readonly LcOptionsInfo _info;
        private readonly CheckBox[] _boxes;
        private readonly ModelValue<bool>[] _options;

        public LcOptionsView(ILcOptionsController controller) : base(controller.ShowHelp)
        {
            _info = controller.GetOptionsInfo();
            // The options, names and captions arrays are matched by index, so they must list the
            // options in the same order and have the same length.
            _options = new[]
            {
                _info.ShowToolTips, _info.ConfirmLayerRemoval, _info.CollapseInactiveMaps, _info.HideInactiveMaps,
                _info.ShowLayerTypeIcons, _info.ShowFriendlyNames, _info.ReadFriendlyNameFromTabFile,
            };
            string[] names =
            {
                "ShowToolTips", "ConfirmLayerRemoval", "CollapseInactiveMaps", "HideInactiveMaps",
                "ShowLayerTypeIcons", "ShowFriendlyNames", "ReadFriendlyNameFromTabFile",
            };
            string[] captions =
            {
                "Show tooltips", "Confirm layer removal", "Collapse inactive maps", "Hide inactive maps",
                "Show layer type icons", "Show friendly names", "Read friendly names from the table's file",
            };
            _boxes = new CheckBox[_options.Length];
            for (int i = 0; i < _options.Length; i++)
            {
                _boxes[i] = new CheckBox { Name = names[i], Text = captions[i], AutoSize = true, Checked = _options[i].Value };
                AddRow(_boxes[i]);
            }
            AddButtons(null);
        }

        protected override bool Apply()
        {
            // Writes every box back, changed or not, so an unchanged box stores the same value
            // again.
            for (int i = 0; i < _options.Length; i++)
                _options[i].Value = _boxes[i].Checked;
            return true;
        }
    }
}
