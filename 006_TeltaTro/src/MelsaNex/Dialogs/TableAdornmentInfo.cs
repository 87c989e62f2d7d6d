using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A table panel adornment: its common settings, the table it shows, and the core's style
    /// settings of its background with the ones it started from.
    /// </summary>
    public class TableAdornmentInfo : ModelBase
    {
        private readonly ModelValue<CommonAdornmentInfo> _adornmentInformation = new ModelValue<CommonAdornmentInfo>();
        private readonly ModelValue<string> _tableName = new ModelValue<string>(string.Empty);
        private ToolSettingsWrapper _backgroundToolSetting;
        private ToolSettingsWrapper _backgroundOriginalToolSetting;

        public TableAdornmentInfo(CommonAdornmentInfo adornmentInfo, ToolSettingsWrapper backgroundToolSetting)
        {
            _adornmentInformation.Value = adornmentInfo;
            _backgroundToolSetting = backgroundToolSetting;
            _backgroundOriginalToolSetting = (ToolSettingsWrapper)backgroundToolSetting.Clone();
        }

        public ModelValue<CommonAdornmentInfo> AdornmentInformation { get { return _adornmentInformation; } }
        public ModelValue<string> TableName { get { return _tableName; } }
        public ToolSettingsWrapper BackgroundToolSetting { get { return _backgroundToolSetting; } }
        public ToolSettingsWrapper BackgroundOriginalToolSetting { get { return _backgroundOriginalToolSetting; } }

        /// <summary>A copy with other common settings.</summary>
        public object Clone(CommonAdornmentInfo adornmentInfo)
        {
            var copy = (TableAdornmentInfo)Clone();
            copy.AdornmentInformation.Value = adornmentInfo;
            return copy;
        }
    }
}
