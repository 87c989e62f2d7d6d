using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// How a layer is drawn: the core's style settings of each drawing pass and its default
    /// ones, which kinds of objects the layer has, the core's layer type number, the image
    /// styles of a raster layer and which styles are stored with the table.
    /// </summary>
    public class LcDisplayPropsInfo : ModelBase
    {
        private readonly ToolSettingsWrapperList _toolSettingsList = new ToolSettingsWrapperList();
        private ToolSettingsWrapper _defToolSettings;
        private ImageStylesWrapper _rasterStyles;

        public LcDisplayPropsInfo(ToolSettingsWrapper defToolSettings, ImageStylesWrapper rasterStyles)
        {
            _defToolSettings = defToolSettings;
            _rasterStyles = rasterStyles;
        }

        public ToolSettingsWrapperList ToolSettingsList { get { return _toolSettingsList; } }
        public ToolSettingsWrapper DefToolSettings { get { return _defToolSettings; } }
        public ImageStylesWrapper RasterStyles { get { return _rasterStyles; } }
        public bool HasRegionObj { get; set; }
        public bool HasLineObj { get; set; }
        public bool HasPointObj { get; set; }
        public bool HasMiscObj { get; set; }
        /// <summary>The core's layer type number (4, 16 and 32 are images; 256 and 512 have their own help).</summary>
        public int Layer_Type { get; set; }
        /// <summary>Which of the default styles are stored with the table (StoreMetaData).</summary>
        public char SpecifiedStyleChar { get; set; }
    }
}
