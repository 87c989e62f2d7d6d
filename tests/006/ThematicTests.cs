/*
 * Tests ThematicController against the themes in Module1.Themes, a static list of (window, layer,
 * theme) tuples that the controller's calls read and change. For each test, the constructor adds a
 * range theme on layer 4 and a type 9 theme on layer 3 of window 31. Dispose clears the list so no
 * theme carries over into the next test. The asserts read the theme objects' fields directly to
 * see what each controller call changed.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using Xunit;

namespace Tests.App006
{
    // The thematic ribbon's controller over a core that keeps a range theme on layer 4 and another
    // theme (here used as a pie and a dot density theme) on layer 3 of MapBasic window 31.
    public class ThematicTests : IDisposable
    {
        readonly Module1.Theme _range = new Module1.Theme { Type = (int)TeltaTro.MelsaNex.Interop.ThemeType.THM_RANGE };
        /// <summary>
        /// DotSize starts at 1 so the dot density test can see it stay at 1 and then rise to 2.
        /// </summary>
        readonly Module1.Theme _other = new Module1.Theme { Type = 9, DotSize = 1 };
        readonly ThematicController _controller = new ThematicController();

        public ThematicTests()
        {
            Module1.Themes.Add(Tuple.Create(31, 4, _range));
            Module1.Themes.Add(Tuple.Create(31, 3, _other));
        }

        public void Dispose()
        {
            Module1.Themes.Clear();
        }

        [Fact]
        public void TheThemeOfALayerAndItsModelComeFromTheCore()
        {
            Assert.Equal(ThemeType.Range, _controller.GetThemeType(31, 4));
            // Layer 5 has no theme, so both lookups give null.
            Assert.Null(_controller.GetThemeType(31, 5));
            Assert.Equal(ThemeType.Range, _controller.GetThemeModel(31, 4, true).ThematicType);
            Assert.Null(_controller.GetThemeModel(31, 5, true));
            // The new range count lands on the _range object itself, so it can be asserted there.
            Assert.True(_controller.ThemeRangeSetNumberofRanges(31, 4, 7));
            Assert.Equal(7, _range.Ranges);
            // Each rescan is counted on the theme: one call gives one recalculation.
            Assert.True(_controller.ThemeRescanData(31, 4));
            Assert.Equal(1, _range.Recalculations);
        }

        // The setters write only a value that differs, and say whether they changed the theme.
        [Fact]
        public void SettersChangeTheThemeOnlyWhenTheValueDiffers()
        {
            // The first call changes the value and returns true; the same value again returns
            // false because nothing changed.
            Assert.True(_controller.ThemePieSetHalfPie(31, 3, 1));
            Assert.False(_controller.ThemePieSetHalfPie(31, 3, 1));
            Assert.True(_controller.ThemePieSetClockwise(31, 3, true));
            Assert.False(_controller.ThemePieSetClockwise(31, 3, true));
            _controller.ThemePieGetClockwise(31, 3, out bool clockwise);
            Assert.True(clockwise);
            // Layer 5 has no theme, so the setter returns false.
            Assert.False(_controller.ThemePieSetStartAngle(31, 5, 90));

            Assert.True(_controller.ThemeDotDensitySetSizeAndValueAtMaxSize(31, 3, 1, 2.5));
            Assert.False(_controller.ThemeDotDensitySetSizeAndValueAtMaxSize(31, 3, 1, 2.5));
            Assert.Equal(2.5, _other.ValuePerDot);
        }

        [Fact]
        public void RoundDotsAreAtLeastTwoInSizeAndOnlyRangeAndIndividualValueThemesHaveAnApplyAttribute()
        {
            // Passing true leaves DotSize at 1; passing false raises it to 2, the least size
            // asserted for round dots.
            Assert.True(_controller.ThemeDotDensitySetChartTypeMethod(31, 3, true));
            Assert.Equal(1, _other.DotSize);
            Assert.True(_controller.ThemeDotDensitySetChartTypeMethod(31, 3, false));
            Assert.Equal(2, _other.DotSize);

            Assert.True(_controller.ThemeValueSetApplyAttribute(31, 4, 3));
            Assert.False(_controller.ThemeValueSetApplyAttribute(31, 4, 3));
            _controller.ThemeValueGetApplyAttribute(31, 4, out int applyAttr);
            Assert.Equal(3, applyAttr);
            // Layer 3 holds the non-range theme, so setting the apply attribute fails, and reading
            // it gives 0.
            Assert.False(_controller.ThemeValueSetApplyAttribute(31, 3, 3));
            _controller.ThemeValueGetApplyAttribute(31, 3, out applyAttr);
            Assert.Equal(0, applyAttr);
        }

        // The layer control's model of window 31 (its pane, a WPF view, is not made): only the
        // layer asked for gives its theme; one the map does not have gives none.
        [Fact]
        public void ALayerTheMapDoesNotHaveHasNoThemeOfAnotherLayer()
        {
            var map = new MapDefinition((UIntPtr)31);
            map.Layers.Add(new LayerDefinition((UIntPtr)31, 4, LayerType.Table, "States", null, null)
                { ThemeDefinition = new ThemeDefinition(ThemeType.Range, _controller.GetThemeModel(31, 4, true)) });
            // The controller is created without running its constructor, and its private _viewInfo
            // field is filled by reflection, so ViewInfo has a map list to add to.
            var lc = (LcController)FormatterServices.GetUninitializedObject(typeof(LcController));
            typeof(LcController).GetField("_viewInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lc, new LcViewInfo());
            lc.ViewInfo.Maps.Add(map);
            // The controller is registered globally, so the finally block must clear it or later
            // tests would see this map.
            DialogControllers.LayerControlController = lc;
            try
            {
                Assert.True(_controller.IsValidThematicLayer(31, 4, out _, out ThemeType type, out _, out _));
                Assert.Equal(ThemeType.Range, type);
                // Layer 5 is not among the map's layers, so the check fails and reports no model.
                Assert.False(_controller.IsValidThematicLayer(31, 5, out _, out _, out bool hasModel, out _));
                Assert.False(hasModel);
                Assert.Null(_controller.GetThemeModel(31, 5, false));
            }
            finally
            {
                DialogControllers.LayerControlController = null;
            }
        }
    }
}
