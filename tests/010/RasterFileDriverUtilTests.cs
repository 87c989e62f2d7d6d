/*
 * These tests check how RasterFileDriverUtil maps file extensions, driver ids, display names and
 * file types, and how it builds the "label|pattern|label|pattern" filter strings for file dialogs.
 * Entries splits a filter into label and pattern pairs and fails if the number of parts is odd.
 * Read filters are expected to open with an "All Raster Formats" entry that joins each matching
 * driver's pattern, list one entry per driver, and end with a TeltaTro Table entry. Write filters
 * are expected to have one entry per driver returned, in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Helpers;
using Xunit;

namespace Tests.RasterHelpers
{
    public class RasterFileDriverUtilTests
    {
        [Fact]
        public void FileExtensionGivesTheDriverAndTheDriverItsName()
        {
            Assert.Equal("MI_GeoTiff_IMG", RasterFileDriverUtil.GetDriverName("C:\\data\\DEM.TIF"));
            Assert.Equal("MI_MRR", RasterFileDriverUtil.GetDriverName("dem.xyz"));
            // Assert.Throws demands exactly System.Exception, not a subclass, for an empty path.
            Assert.Throws<Exception>(() => RasterFileDriverUtil.GetDriverName(""));
            Assert.Equal("GeoTiff Image", RasterFileDriverUtil.GetDriverNameFromDriverId("MI_GeoTiff_IMG"));
            // A driver id with no known name is expected to come back unchanged.
            Assert.Equal("MI_Unknown", RasterFileDriverUtil.GetDriverNameFromDriverId("MI_Unknown"));
            Assert.Equal(".tif", RasterFileDriverUtil.GetFileTypeFromDriver("MI_GeoTiff_IMG"));
            Assert.True(RasterFileDriverUtil.IsExtensionValid("dem.ASC"));
            Assert.True(RasterFileDriverUtil.IsExtensionValid("roads.tab"));
            Assert.False(RasterFileDriverUtil.IsExtensionValid("dem.xyz"));
        }

        static IList<string[]> Entries(string filter)
        {
            // For example, "A|*.a|B|*.b" splits into four parts and gives [A, *.a] and [B, *.b];
            // Split keeps empty parts, so an empty pattern still holds its place in a pair.
            var parts = filter.Split('|');
            Assert.Equal(0, parts.Length % 2);
            return Enumerable.Range(0, parts.Length / 2).Select(i => new[] { parts[2 * i], parts[2 * i + 1] }).ToList();
        }

        [Fact]
        public void ReadFilterListsAllFormatsThenEachThenTables()
        {
            RasterFileDriverUtil.GetAllReadFormatsDrivers(new List<RasterFieldType> { RasterFieldType.Classified }, out var filter);

            var entries = Entries(filter);
            Assert.Equal(new[] { "All Raster Formats (*.grc;*.mrr)", "*.grc;*.mrr" }, entries.First());
            Assert.Equal(new[] { "TeltaTro Table (*.tab)", "*.tab" }, entries.Last());
            // Only the classified-field drivers for .grc and .mrr are expected; the test sorts
            // them by name because the order between the first and last entries is not checked.
            Assert.Equal(new[] { "Multi Resolution Raster (*.mrr)", "VerticalMapper Classified Grid (*.grc)" },
                entries.Skip(1).Take(entries.Count - 2).Select(e => e[0]).OrderBy(n => n));
        }

        [Fact]
        public void ReadFilterWithNoMatchingDriverPairsEachLabelWithAPattern()
        {
            // With no field types, no driver matches, so the "All" entry has an empty pattern and
            // only the two fixed entries remain.
            RasterFileDriverUtil.GetAllReadFormatsDrivers(new List<RasterFieldType>(), out var filter);

            var entries = Entries(filter);
            Assert.Equal(new[] { "All Raster Formats ()", "" }, entries.First());
            Assert.Equal(new[] { "TeltaTro Table (*.tab)", "*.tab" }, entries.Last());
            Assert.Equal(2, entries.Count);
        }

        // The filter index the user picks selects the driver at the same index.
        [Fact]
        public void WriteFilterEntriesFollowTheDriversReturned()
        {
            var drivers = RasterFileDriverUtil.GetAllWriteFormatsDrivers(RasterFieldType.Continuous, out var filter, true, FieldBandFilterMode.MultiBand);

            var entries = Entries(filter);
            Assert.NotEmpty(drivers);
            // Equal counts, together with the name check in the loop, tie filter index i to
            // drivers[i].
            Assert.Equal(drivers.Count, entries.Count);
            for (int i = 0; i < drivers.Count; i++)
            {
                var capabilities = drivers[i].Capabilities;
                Assert.True(capabilities.SupportsCreate && capabilities.SupportsContinuousField);
                Assert.True(capabilities.SupportsMultipleBand || capabilities.SupportsMultipleField);
                Assert.StartsWith(capabilities.Name + " (", entries[i][0]);
            }
        }

        [Fact]
        public void SingleBandWriteKeepsDriversWithoutMultipleBands()
        {
            var names = RasterFileDriverUtil.GetAllWriteFormatsDrivers(RasterFieldType.Continuous, out var filter, true, FieldBandFilterMode.SingleBand)
                .Select(d => d.Capabilities.Name).ToList();

            Assert.Contains("ESRI ASCII Grid", names);
            Assert.Contains("GeoTiff Image", names);
        }
    }
}
