/*
 * Tests layout-designer helpers. LayoutSymbols applies a pattern info or an angle to a symbol
 * frame's properties and returns whether anything changed. A pattern of the other kind, a null
 * pattern or a null frame leaves the properties untouched. UndoActivation follows the LayoutUndo
 * app setting, so each case reads it from a fresh AppDomain with its own config file.
 * GridSizeHelper's units and presets are checked against OnScreenUnit and WPF pixels, and
 * SnapRules' alignment and even distribution are traced with numbers.
 */
using System;
using System.IO;
using System.Windows;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;
using TeltaTro.MelsaNex.Controls.Layout.UndoRedo;
using Xunit;

namespace Tests.LayoutDesigner
{
    public class LayoutSymbolsTests
    {
        /// <summary>
        /// Minimal frame whose Properties object the tests inspect after each call; the other
        /// members stay unset.
        /// </summary>
        private class SymbolFrame : ISymbolFrameControl
        {
            public SymbolProperties Properties { get; set; }
            public double SymbolWidth { get; set; }
            public double SymbolHeight { get; set; }
            public ISwatchDrawing SymbolDrawing { get; set; }
        }

        [Fact]
        public void PatternInfoUpdatesATrueTypeSymbolOnceAndOnlyWhenItChanges()
        {
            var properties = new TTFSymbolProperties();
            var frame = new SymbolFrame { Properties = properties };
            var info = new TTFSymbolPatternInfo { Background = SymbolBackgroundType.Halo, Bold = true, DropShadow = true };

            // The first application returns true and copies the background, Bold, and DropShadow
            // into SymbolInfo.Shadow.
            Assert.True(LayoutSymbols.UpdateSymbolPatternInfo(frame, info));
            Assert.Equal(SymbolBackgroundType.Halo, properties.Background);
            Assert.True(properties.SymbolInfo.Bold);
            Assert.True(properties.SymbolInfo.Shadow);
            // The same pattern again changes nothing.
            Assert.False(LayoutSymbols.UpdateSymbolPatternInfo(frame, info));
        }

        [Fact]
        public void PatternInfoUpdatesAUserSymbolWithDisableApplyColorKeptAsExtended()
        {
            var properties = new EFFSymbolProperties { ApplyColor = true };
            var frame = new SymbolFrame { Properties = properties };
            var info = new CustomSymbolPatternInfo { ApplyColor = true, DisableApplyColor = true, ShowBackground = true, DisplayAtActualSize = true };

            // DisableApplyColor shows up as Extended and DisplayAtActualSize as RenderNativeSize
            // on the EFF properties.
            Assert.True(LayoutSymbols.UpdateSymbolPatternInfo(frame, info));
            Assert.True(properties.Extended);
            Assert.True(properties.ShowBackground);
            Assert.True(properties.RenderNativeSize);
        }

        [Fact]
        public void PatternInfoOfAnotherKindOrNothingLeavesTheSymbolAlone()
        {
            var properties = new TTFSymbolProperties();
            var frame = new SymbolFrame { Properties = properties };

            Assert.False(LayoutSymbols.UpdateSymbolPatternInfo(frame, new CustomSymbolPatternInfo { ShowBackground = true }));
            Assert.False(LayoutSymbols.UpdateSymbolPatternInfo(frame, null));
            Assert.False(LayoutSymbols.UpdateSymbolPatternInfo(null, new TTFSymbolPatternInfo { Bold = true }));
            // Comparing with a fresh instance relies on value equality of the properties, so it
            // proves that none of the three calls touched them.
            Assert.Equal(new TTFSymbolProperties(), properties);
        }

        [Fact]
        public void OnlyTrueTypeSymbolsTakeAnAngle()
        {
            var trueType = new SymbolFrame { Properties = new TTFSymbolProperties { Angle = 10 } };
            Assert.True(LayoutSymbols.UpdateSymbolPropertiesAngle(trueType, 45));
            Assert.Equal(45, ((TTFSymbolProperties)trueType.Properties).Angle);
            // Setting the angle the symbol already has reports no change.
            Assert.False(LayoutSymbols.UpdateSymbolPropertiesAngle(trueType, 45));
            // EFF properties refuse an angle.
            Assert.False(LayoutSymbols.UpdateSymbolPropertiesAngle(new SymbolFrame { Properties = new EFFSymbolProperties() }, 45));
        }

        [Fact]
        public void AClonedSymbolStyleIsEqualButIndependent()
        {
            // Undo keeps a clone of the style from before a change made in place.
            var properties = new TTFSymbolProperties { Angle = 30, SymbolInfo = { Bold = true } };
            var clone = (TTFSymbolProperties)properties.Clone();
            Assert.Equal(properties, clone);
            properties.SymbolInfo.Shadow = true;
            // The clone's SymbolInfo is a separate object, so editing the original leaves it
            // unchanged, and equality compares SymbolInfo by content.
            Assert.False(clone.SymbolInfo.Shadow);
            Assert.NotEqual(properties, clone);
        }
    }

    public class UndoActivationTests
    {
        /// <summary>
        /// A MarshalByRefObject, so IsActive is evaluated inside the new domain against that
        /// domain's config, and only the bool comes back.
        /// </summary>
        public class ConfiguredDomain : MarshalByRefObject
        {
            public bool IsActive => UndoActivation.IsActive;
        }

        /// <summary>
        /// Writes a config holding the given appSettings into a unique temp folder, then reads
        /// UndoActivation.IsActive from a new AppDomain that uses that config.
        /// </summary>
        private static bool IsActiveWith(string appSettings)
        {
            var dir = Path.Combine(Path.GetTempPath(), "UndoActivation" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var config = Path.Combine(dir, "app.config");
            File.WriteAllText(config, "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
            // ApplicationBase stays the current one so that the test assembly can be loaded into
            // the new domain.
            var domain = AppDomain.CreateDomain("UndoActivation", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                var reader = (ConfiguredDomain)domain.CreateInstanceAndUnwrap(typeof(ConfiguredDomain).Assembly.FullName, typeof(ConfiguredDomain).FullName);
                return reader.IsActive;
            }
            finally
            {
                // Unloading in finally keeps a failed read from leaving the domain behind.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void LayoutUndoIsOnUnlessTheSettingSaysOtherwise()
        {
            // No setting means on, and TRUE counts regardless of case; both false and no turn undo
            // off.
            Assert.True(IsActiveWith(string.Empty));
            Assert.True(IsActiveWith("<add key=\"LayoutUndo\" value=\"TRUE\"/>"));
            Assert.False(IsActiveWith("<add key=\"LayoutUndo\" value=\"false\"/>"));
            Assert.False(IsActiveWith("<add key=\"LayoutUndo\" value=\"no\"/>"));
        }
    }

    public class LayoutRulesTests
    {
        [Fact]
        public void GridUnitsAreTheHostUnitCodesThePaperUnitConversionReads()
        {
            // SetGridSize converts a size given in a grid unit through the unit's host code.
            Assert.Equal(PaperUnits.Inches, OnScreenUnit.FindUnitTypeByCoreEnumValue((short)GridSizeHelper.GridUnit.Inches));
            Assert.Equal(PaperUnits.Millimeters, OnScreenUnit.FindUnitTypeByCoreEnumValue((short)GridSizeHelper.GridUnit.Millimeters));
            Assert.Equal(PaperUnits.Centimeters, OnScreenUnit.FindUnitTypeByCoreEnumValue((short)GridSizeHelper.GridUnit.Centimeters));
            Assert.Equal(PaperUnits.Points, OnScreenUnit.FindUnitTypeByCoreEnumValue((short)GridSizeHelper.GridUnit.Points));
            Assert.Equal(PaperUnits.Picas, OnScreenUnit.FindUnitTypeByCoreEnumValue((short)GridSizeHelper.GridUnit.Picas));
        }

        [Fact]
        public void TheDefaultGridIsTheQuarterInchAndEachUnitHasItsPresetsInPixels()
        {
            // 25 WPF pixels, the view's initial grid, is nearest to the 1/4 inch preset.
            int index = GridSizeHelper.GetClosestGridSizeIndex(25, GridSizeHelper.GridUnit.Inches);
            // Given 25 pixels, the nearest Inches preset is 0.25 in.
            Assert.Equal(0.25, GridSizeHelper.GetGridSizeInPaperUnit(GridSizeHelper.GridUnit.Inches, index));
            // At 96 WPF pixels per inch, 0.25 in is 24 pixels.
            Assert.Equal(24, GridSizeHelper.GetGridSize(GridSizeHelper.GridUnit.Inches, index), 6);
            // Points preset 6 measures one inch, which is 72 points.
            Assert.Equal(WpfHelper.InchesToWpfPixels(1), GridSizeHelper.GetGridSize(GridSizeHelper.GridUnit.Points, 6), 6);
            // The custom slot after the presets has no preset.
            Assert.Equal(string.Empty, GridSizeHelper.GetGridSizeString(GridSizeHelper.GridUnit.Inches, GridSizeHelper.GetGridSizeCount(GridSizeHelper.GridUnit.Inches), "in"));
        }

        [Fact]
        public void AlignmentUsesTheOutermostEdgeOrTheMiddleOfTheSelection()
        {
            // The union of the boxes spans x from 10 to 120 and y from 5 to 60.
            var boxes = new[] { new Rect(10, 20, 30, 40), new Rect(100, 5, 20, 10) };
            Assert.Equal(10, SnapRules.AlignmentLine(boxes, SnapDirection.Left));
            Assert.Equal(120, SnapRules.AlignmentLine(boxes, SnapDirection.Right));
            Assert.Equal(5, SnapRules.AlignmentLine(boxes, SnapDirection.Top));
            Assert.Equal(60, SnapRules.AlignmentLine(boxes, SnapDirection.Bottom));
            // Center is the horizontal middle, (10 + 120) / 2 = 65; Middle is the vertical one, (5
            // + 60) / 2 = 32.5.
            Assert.Equal(65, SnapRules.AlignmentLine(boxes, SnapDirection.Center));
            Assert.Equal(32.5, SnapRules.AlignmentLine(boxes, SnapDirection.Middle));
            // With no boxes there is no line, which comes back as NaN.
            Assert.True(double.IsNaN(SnapRules.AlignmentLine(new Rect[0], SnapDirection.Left)));
        }

        [Fact]
        public void DistributionSpacesItemsEvenlyInTheOrderTheyLie()
        {
            // Three items 10 wide, given out of order, spread over 0..100: gaps of 35.
            Assert.Equal(new[] { 90.0, 0, 45 }, SnapRules.DistributeEvenly(new[] { 80.0, 5, 30 }, new[] { 10.0, 10, 10 }, 0, 100));
            // Items that do not fit overlap evenly.
            Assert.Equal(new[] { 0.0, 5 }, SnapRules.DistributeEvenly(new[] { 0.0, 1 }, new[] { 10.0, 10 }, 0, 15));
            // A single item keeps its position.
            Assert.Equal(new[] { 7.0 }, SnapRules.DistributeEvenly(new[] { 7.0 }, new[] { 10.0 }, 0, 100));
        }
    }
}
