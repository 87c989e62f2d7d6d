/*
 * Drives the modal adornment dialogs as a user would, through the AsUser, Field and Click helpers
 * of DialogUser. The handlers passed to AsUser are written for the dialogs in the order they open:
 * each one sets controls by field name and clicks a button. The tests then check what
 * Module1.Adornments keeps for each map window id. The first test also checks that the settings of
 * one new adornment become the starting values of the next. The last test drives AdornmentView
 * directly with ShowDialog and a Shown handler.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using Xunit;
using static Tests.App006.DialogUser;

namespace Tests.App006
{
    // The map adornment dialogs (WinForms, shown modally) with a user that fills them in.
    public class AdornmentTests
    {
        [Fact]
        public void TheScaleBarTheUserSetsUpReachesTheMapWindowAndIsKeptForTheSession()
        {
            // Module1.Adornments is static and shared between tests, so it is cleared first.
            Module1.Adornments.Clear();
            // Map window 5, adornment type 0: the type dialog opens first and the scale bar dialog
            // second.
            AsUser(() => AdornmentManager.GetInstance().CreateAdornment(5L, 0),
                types =>
                {
                    Assert.IsType<AdornmentView>(types);
                    Field<RadioButton>(types, "Position0").Checked = true;
                    // Numbers are written with the current culture's ToString, so the text the
                    // dialog parses matches what a user there would type.
                    Field<TextBox>(types, "OffsetX").Text = (0.5).ToString();
                    Field<ComboBox>(types, "PaperUnits").SelectedIndex = 1;
                    Click(types, "OK");
                },
                scaleBar =>
                {
                    Assert.IsType<ScaleBarView>(scaleBar);
                    Field<ComboBox>(scaleBar, "BarStyle").SelectedIndex = 2;
                    Field<TextBox>(scaleBar, "BarLength").Text = (2.25).ToString();
                    Click(scaleBar, "OK");
                });

            // Single requires exactly one adornment to be kept for window 5.
            var bar = Module1.Adornments[5L].Single();
            Assert.Equal(0, bar.Type);
            Assert.Equal(0, bar.Position);
            Assert.Equal(0.5, bar.OffsetX);
            Assert.Equal(1, bar.PaperUnits);
            Assert.Equal(2, bar.BarStyle);
            Assert.Equal(2.25, bar.BarLength);

            // The next new adornment, in another map, starts from what was kept for the session.
            AsUser(() => AdornmentManager.GetInstance().CreateAdornment(6L, 0),
                types =>
                {
                    Assert.True(Field<RadioButton>(types, "Position0").Checked);
                    // The offset is expected with two decimals, so 0.5 comes back as 0.50 in the
                    // current culture.
                    Assert.Equal((0.5).ToString("F2"), Field<TextBox>(types, "OffsetX").Text);
                    Click(types, "OK");
                },
                scaleBar =>
                {
                    Assert.Equal(2, Field<ComboBox>(scaleBar, "BarStyle").SelectedIndex);
                    // Cancel on the scale bar is expected to keep nothing for window 6.
                    Click(scaleBar, "Cancel");
                });
            Assert.False(Module1.Adornments.ContainsKey(6L));
        }

        [Fact]
        public void BackFromTheScaleBarReturnsToTheTypeDialogWithTheEditsAndAWrongNumberKeepsItOpen()
        {
            Module1.Adornments.Clear();
            AsUser(() => AdornmentManager.GetInstance().CreateAdornment(7L, 0),
                types => Click(types, "OK"),
                scaleBar =>
                {
                    // A length that does not parse is expected to keep the dialog open after OK,
                    // which is checked through Visible.
                    Field<TextBox>(scaleBar, "BarLength").Text = "x";
                    Click(scaleBar, "OK");
                    Assert.True(scaleBar.Visible);
                    Field<TextBox>(scaleBar, "BarLength").Text = (3.5).ToString();
                    // Back returns to the type dialog, and the 3.5 typed before it is expected to
                    // show again when the scale bar reopens.
                    Click(scaleBar, "Back");
                },
                types =>
                {
                    Assert.IsType<AdornmentView>(types);
                    Click(types, "OK");
                },
                scaleBar =>
                {
                    Assert.Equal((3.5).ToString("F2"), Field<TextBox>(scaleBar, "BarLength").Text);
                    Click(scaleBar, "OK");
                });
            Assert.Equal(3.5, Module1.Adornments[7L].Single().BarLength);
        }

        // The settings round trip through the type dialog: shown, edited, kept on OK, untouched on Cancel.
        [Fact]
        public void TheTypeDialogShowsTheSettingsAndKeepsTheEditsOnlyOnOK()
        {
            // With IsEditMode set, the view is expected to have no Save control.
            var info = new CommonAdornmentInfo((UIntPtr)9) { IsEditMode = true };
            info.Position.Value = 2;
            info.OffsetY.Value = 0.75;
            // Reset is called after the values are set, and the test then expects Dirty to stay
            // false through Cancel and to turn true only after OK.
            info.Reset();
            using (var view = new AdornmentView(new CommonAdornmentController(info)))
            {
                // The Shown handler runs while ShowDialog is in its modal loop, so the edits and
                // the click happen inside the dialog and ShowDialog returns the result of the
                // button clicked.
                view.Shown += (sender, e) =>
                {
                    Assert.True(Field<RadioButton>(view, "Position2").Checked);
                    Assert.Equal((0.75).ToString("F2"), Field<TextBox>(view, "OffsetY").Text);
                    Assert.Empty(view.Controls.Find("Save", true));
                    Field<RadioButton>(view, "Position6").Checked = true;
                    Click(view, "Cancel");
                };
                Assert.Equal(DialogResult.Cancel, view.ShowDialog());
            }
            // Cancel is expected to discard the Position6 choice.
            Assert.Equal(2, info.Position.Value);
            Assert.False(info.Dirty);

            using (var view = new AdornmentView(new CommonAdornmentController(info)))
            {
                view.Shown += (sender, e) =>
                {
                    Field<RadioButton>(view, "Position6").Checked = true;
                    Field<TextBox>(view, "OffsetY").Text = (1.25).ToString();
                    Click(view, "OK");
                };
                Assert.Equal(DialogResult.OK, view.ShowDialog());
            }
            Assert.Equal(6, info.Position.Value);
            Assert.Equal(1.25, info.OffsetY.Value);
            Assert.True(info.Dirty);
        }
    }
}
