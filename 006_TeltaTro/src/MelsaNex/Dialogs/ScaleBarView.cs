/*
 * Fills its fields from the controller's scale bar info. On OK, once the length text passes the
 * common adornment controller's numeric check, it writes the style and length back into that info.
 */
using System.Globalization;
using System.Windows.Forms;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The scale bar dialog: the bar's style and length. OK creates the scale bar through the
    /// controller; Back (Retry) returns to the adornment type dialog with the same settings.
    /// </summary>
    public class ScaleBarView : AdornmentDialog
    {
        private readonly IScaleBarController _controller;
        private readonly ComboBox _barStyle = new ComboBox { Name = "BarStyle", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _barLength = new TextBox { Name = "BarLength" };
        private readonly Label _region = new Label { Name = "RegionStyle", AutoSize = true };

        public ScaleBarView(IScaleBarController controller) : base(controller)
        {
            _controller = controller;
            ScaleBarInfo info = controller.GetScaleBarInfo();
            CommonAdornmentInfo common = info.AdornmentInformation.Value;
            // Adds four items, Style 1 to Style 4, so the item index equals bar style 0 to 3.
            for (short style = 0; style <= 3; style++)
                _barStyle.Items.Add("Style " + (style + 1).ToString(CultureInfo.CurrentCulture));
            _barStyle.SelectedIndex = info.BarStyle.Value;
            _barStyle.SelectedIndexChanged += (sender, e) => ShowRegionStyle();
            _barLength.Text = controller.GetCommonAdornmentController().FormatValue(info.BarLength.Value, common.PaperUnits.Value, 2);
            // Called here because the index above was set before the handler was attached, so the
            // label would otherwise start empty.
            ShowRegionStyle();

            AddRow("Bar style:", _barStyle);
            AddRow("", _region);
            AddRow("Bar length:", _barLength);
            AddButtons(Controller.OnOK);
            AddButton("Back", "< Back", DialogResult.Retry, null);
        }

        private void ShowRegionStyle()
        {
            _region.Text = _controller.IsRegionStyleRequired((short)_barStyle.SelectedIndex) ? "Drawn with a region style" : "Drawn with lines only";
        }

        protected override bool Apply()
        {
            // Returns false before touching the info when the text fails the check, so an invalid
            // length is never stored.
            if (!_controller.GetCommonAdornmentController().VerifyNumericValue(_barLength.Text, false))
                return false;
            ScaleBarInfo info = _controller.GetScaleBarInfo();
            info.BarStyle.Value = (short)_barStyle.SelectedIndex;
            // Parsed with the current culture; in a culture that uses a comma as decimal
            // separator, 1,5 gives 1.5.
            info.BarLength.Value = double.Parse(_barLength.Text, CultureInfo.CurrentCulture);
            return true;
        }
    }
}
