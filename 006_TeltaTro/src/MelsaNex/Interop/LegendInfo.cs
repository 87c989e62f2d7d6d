/*
 * Plain record of public fields describing one legend: native map layer and cache handles,
 * rendering and smoothing settings, position, sizes, frame index and styling, sort order and
 * colorbar dimensions. It has no behaviour, so each field holds its type's default until a caller
 * sets it.
 */
namespace TeltaTro.MelsaNex.Interop
{
    using TeltaTro.MelsaNex.Controls;
    using System.Collections.Generic;

    public class LegendInfo
    {
        public ulong hMapLayer;
        public LegendSource legendSource;
        public short alpha;
        public bool bEnhancedRendering;
        public short nTextSmoothing;
        public short nImageSmoothing;
        public short nVectorSmoothing;
        public ulong hCacheSpec;
        public LegendControl pLegendControl;
        /// <summary>
        /// Null until assigned, since the class has no constructor or initializers.
        /// </summary>
        public List<ulong> pStyleOverride;
        public bool bRefreshable;
        public bool bVisible;
        public bool bShowRecordCount;
        public double posX;
        public double posY;
        public int ptsMinSwatchWidth;
        public int ptsMinSwatchHeight;
        public int ptsMinLineLength;
        public int iFontHeight;
        public FontAutoSizeSetting LgdInfoFontAutoSize;
        public short prefUnits;
        public double labelMaxWidth;
        public int zIndex;
        public int frameIndex;
        public int intoFrameId;
        public WpfBrush frameBackgroundBrush;
        public WpfPen frameBorderPen;
        public string frameName;
        public bool bSortAlphabeticOrder;
        /// <summary>
        /// global:: resolves these types from the global namespace rather than from the TeltaTro
        /// namespaces.
        /// </summary>
        public global::LegendOrder loOrder;
        public global::LEGEND_DISPLAY_TYPE legendDisplayType;
        public double colorbarWidth;
        public double colorbarHeight;
        public bool colorbarHorizontal;
    }
}
