/*
 * Defines the small value sets the legend designer uses for auto font sizing, column arrangement,
 * legend capability flags and text object kinds.
 */
using System;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Starts at 1, so the default value 0 of this enum matches no named member.
    /// </summary>
    public enum AutoFontSizeSetting
    {
        Set = 1,
        NotSet = 2,
        Uninitialized = 3
    }

    public enum ColumnArrangement
    {
        BestFit = 0,
        FixedColumns = 1
    }

    /// <summary>
    /// Capabilities combine bitwise. For example, SupportsRecordCount | SupportsCustomOrder gives
    /// 6, and HasFlag(SupportsCustomOrder) on that value is true.
    /// </summary>
    [Flags]
    public enum LegendFlags
    {
        None = 0,
        HasAllOthers = 1,
        SupportsRecordCount = 2,
        SupportsCustomOrder = 4,
        SupportsDefaultOrder = 8,
        SupportsLabelSorting = 16
    }

    public enum TextObjectType
    {
        Title = 0,
        Subtitle = 1,
        Row = 2
    }
}
