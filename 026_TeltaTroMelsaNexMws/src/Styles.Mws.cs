using System;

namespace TeltaTro.MelsaNex.Mws
{
    /// <summary>
    /// SideBySide is 0 and is the value of an unset field; adding a member ahead of it changes both
    /// numbers.
    /// </summary>
    internal enum BarType
    {
        SideBySide,
        Stacked
    };

    /// <summary>
    /// Specifies the bitmap styles
    /// </summary>
    [Flags]
    public enum BitmapStyles 
    {
        /// <summary>
        /// No enum specified.
        /// </summary>
        None = 0,
        /// <summary> 
        /// Keep background white - ignore palette setting 
        /// </summary>
        ShowWhiteBackground = 0x1,
        /// <summary>
        /// Apply Interior color to pixels with index 0 of palette.
        /// </summary>
        ApplyColor = 0x2,
        /// <summary>
        /// Do not stretch to pen width.  Bit map is rendered at native size.
        /// </summary>
        NativeSize = 0x4,
        /// <summary>
        /// Use all bits.
        /// </summary>
        All = (ShowWhiteBackground | ApplyColor | NativeSize),
    }

    /// <summary>
    /// Specifies face style for a <see cref="FontStyle"/>.  
    /// For styles that do not have an explict representation in the styles string are calculated 
    /// at the element level.
    /// </summary>
    /// <remarks>
    ///  Construed as a set of bits. Empty values excluded.</remarks>
    public enum FontFaceStyle
    {
        /// <summary>
        /// Specifies Normal face within a font family.
        /// </summary>
        Normal = 0x00000000,
        /// <summary>
        /// Specifies Italic face within a font family.
        /// </summary>
        Italic = 0x00000002,
    };

    /// <summary>
    /// Specifies weight style for a <see cref="FontStyle" />.  For styles that do not have an explict representation in the styles string are calculated 
    /// at the element level.
    /// </summary>
    /// <remarks>
    ///  Construed as a set of bits. Empty values excluded.</remarks>
    public enum FontWeight
    {
        /// <summary>
        /// Specifies Normal face within a font family.
        /// </summary>
        Normal = 200,
        /// <summary>
        /// Specifies Bold face within a font family.
        /// </summary>
        Bold = 400,
    };

    /// <summary>
    /// Specifies the Pattern Style for a <see cref="BrushStyle"/> and <see cref="LinePattern"/> for lines.
    /// </summary>
    public enum PatternStyle
    {
        /// <summary>
        /// Transparent.
        /// </summary>
        None = 0,
        /// <summary> 
        /// Hollow pattern - transparent.
        /// </summary>
        Hollow = 1,
        /// <summary>
        ///  Solid pattern.
        /// </summary>
        Solid = 2,
        /// <summary>
        /// Horizontal Hatching.
        /// </summary>
        Horizontal = 3,
        /// <summary>
        /// Vertical Hatching.
        /// </summary>
        Vertical = 4,
        /// <summary>
        /// Forward Diagonal Hatching.
        /// </summary>
        FDiag = 5,
        /// <summary>
        /// Backward Diagonal Hatching.
        /// </summary>
        BDiag = 6,
        /// <summary>
        /// Cross Hatching.
        /// </summary>
        Cross = 7,
        /// <summary>
        ///  Diagonal Cross Hatching.
        /// </summary>
        DiagCross = 8,
    };

    /// <summary>
    /// Type of the point symbol.
    /// </summary>
    public enum PointStyleType
    {
        /// <summary>
        /// TrueType Font 
        /// </summary>
        TrueTypeFont,
        /// <summary>
        /// Bitmap image
        /// </summary>
        Bitmap,
        /// <summary>
        /// Simple vector symbol 
        /// </summary>
        SimpleVector,
    }

    /// <summary>
    /// LineWidthUnit
    /// </summary>
    public enum LineWidthUnit
    {
        /// <summary>
        /// Pixel
        /// </summary>
        Pixel,
        /// <summary>
        /// Point. That is 1/72th of an inch
        /// </summary>
        Point
    }

    /// <summary>
    /// StyleStringType
    /// </summary>
    public enum StyleStringType
    {
        /// <summary>
        /// MapBasic (Default) style string
        /// </summary>
        MapBasic = 1,
        /// <summary>
        /// Verbose style string (more readable but larger)
        /// </summary>
        Verbose
    }

    /// <summary>
    /// No values are given, so members are numbered by position: EqualCount is 0 and Custom is 5.
    /// Inserting or reordering members changes the numbers of those after them.
    /// </summary>
    internal enum RangeMethodEnum
    {
        /// <summary>The equal count where each range has approximately the same number of rows.</summary>
        EqualCount,
        /// <summary>The equal size where the Z value is divided into equally sized ranges.</summary>
        EqualSize,
        /// <summary>The natural break that uses statistical analysis to determine optimal break points by grouping similar values together.</summary>
        NaturalBreak,
        /// <summary>The standard deviation that obtains ranges by splitting based on standard deviation:  1...n.</summary>
        StandardDeviation,
        /// <summary>
        /// uses 0.02, 0.05, 0.10, 0.25.equal = 0.50, 0.75, 0.90, 0.95, .98. All as a fraction.  The .50 (0.50) refers to the median.
        ///</summary>
        Quantile,
        /// <summary>A user defined or custom range.</summary>
        Custom,
    }

    /// <summary>
    /// Text decoration flags.
    /// </summary>
    [Flags]
    public enum TextDecoration
    {
        /// <summary>
        /// None is 0, so a HasFlag(None) test is always true; test for it with equality instead.
        /// </summary>
        None = 0,
        Underline = 4, 
        Strikeout = 8,
        /// <summary>
        /// The sum equals a bitwise OR only because Underline (4) and Strikeout (8) share no bit,
        /// so All is 12; a new member needs its own power of two, or it will overlap these.
        /// </summary>
        All = Underline + Strikeout,
    }

    /// <summary>
    /// Text case.
    /// </summary>
    public enum TextCase
    {
        /// <summary>
        /// Default is 0, the value of an unset field.
        /// </summary>
        Default = 0,
        /// <summary>
        /// AllCaps is 0x200, a bit no other text enum in this file uses; a new value should avoid
        /// 0x2, 0x4, 0x8, 0x10 and 0x100.
        /// </summary>
        AllCaps = 0x00000200,
    }

    /// <summary>
    /// Text effect.
    /// </summary>
    public enum TextEffect
    {
        /// <summary>
        /// This enum has no Flags attribute, so Box | Halo (0x110) is not a named member and prints
        /// as a number.
        /// </summary>
        None = 0,
        /// <summary>
        /// Box (0x10) and Halo (0x100) are distinct bits that also avoid TextDecoration (4, 8),
        /// TextCase.AllCaps (0x200) and FontFaceStyle.Italic (0x2), so any of these can be ORed
        /// into one integer and read back apart.
        /// </summary>
        Box = 0x00000010,
        Halo = 0x00000100,
    }

}
