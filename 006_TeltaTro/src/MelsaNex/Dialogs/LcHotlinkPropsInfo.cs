using TeltaTro.MelsaNex.Collections;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A layer's hotlink: the expression that gives the file or address to open, whether file
    /// names are relative to the table, and what it is launched from (0 labels, 1 objects, 2
    /// both).
    /// </summary>
    public class LcHotlinkPropsInfo : ModelBase
    {
        private readonly ModelValue<string> _expression = new ModelValue<string>(string.Empty);
        private readonly ModelValue<bool> _relative = new ModelValue<bool>();
        private readonly ModelValue<short> _mode = new ModelValue<short>(1);

        public ModelValue<string> Expression { get { return _expression; } }
        public ModelValue<bool> Relative { get { return _relative; } }
        public ModelValue<short> Mode { get { return _mode; } }
    }
}
