// Stand-in for the raster engine's configuration (TeltaTro.RasterEngine.Common): the user's engine
// preferences as the tree reads them, kept in memory (no preferences file is read or written),
// and the language of the engine's messages. Only the members the tree calls.
namespace TeltaTro.RasterEngine.Common
{
    using System.Collections.Generic;

    /// <summary>The engine's configuration.</summary>
    public static class RasterConfig
    {
        static readonly RasterUserPreferences _preferences = new RasterUserPreferences();

        /// <summary>The user's engine preferences (the same object on each call).</summary>
        public static RasterUserPreferences GetUserPreferences()
        {
            return _preferences;
        }

        /// <summary>The language of the engine's messages, as a two-letter code.</summary>
        public static string ResourceLocale { get; private set; }

        public static void SetResourceLocale(string locale)
        {
            ResourceLocale = locale;
        }
    }

    /// <summary>The user's engine preferences.</summary>
    public class RasterUserPreferences
    {
        public RasterHandlerPreferences Handler { get; } = new RasterHandlerPreferences();

        public RasterCommonPreferences Common { get; } = new RasterCommonPreferences();
    }

    /// <summary>The preferences of the engine's raster handlers.</summary>
    public class RasterHandlerPreferences
    {
        public GdalFormatPreferences GdalFormats { get; } = new GdalFormatPreferences();
    }

    /// <summary>The formats the engine reads through GDAL; none unless the user adds them.</summary>
    public class GdalFormatPreferences
    {
        public List<GdalFormat> SupportedFormats { get; } = new List<GdalFormat>();
    }

    /// <summary>A format read through GDAL: its extension (no dot) and whether the raster tools may process it.</summary>
    public class GdalFormat
    {
        public string Extension { get; set; }

        public bool EnableProcessing { get; set; }
    }

    /// <summary>The engine's general preferences.</summary>
    public class RasterCommonPreferences
    {
        /// <summary>The folder for temporary files; empty for the system's.</summary>
        public string TempDirectory { get; set; } = "";
    }
}
