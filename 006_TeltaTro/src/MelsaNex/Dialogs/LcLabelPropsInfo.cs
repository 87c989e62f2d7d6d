/*
 * Holds each label setting in its own ModelValue, which is created once and exposed only through a
 * getter, so callers change a value inside the ModelValue rather than replacing it.
 * LcDisplayPropsView reads one layer's instance to fill its fields and writes the same values into
 * the instance of each layer it edits.
 */
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// How a layer's labels are placed: position (a MapBasic label position, see LcModelOps),
    /// offset, overlap, retries, automatic positions and sizes, callouts, partial objects,
    /// orientation (0 horizontal, 1 rotated, 2 curved) and the curved labels' overhang and
    /// fallback, with the core's text style of the labels.
    /// </summary>
    public class LcLabelPropsInfo : ModelBase
    {
        /// <summary>
        /// An index into LcModelOps.LabelPositionNames, which the display dialog clamps into that
        /// list's range before showing it.
        /// </summary>
        private readonly ModelValue<int> _defPosition = new ModelValue<int>();
        /// <summary>
        /// The display dialog shows the absolute value, capped at 200, and writes that shown value
        /// back.
        /// </summary>
        private readonly ModelValue<int> _offset = new ModelValue<int>();
        private readonly ModelValue<bool> _allowOverlap = new ModelValue<bool>();
        private readonly ModelValue<bool> _positionRetry = new ModelValue<bool>();
        private readonly ModelValue<bool> _autoPosition = new ModelValue<bool>();
        private readonly ModelValue<int> _autoSizes = new ModelValue<int>();
        private readonly ModelValue<bool> _allowCallouts = new ModelValue<bool>();
        private readonly ModelValue<bool> _suppressIfNoFit = new ModelValue<bool>();
        private readonly ModelValue<bool> _lblPartialObj = new ModelValue<bool>();
        /// <summary>
        /// The display dialog pulls values outside 0 to 2 to the nearest end before showing them.
        /// </summary>
        private readonly ModelValue<int> _orientationType = new ModelValue<int>();
        private readonly ModelValue<short> _curvedLblOverhangPct = new ModelValue<short>();
        private readonly ModelValue<bool> _curvedFallback = new ModelValue<bool>();
        /// <summary>
        /// Stored as the reference passed in; no copy is made here.
        /// </summary>
        private ToolSettingsWrapper _toolSettings;

        public LcLabelPropsInfo(ToolSettingsWrapper toolSettings)
        {
            _toolSettings = toolSettings;
        }

        public ModelValue<int> DefPosition { get { return _defPosition; } }
        public ModelValue<int> Offset { get { return _offset; } }
        public ModelValue<bool> AllowOverlap { get { return _allowOverlap; } }
        public ModelValue<bool> PositionRetry { get { return _positionRetry; } }
        public ModelValue<bool> AutoPosition { get { return _autoPosition; } }
        public ModelValue<int> AutoSizes { get { return _autoSizes; } }
        public ModelValue<bool> AllowCallouts { get { return _allowCallouts; } }
        public ModelValue<bool> SuppressIfNoFit { get { return _suppressIfNoFit; } }
        public ModelValue<bool> LblPartialObj { get { return _lblPartialObj; } }
        public ModelValue<int> Orientation_Type { get { return _orientationType; } }
        public ModelValue<short> CurvedLblOverhangPct { get { return _curvedLblOverhangPct; } }
        public ModelValue<bool> CurvedFallback { get { return _curvedFallback; } }
        public ToolSettingsWrapper ToolSettings { get { return _toolSettings; } }
    }
}
