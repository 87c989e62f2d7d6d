namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// How the rows of a legend are ordered. Ascending and Descending order them by value (the
    /// order of the legend's own rows, so a value order is also called ValueAscending ...);
    /// LabelAscending and LabelDescending sort them by label text (also called AscendingLabel,
    /// AlphabeticalAscending ...). Default keeps the legend's own order (Natural), Custom the
    /// order set row by row (DisplayIndex); UnassignedFirst is the host's "unassigned first"
    /// legend order.
    /// </summary>
    public enum Order
    {
        Default,
        Custom,
        Ascending,
        Descending,
        LabelAscending,
        LabelDescending,
        UnassignedFirst,
        Natural = Default,
        ValueAscending = Ascending,
        ValueDescending = Descending,
        AscendingLabel = LabelAscending,
        DescendingLabel = LabelDescending,
        AlphabeticalAscending = LabelAscending,
        AlphabeticalDescending = LabelDescending
    }
}
