/*
 * Builds the dialog from the common adornment controller's current info, then writes the user's
 * choices back into the info object that GetAdornmentInfo returns. The constructor lists the types
 * this dialog's controller can create, adds one radio button per relative position, fills the
 * paper units, and shows the offsets in those units. Apply checks both offset texts first and only
 * then writes the type, position, units and offsets. Three lists map control indices back to the
 * core's codes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The first adornment dialog: the adornment's type, its corner of the map window and its
    /// offset from there. OK goes on to the dialog of the chosen type; "Save for session" (Yes)
    /// keeps the settings as the session's defaults.
    /// </summary>
    public class AdornmentView : AdornmentDialog
    {
        private readonly ICommonAdornmentController _common;
        /// <summary>
        /// _types, _positions and _units run parallel to the type items, the radio buttons and the
        /// unit items, so an index in a control is an index into its list.
        /// </summary>
        private readonly List<short> _types = new List<short>();
        private readonly List<short> _positions = new List<short>();
        private readonly List<short> _units = new List<short>();
        private readonly ComboBox _type = new ComboBox { Name = "Type", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly FlowLayoutPanel _position = new FlowLayoutPanel { Name = "Position", AutoSize = true };
        private readonly TextBox _offsetX = new TextBox { Name = "OffsetX" };
        private readonly TextBox _offsetY = new TextBox { Name = "OffsetY" };
        private readonly ComboBox _paperUnits = new ComboBox { Name = "PaperUnits", DropDownStyle = ComboBoxStyle.DropDownList };

        /// <summary>Captions of the corners PopulateRelativePositions lists.</summary>
        private static readonly Dictionary<short, string> PositionNames = new Dictionary<short, string>
        {
            { 0, "Top left" }, { 2, "Top right" }, { 6, "Bottom left" }, { 8, "Bottom right" },
        };

        public AdornmentView(IAdornmentController controller) : base(controller)
        {
            _common = controller.GetCommonAdornmentController();
            CommonAdornmentInfo info = _common.GetAdornmentInfo();

            // The types the common controller offers that this dialog's controller can create.
            var typeNames = new List<string>();
            var types = new List<short>();
            _common.PopulateTypes(typeNames, types);
            // PopulateTypes fills types and typeNames pairwise, and filtering both together keeps
            // _types aligned with _type.Items. For example, offered types [a, b, c] with b not
            // creatable give _types [a, c], and item 1 maps to c.
            for (int i = 0; i < types.Count; i++)
            {
                if (controller.CanCreateAdornment(types[i]))
                {
                    _types.Add(types[i]);
                    _type.Items.Add(typeNames[i]);
                }
            }
            if (_types.Count > 0)
                _type.SelectedIndex = Math.Max(0, _types.IndexOf(info.Type.Value));

            var bitmaps = new List<Bitmap>();
            _common.PopulateRelativePositions(_positions, bitmaps);
            for (int i = 0; i < _positions.Count; i++)
            {
                string name;
                _position.Controls.Add(new RadioButton
                {
                    Name = "Position" + _positions[i],
                    Text = PositionNames.TryGetValue(_positions[i], out name) ? name : _positions[i].ToString(CultureInfo.CurrentCulture),
                    Image = i < bitmaps.Count ? bitmaps[i] : null,
                    TextImageRelation = TextImageRelation.ImageBeforeText,
                    AutoSize = true,
                    Checked = _positions[i] == info.Position.Value,
                });
            }

            var unitNames = new List<string>();
            short unitIndex = 0;
            // PopulatePaperUnits sets unitIndex to the index of the current paper units.
            _common.PopulatePaperUnits(unitNames, _units, info.PaperUnits.Value, ref unitIndex);
            _paperUnits.Items.AddRange(unitNames.ToArray());
            if (_units.Count > 0)
                _paperUnits.SelectedIndex = unitIndex;
            // The offsets are shown with two decimals in the current paper units.
            _offsetX.Text = _common.FormatValue(info.OffsetX.Value, info.PaperUnits.Value, 2);
            _offsetY.Text = _common.FormatValue(info.OffsetY.Value, info.PaperUnits.Value, 2);

            AddRow("Type:", _type);
            AddRow("Position:", _position);
            AddRow("Offset X:", _offsetX);
            AddRow("Offset Y:", _offsetY);
            AddRow("Units:", _paperUnits);
            AddButtons(null);
            // In edit mode the dialog offers no "Save for session" button.
            if (!info.IsEditMode)
                AddButton("Save", "Save for session", DialogResult.Yes, null);
        }

        protected override bool Apply()
        {
            // Both texts are checked before info is touched, so a rejected offset leaves every
            // setting unchanged.
            if (!_common.VerifyNumericValue(_offsetX.Text, false) || !_common.VerifyNumericValue(_offsetY.Text, false))
                return false;
            CommonAdornmentInfo info = _common.GetAdornmentInfo();
            if (_type.SelectedIndex >= 0)
                info.Type.Value = _types[_type.SelectedIndex];
            for (int i = 0; i < _positions.Count; i++)
            {
                // The buttons were added in _positions order, so control i matches _positions[i].
                // If no button is checked, the old position stays.
                if (((RadioButton)_position.Controls[i]).Checked)
                    info.Position.Value = _positions[i];
            }
            if (_paperUnits.SelectedIndex >= 0)
                info.PaperUnits.Value = _units[_paperUnits.SelectedIndex];
            info.OffsetX.Value = double.Parse(_offsetX.Text, CultureInfo.CurrentCulture);
            info.OffsetY.Value = double.Parse(_offsetY.Text, CultureInfo.CurrentCulture);
            return true;
        }
    }
}
