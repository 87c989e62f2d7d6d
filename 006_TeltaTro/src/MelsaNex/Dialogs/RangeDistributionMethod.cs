namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>How a range theme splits its values into ranges (the core numbers them 0 to 5 in this order).</summary>
    public enum RangeDistributionMethod
    {
        EqualCount,
        EqualRange,
        StandardDeviation,
        Jenks,
        Quantile,
        Logarithmic,
    }
}
