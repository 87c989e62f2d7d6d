using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A scale bar adornment: its common settings, its bar style (0 to 3; 3 draws no region),
    /// the bar's length in paper units, and the core's style settings of the bar and the
    /// background with the ones it started from.
    /// </summary>
    public class ScaleBarInfo : ModelBase
    {
        private readonly ModelValue<CommonAdornmentInfo> _adornmentInformation = new ModelValue<CommonAdornmentInfo>();
        private readonly ModelValue<short> _barStyle = new ModelValue<short>();
        private readonly ModelValue<double> _barLength = new ModelValue<double>(1.0);
        private ToolSettingsWrapper _toolSetting;
        private ToolSettingsWrapper _originalToolSetting;
        private ToolSettingsWrapper _backgroundToolSetting;
        private ToolSettingsWrapper _backgroundOriginalToolSetting;

        public ScaleBarInfo(CommonAdornmentInfo adornmentInfo, ToolSettingsWrapper toolSetting, ToolSettingsWrapper backgroundToolSetting)
        {
            _adornmentInformation.Value = adornmentInfo;
            _toolSetting = toolSetting;
            _originalToolSetting = (ToolSettingsWrapper)toolSetting.Clone();
            _backgroundToolSetting = backgroundToolSetting;
            _backgroundOriginalToolSetting = (ToolSettingsWrapper)backgroundToolSetting.Clone();
        }

        public ModelValue<CommonAdornmentInfo> AdornmentInformation { get { return _adornmentInformation; } }
        public ModelValue<short> BarStyle { get { return _barStyle; } }
        public ModelValue<double> BarLength { get { return _barLength; } }
        public ToolSettingsWrapper ToolSetting { get { return _toolSetting; } }
        public ToolSettingsWrapper OriginalToolSetting { get { return _originalToolSetting; } }
        public ToolSettingsWrapper BackgroundToolSetting { get { return _backgroundToolSetting; } }
        public ToolSettingsWrapper BackgroundOriginalToolSetting { get { return _backgroundOriginalToolSetting; } }

        /// <summary>A copy with other common settings.</summary>
        public object Clone(CommonAdornmentInfo adornmentInfo)
        {
            var copy = (ScaleBarInfo)Clone();
            copy.AdornmentInformation.Value = adornmentInfo;
            return copy;
        }
    }
}
