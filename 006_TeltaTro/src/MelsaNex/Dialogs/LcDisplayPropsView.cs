/*
 * Fills its rows from the first layer in the controller's list and, on OK, writes the label fields
 * into every layer in that list, while translucency goes through the controller. Whether the layer
 * is raster is judged from that first layer's type alone. The Display and Label parts are added
 * only when the controller doesn't hide them, and Apply checks the same flags, so hidden fields
 * never overwrite stored values.
 */
using System;
using System.Windows.Forms;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The layer properties of the layers chosen in the layer control: the translucency of a
    /// raster layer (Display) and where labels are placed (Label); the host can hide either
    /// part. Preview shows the changes on the map, OK keeps them, Cancel takes them back.
    /// </summary>
    public class LcDisplayPropsView : DialogForm
    {
        private readonly ILcDisplayPropsController _controller;
        /// <summary>
        /// The title, the raster test and the starting field values all come from this layer, so
        /// the controller's list must hold at least one layer or the constructor throws.
        /// </summary>
        private readonly LayerDefinition _first;
        private readonly bool _raster;
        private readonly NumericUpDown _translucency = new NumericUpDown { Name = "Translucency", Maximum = 100 };
        private readonly ComboBox _position = new ComboBox { Name = "LabelPosition", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown _offset = new NumericUpDown { Name = "LabelOffset", Maximum = 200 };
        private readonly CheckBox _overlap = new CheckBox { Name = "AllowOverlap", Text = "Allow overlapping text", AutoSize = true };
        private readonly CheckBox _partial = new CheckBox { Name = "PartialObjects", Text = "Label partial objects", AutoSize = true };
        private readonly ComboBox _orientation = new ComboBox { Name = "Orientation", DropDownStyle = ComboBoxStyle.DropDownList };

        public LcDisplayPropsView(ILcDisplayPropsController controller, int activeTab) : base(controller.ShowHelp)
        {
            _controller = controller;
            _first = controller.GetLayerDefinitionList()[0];
            Text = _first.Title.Value;
            int type = _first.DisplayProps.Layer_Type;
            // For example, a type of 16 shows the translucency row, and a type of 8 leaves it out.
            _raster = type == 4 || type == 16 || type == 32;

            if (!controller.DlgOverHideDisplay && _raster)
            {
                _translucency.Value = controller.GetRasterTranslucency();
                AddRow("Translucency (%):", _translucency);
            }
            if (!controller.DlgOverHideLabel)
            {
                LcLabelPropsInfo labels = _first.LabelProps;
                _position.Items.AddRange(LcModelOps.LabelPositionNames);
                // Clamps the stored position into the list's range, so an out-of-range value
                // selects the nearest end instead of throwing; a negative value selects the first
                // name.
                _position.SelectedIndex = Math.Max(0, Math.Min(labels.DefPosition.Value, _position.Items.Count - 1));
                // NumericUpDown throws on values outside 0 to 200, so the stored offset is made
                // positive and capped; -30 shows 30 and 350 shows 200, and OK writes the shown
                // value back.
                _offset.Value = Math.Min(Math.Abs(labels.Offset.Value), 200);
                _overlap.Checked = labels.AllowOverlap.Value;
                _partial.Checked = labels.LblPartialObj.Value;
                _orientation.Items.AddRange(new object[] { "Horizontal", "Rotated", "Curved" });
                // Orientation 0 to 2 is used directly as the item index; anything outside is
                // pulled to 0 or 2.
                _orientation.SelectedIndex = Math.Max(0, Math.Min(labels.Orientation_Type.Value, 2));
                AddRow("Label position:", _position);
                AddRow("Label offset:", _offset);
                AddRow(_overlap);
                AddRow(_partial);
                AddRow("Orientation:", _orientation);
            }
            AddButtons(null);
            // DialogResult.None keeps the dialog open after Preview.
            AddButton("Preview", "Preview", DialogResult.None, controller.PreviewChanges);
        }

        /// <summary>The raster translucency shown (the core's adjustment dialog sets it as it closes).</summary>
        public short RasterAlpha
        {
            get { return (short)_translucency.Value; }
            // Clamping keeps the NumericUpDown from throwing: 150 becomes 100 and -5 becomes 0.
            set { _translucency.Value = Math.Max((short)0, Math.Min(value, (short)100)); }
        }

        /// <summary>The fields go to every layer the dialog edits.</summary>
        protected override bool Apply()
        {
            // Calls the controller only when the Display part was shown for a raster layer and the
            // shown value differs from the current translucency.
            if (!_controller.DlgOverHideDisplay && _raster && RasterAlpha != _controller.GetRasterTranslucency())
                _controller.SetRasterTranslucency(RasterAlpha);
            if (!_controller.DlgOverHideLabel)
            {
                // Every edited layer gets the values shown, which came from the first layer, so
                // label settings that differed among the chosen layers become equal.
                foreach (LayerDefinition layerDef in _controller.GetLayerDefinitionList())
                {
                    LcLabelPropsInfo labels = layerDef.LabelProps;
                    labels.DefPosition.Value = _position.SelectedIndex;
                    labels.Offset.Value = (int)_offset.Value;
                    labels.AllowOverlap.Value = _overlap.Checked;
                    labels.LblPartialObj.Value = _partial.Checked;
                    labels.Orientation_Type.Value = _orientation.SelectedIndex;
                }
            }
            return true;
        }
    }
}
