using System;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The style of the symbol a symbol frame shows. Two symbol styles are equal when their kind
    /// and all their values are; Clone gives an independent copy (the frames change a clone and
    /// compare it with the original for undo).
    /// </summary>
    public abstract class SymbolProperties : ICloneable
    {
        /// <summary>
        /// The kinds of symbols: TrueType font symbols and Eff (user bitmap) symbols.
        /// </summary>
        public enum SymbolType
        {
            TrueType,
            Eff
        }

        public abstract SymbolType Type { get; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// What a TrueType symbol draws behind itself.
    /// </summary>
    public enum SymbolBackgroundType
    {
        None,
        Border,
        Halo
    }

    /// <summary>
    /// The font style of a TrueType symbol.
    /// </summary>
    public class TTFSymbolInfo
    {
        public bool Bold { get; set; }

        public bool Shadow { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as TTFSymbolInfo;
            return other != null && Bold == other.Bold && Shadow == other.Shadow;
        }

        public override int GetHashCode()
        {
            return (Bold ? 1 : 0) + (Shadow ? 2 : 0);
        }
    }

    /// <summary>
    /// A TrueType font symbol: its rotation in degrees, background and font style.
    /// </summary>
    public class TTFSymbolProperties : SymbolProperties
    {
        public override SymbolType Type => SymbolType.TrueType;

        public double Angle { get; set; }

        public SymbolBackgroundType Background { get; set; }

        public TTFSymbolInfo SymbolInfo { get; set; } = new TTFSymbolInfo();

        public override object Clone()
        {
            var clone = (TTFSymbolProperties)base.Clone();
            clone.SymbolInfo = SymbolInfo == null ? null : new TTFSymbolInfo { Bold = SymbolInfo.Bold, Shadow = SymbolInfo.Shadow };
            return clone;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TTFSymbolProperties;
            return other != null && Angle.Equals(other.Angle) && Background == other.Background && Equals(SymbolInfo, other.SymbolInfo);
        }

        public override int GetHashCode()
        {
            return Angle.GetHashCode() ^ (int)Background;
        }
    }

    /// <summary>
    /// A user bitmap symbol: whether the symbol colour replaces the bitmap's (ApplyColor) or
    /// replacing it is disabled (Extended), whether its background shows and whether it is drawn
    /// at the bitmap's own size.
    /// </summary>
    public class EFFSymbolProperties : SymbolProperties
    {
        public override SymbolType Type => SymbolType.Eff;

        public bool ApplyColor { get; set; }

        public bool Extended { get; set; }

        public bool ShowBackground { get; set; }

        public bool RenderNativeSize { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as EFFSymbolProperties;
            return other != null && ApplyColor == other.ApplyColor && Extended == other.Extended &&
                   ShowBackground == other.ShowBackground && RenderNativeSize == other.RenderNativeSize;
        }

        public override int GetHashCode()
        {
            return (ApplyColor ? 1 : 0) + (Extended ? 2 : 0) + (ShowBackground ? 4 : 0) + (RenderNativeSize ? 8 : 0);
        }
    }

    /// <summary>
    /// A change to the pattern of the selected symbols, made in the symbol customisation UI, for
    /// symbols of one kind (Type).
    /// </summary>
    public abstract class SymbolPatternInfo
    {
        public abstract SymbolProperties.SymbolType Type { get; }
    }

    public class TTFSymbolPatternInfo : SymbolPatternInfo
    {
        public override SymbolProperties.SymbolType Type => SymbolProperties.SymbolType.TrueType;

        public SymbolBackgroundType Background { get; set; }

        public bool Bold { get; set; }

        public bool DropShadow { get; set; }
    }

    public class CustomSymbolPatternInfo : SymbolPatternInfo
    {
        public override SymbolProperties.SymbolType Type => SymbolProperties.SymbolType.Eff;

        public bool ApplyColor { get; set; }

        public bool DisableApplyColor { get; set; }

        public bool ShowBackground { get; set; }

        public bool DisplayAtActualSize { get; set; }
    }
}
