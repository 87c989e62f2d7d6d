// Stand-in for the raster engine's driver table (TeltaTro.RasterEngine.IO): the formats the tree
// names, with their capabilities; only the members the tree calls. It reads and writes no raster.
namespace TeltaTro.RasterEngine.IO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>What a raster format driver can read and write.</summary>
    public interface IRasterCapabilities
    {
        string UniqueID { get; }

        string Name { get; }

        /// <summary>The format's main file extension, with its dot (".tif").</summary>
        string Extension { get; }

        /// <summary>All its extensions, ';'-separated (".a;.b").</summary>
        string ExtensionList { get; }

        bool SupportsCreate { get; }

        bool SupportsContinuousField { get; }

        bool SupportsClassifiedField { get; }

        bool SupportsImageField { get; }

        bool SupportsImagePaletteField { get; }

        bool SupportsMultipleField { get; }

        bool SupportsMultipleBand { get; }
    }

    /// <summary>A raster format driver.</summary>
    public class RasterDriver
    {
        internal RasterDriver(IRasterCapabilities capabilities)
        {
            Capabilities = capabilities;
        }

        public IRasterCapabilities Capabilities { get; private set; }
    }

    /// <summary>The engine's drivers, in a fixed order.</summary>
    public static class RasterDriverUtil
    {
        static readonly IList<RasterDriver> _drivers = new List<RasterDriver>
        {
            Driver("MI_MRR", "Multi Resolution Raster", ".mrr", true, true, true, true, true, true, true),
            Driver("MI_VerticalMapper_GRD", "VerticalMapper Numeric Grid", ".grd", true, true, false, false, false, false, false),
            Driver("MI_VerticalMapper_GRC", "VerticalMapper Classified Grid", ".grc", true, false, true, false, false, false, false),
            Driver("MI_ESRI_ASCII_GRD", "ESRI ASCII Grid", ".asc", true, true, false, false, false, false, false),
            Driver("MI_ESRI_Float_GRD", "ESRI Float Grid", ".flt", true, true, false, false, false, false, false),
            Driver("MI_BandInterleaved_BIL", "BandInterleaved (BIL)", ".bil", true, true, false, true, false, false, true),
            Driver("MI_BandInterleaved_BIP", "BandInterleaved (BIP)", ".bip", true, true, false, true, false, false, true),
            Driver("MI_BandInterleaved_BSQ", "BandInterleaved (BSQ)", ".bsq", true, true, false, true, false, false, true),
            Driver("MI_ERMapper_ERS_GRD", "ERMapper ERS Grid", ".ers", true, true, false, true, false, false, true),
            Driver("MI_GeoTiff_IMG", "GeoTiff Image", ".tif", true, true, false, true, true, false, true),
            Driver("MI_USGS_POTENT_GRD", "USGS POTENT Grid", ".usg", false, true, false, false, false, false, false),
        }.AsReadOnly();

        public static IList<RasterDriver> Drivers
        {
            get { return _drivers; }
        }

        public static uint GetDriverCount()
        {
            return (uint)_drivers.Count;
        }

        public static IRasterCapabilities GetDriverCapabilities(uint index)
        {
            return _drivers[(int)index].Capabilities;
        }

        public static IRasterCapabilities GetDriverCapabilities(string driverId)
        {
            var driver = _drivers.FirstOrDefault(d => d.Capabilities.UniqueID == driverId);
            if (driver == null)
                throw new ArgumentException("No raster driver " + driverId, "driverId");
            return driver.Capabilities;
        }

        static RasterDriver Driver(string id, string name, string extension, bool create, bool continuous, bool classified,
            bool image, bool imagePalette, bool multipleField, bool multipleBand)
        {
            return new RasterDriver(new Capabilities
            {
                UniqueID = id, Name = name, Extension = extension, ExtensionList = extension,
                SupportsCreate = create, SupportsContinuousField = continuous, SupportsClassifiedField = classified,
                SupportsImageField = image, SupportsImagePaletteField = imagePalette,
                SupportsMultipleField = multipleField, SupportsMultipleBand = multipleBand,
            });
        }

        class Capabilities : IRasterCapabilities
        {
            public string UniqueID { get; set; }
            public string Name { get; set; }
            public string Extension { get; set; }
            public string ExtensionList { get; set; }
            public bool SupportsCreate { get; set; }
            public bool SupportsContinuousField { get; set; }
            public bool SupportsClassifiedField { get; set; }
            public bool SupportsImageField { get; set; }
            public bool SupportsImagePaletteField { get; set; }
            public bool SupportsMultipleField { get; set; }
            public bool SupportsMultipleBand { get; set; }
        }
    }
}
