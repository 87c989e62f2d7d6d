using System;
using System.Drawing;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// A legend row as a legend frame shows it: a LabelRow with the host's style definitions it
    /// was drawn from (StyleType, and for a collection style which parts it has: bit 4 point,
    /// 2 line, 1 region). Tag marks the rows kept by a refresh.
    /// </summary>
    public class LegendRowVm : LabelRow, IDisposable
    {
        private readonly ToolSettingsWrapper _styleDefs;

        public LegendRowVm(int originalIndex, Bitmap styleSwatch, double swatchWidth, double swatchHeight, string label, long? count, bool isVisible,
            ToolSettingsWrapper styleDefs, int styleType, int collectionFlags)
            : base(originalIndex, styleSwatch, swatchWidth, swatchHeight, label, count, isVisible)
        {
            _styleDefs = styleDefs;
            StyleType = styleType;
            CollectionFlags = collectionFlags;
        }

        public int StyleType { get; }

        public int CollectionFlags { get; }

        public bool Tag { get; set; }

        public ToolSettingsWrapper GetStyleDefs()
        {
            return _styleDefs;
        }

        public void Dispose()
        {
            StyleSwatch?.Dispose();
            StyleSwatch = null;
            (SwatchDrawing as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// A row of a ranged legend: the label is the range RangeFrom to RangeTo.
    /// </summary>
    public class RangeLegendRowVm : LegendRowVm
    {
        public RangeLegendRowVm(int originalIndex, Bitmap styleSwatch, double swatchWidth, double swatchHeight, string label, long? count, bool isVisible,
            ToolSettingsWrapper styleDefs, int styleType, int collectionFlags, string rangeFrom, string rangeTo)
            : base(originalIndex, styleSwatch, swatchWidth, swatchHeight, label, count, isVisible, styleDefs, styleType, collectionFlags)
        {
            RangeFrom = rangeFrom;
            RangeTo = rangeTo;
        }

        public string RangeFrom { get; }

        public string RangeTo { get; }
    }
}
