/*
 * Checks the unit helpers: paper-unit conversion, degrees, minutes and seconds, stepped rounding,
 * and the map between core unit codes and PaperUnits. It also covers a sortable observable
 * collection, a flag kept in the environment and the parsing of style clauses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Base;
using Xunit;

namespace Tests.Mibase
{
    public class UnitConversionTests
    {
        [Fact]
        public void ConvertsPaperUnitsThroughInches()
        {
            // 10 cm is 3.937 inches, and at 72 points per inch that is 283.4646 points to four
            // places.
            Assert.Equal(283.4646, UnitConversion.ConvertUnits(10, PaperUnits.Centimeters, PaperUnits.Points), 4);
            Assert.Equal(96, UnitConversion.ConvertUnits(1, PaperUnits.Inches, PaperUnits.Pixels), 9);
            Assert.Equal(1, UnitConversion.ConvertUnits(6, PaperUnits.Picas, PaperUnits.Inches), 9);
            // 96 pixels make one inch, which is 25.4 millimetres.
            Assert.Equal(25.4, UnitConversion.ConvertUnits(96, PaperUnits.Pixels, PaperUnits.Millimeters), 9);

            var v = new DimensionedValue { Value = 2.54, Units = PaperUnits.Centimeters };
            // Both Value and Units of the same object change.
            UnitConversion.ConvertUnitsInPlace(v, PaperUnits.Inches);
            Assert.Equal(PaperUnits.Inches, v.Units);
            Assert.Equal(1, v.Value, 9);
        }

        [Fact]
        public void SplitsAndJoinsDegreesMinutesSeconds()
        {
            // 10.505 degrees = 10 deg 30 min 18 s
            Assert.Equal(10, UnitConversion.ConvertToDegrees(10.505));
            // 0.505 degrees is 30.3 minutes, which truncates to 30.
            Assert.Equal(30, UnitConversion.ConvertToMinutes(10.505));
            // The remaining 0.3 minutes is 18 seconds.
            Assert.Equal(18, UnitConversion.ConvertToSeconds(10.505, 3, 0));
            // 10 + 30/60 + 36/3600 = 10.51.
            Assert.Equal(10.51, UnitConversion.ConvertToDecimalDegrees(10, 30, 36), 9);
        }

        [Fact]
        public void MinutesAreTruncatedNotRounded()
        {
            // 10.51 degrees = 10 deg 30.6 min = 10 deg 30 min 36 s
            Assert.Equal(30, UnitConversion.ConvertToMinutes(10.51));
            // The 0.6 minutes left after truncation is 36 seconds.
            Assert.Equal(36, UnitConversion.ConvertToSeconds(10.51, 3, 0));
        }

        [Fact]
        public void MiRoundRoundsHalvesUp()
        {
            Assert.Equal(3, UnitConversion.mi_round(2.5, 1));
            // -2.5 going to -2 shows that halves round toward positive infinity, not away from
            // zero.
            Assert.Equal(-2, UnitConversion.mi_round(-2.5, 1));
            // 1234 is 12.34 steps of 100, which rounds to 12 steps, or 1200.
            Assert.Equal(1200, UnitConversion.mi_round(1234, 100));
            // A step of 0 leaves the value unchanged.
            Assert.Equal(1.234, UnitConversion.mi_round(1.234, 0));
        }
    }

    public class OnScreenUnitTests
    {
        [Fact]
        public void MapsCoreUnitCodesBothWays()
        {
            foreach (var code in new short[] { 2, 5, 6, 11, 12 })
                Assert.Equal(code, OnScreenUnit.FindCoreEnumValueByUnitType(OnScreenUnit.FindUnitTypeByCoreEnumValue(code)));
            Assert.Equal(PaperUnits.Centimeters, OnScreenUnit.FindUnitTypeByCoreEnumValue(6));
            // 0 is expected to give Inches, though it is not among the round-tripped codes.
            Assert.Equal(PaperUnits.Inches, OnScreenUnit.FindUnitTypeByCoreEnumValue(0));
            // Pixels has a core code, yet FindUnitType below finds no named entry for it.
            Assert.Equal(2, OnScreenUnit.FindCoreEnumValueByUnitType(PaperUnits.Pixels));
        }

        [Fact]
        public void ListsUnitsWithDisplayNamesFromResources()
        {
            Assert.Equal(5, OnScreenUnit.PaperUnitList.Count);
            Assert.All(OnScreenUnit.PaperUnitList, u => Assert.False(string.IsNullOrEmpty(u.DisplayName)));
            var cm = OnScreenUnit.FindUnitType(PaperUnits.Centimeters);
            Assert.Equal("cm", cm.MbString);
            Assert.Equal(mibase.Properties.Resources.PaperUnit_Centimeter_Display_Value, cm.DisplayName);
            Assert.Null(OnScreenUnit.FindUnitType(PaperUnits.Pixels));
        }
    }

    public class BaseHelperTests
    {
        [Fact]
        public void SortableCollectionSortsInPlace()
        {
            var c = new SortableObservableCollection<string>(new List<string> { "b", "c", "a" });
            int events = 0;
            // Counting events shows the sort is reported through CollectionChanged; the test
            // checks only that some were raised.
            c.CollectionChanged += (s, e) => events++;
            c.Sort(x => x, ListSortDirection.Ascending);
            Assert.Equal(new[] { "a", "b", "c" }, c.ToArray());
            Assert.True(events > 0);
            c.Sort(x => x, ListSortDirection.Descending);
            Assert.Equal(new[] { "c", "b", "a" }, c.ToArray());
            // The comparer overload sorts by the key with the given comparer instead of a
            // direction.
            c.Sort(x => x, StringComparer.Ordinal);
            Assert.Equal(new[] { "a", "b", "c" }, c.ToArray());
        }

        [Fact]
        public void SortableCollectionSortsDuplicates()
        {
            var c = new SortableObservableCollection<string>(new List<string> { "b", "a", "b", "a" });
            c.Sort(x => x, ListSortDirection.Ascending);
            Assert.Equal(new[] { "a", "a", "b", "b" }, c.ToArray());
        }

        [Fact]
        public void EnglishFlagLivesInTheProcessEnvironment()
        {
            GlobalEnvironmentVariableProcessor.IsEnglishMiPro(true);
            Assert.True(GlobalEnvironmentVariableProcessor.IsEnglishMiPro());
            // The setter writes the flag into the process environment as the text "true".
            Assert.Equal("true", Environment.GetEnvironmentVariable("IsEnglishMiPro"));
            GlobalEnvironmentVariableProcessor.IsEnglishMiPro(false);
            Assert.False(GlobalEnvironmentVariableProcessor.IsEnglishMiPro());
        }

        [Fact]
        public void ParsesMapBasicStyleClauses()
        {
            // Values are split on the commas inside the parentheses and keep the space that
            // followed each comma.
            Assert.Equal(new[] { "1", " 2", " 16711680" }, WpfHelper.GetMbStyleClauseValues("Pen (1, 2, 16711680)"));
            // A null clause gives three null entries rather than an empty array.
            Assert.Equal(new string[3], WpfHelper.GetMbStyleClauseValues(null));
            Assert.Equal("3.14", WpfHelper.DoubleToMbString(3.14159, 2));
            // 12 points at 72 per inch is 1/6 inch, and at 96 pixels per inch that is 16.
            Assert.Equal(16, WpfHelper.PointsToWpfPixels(12), 9);
        }
    }
}
