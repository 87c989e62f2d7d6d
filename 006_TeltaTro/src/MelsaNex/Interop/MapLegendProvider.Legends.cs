/*
 * Builds and refreshes a legend designer document's legends from the core: each layer the core
 * lists for the document gets a LegendInfo with a LegendControl, filled from the layer's styles
 * (vector and ranged) or from the raster's legend XML. Swatch sizes are worked out in points,
 * turned into device pixels in _swatchRect, and the core's drawings are then wrapped as WPF
 * drawings at the screen resolution hres and vres. A layer with too many rows is refused and a
 * message is kept in _stringErrors. The release methods free the native handles the legends hold:
 * cache specs, style overrides and the shared tool settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Where a legend's rows come from: a layer's styles, a theme's ranges or a raster's colours.
    /// </summary>
    public enum LegendSource
    {
        /// <summary>
        /// The order fixes the values 0, 1 and 2. CreateLegendInfo casts the core's source number
        /// straight to this enum, so reordering would change which refresh a legend gets.
        /// </summary>
        vector,
        ranged,
        raster
    }

    /// <summary>
    /// The legends of a legend designer document: one LegendInfo (with its LegendControl) per
    /// layer of the document's map that the core lists, and the designer's text frames. Rows,
    /// titles and swatches come from the core (the layers' styles and their swatches, a raster's
    /// legend XML).
    /// </summary>
    public partial class MapLegendProvider
    {
        /// <summary>
        /// The provider of the legend designer document hLegendDoc.
        /// </summary>
        public MapLegendProvider(ulong hLegendDoc, double hres, double vres)
            : this(Module1.LegendDocWindow(hLegendDoc), hLegendDoc, hres, vres)
        {
        }

        /// <summary>
        /// The provider of the document of the legend designer window winLegendDesigner.
        /// </summary>
        public MapLegendProvider(long winLegendDesigner, double hres, double vres)
            : this(winLegendDesigner, Module1.LegendDocFromWindow(winLegendDesigner), hres, vres)
        {
        }

        /// <summary>
        /// Throws when the core has no such document or the resolution is not positive.
        /// </summary>
        private MapLegendProvider(long winLegendDesigner, ulong hLegendDoc, double hres, double vres)
        {
            // Zero means the core found no document, for a window with no legend designer as well.
            // The resolutions are later divided by or multiplied with in the point-to-pixel
            // conversions, so they must be positive.
            if (hLegendDoc == 0 || hres <= 0 || vres <= 0)
            {
                throw new ArgumentException("No legend designer document.");
            }
            _hLegendDoc = hLegendDoc;
            _winLegendDesigner = winLegendDesigner;
            _hres = hres;
            _vres = vres;
            _styleBuffer = new List<ulong>();
            _fontHeight = DefaultFontHeight;
            _regionSampleWidth = DefaultRegionSampleWidth;
            _regionSampleHeight = DefaultRegionSampleHeight;
            _lineSampleWidth = DefaultLineSampleWidth;
            // The cast to double matters: 12 / 24 in integers would give 0, while this gives 0.5.
            _regionAspectRatio = (double)DefaultRegionSampleHeight / DefaultRegionSampleWidth;
            // Whether swatches are aligned across legends is read once here, so a later change in
            // the core is not seen by this provider.
            _bAlignAcrossLegends = Module1.LegendDocAlignSwatches(hLegendDoc) != 0;
        }

        /// <summary>
        /// The map window whose layers the legends show.
        /// </summary>
        public virtual long GetLegendMapWindow()
        {
            return Module1.LegendDocMapWindow(_hLegendDoc);
        }

        /// <summary>
        /// Creates a legend for each layer of the document's map that has none yet (only the
        /// layer hMapLayer when it is not 0); returns how many were made.
        /// </summary>
        public virtual int CreateLegends(long hMapLayer)
        {
            int created = 0;
            // The index i runs over the core's layer list for the document, not over the map's
            // layer numbers.
            int count = Module1.LegendDocLayerCount(_hLegendDoc);
            for (int i = 0; i < count; i++)
            {
                ulong hLayer = Module1.LegendDocLayer(_hLegendDoc, i);
                // Null layers are skipped. A non-zero hMapLayer limits the pass to that single
                // layer, and a layer that already has a legend is left as it is, so calling this
                // again only adds the missing ones.
                if (hLayer == 0 || (hMapLayer != 0 && (ulong)hMapLayer != hLayer) || GetLegendInfo(hLayer) != null)
                {
                    continue;
                }
                LegendInfo legendInfo = CreateLegendInfo(hLayer);
                if (legendInfo != null)
                {
                    _legendInfoList.Add(legendInfo);
                    created++;
                }
            }
            // The swatches are centred and errors reported even when no legend was made, so row
            // limit messages from refused layers still reach the user.
            CenterSwatches();
            SetErrors();
            return created;
        }

        /// <summary>
        /// A text frame (title) of the designer; returns its id.
        /// </summary>
        public virtual int AddTextFrame(string text, double x, double y, bool isTitle)
        {
            var info = new TextFrameInfo
            {
                bVisible = true,
                bRefreshable = false,
                posX = x,
                posY = y,
                bTitleFrame = isTitle,
                pLegendTitle = new LegendTextFrame(text)
            };
            _textFrameInfo.Add(info);
            // The id is the frame's position in _textFrameInfo. GetTextFrameKey finds that
            // position again, and it returns -1 when the frame is not in the list.
            return _textFrameInfo.Count - 1;
        }

        public virtual int GetTextFrameKey(LegendTextFrame textFrame)
        {
            return _textFrameInfo.FindIndex(info => info.pLegendTitle == textFrame);
        }

        public virtual IEnumerable<LegendInfo> Legends
        {
            get { return _legendInfoList; }
        }

        public virtual IEnumerable<TextFrameInfo> TextFrames
        {
            get { return _textFrameInfo; }
        }

        public virtual unsafe void SetTitle(LegendControl legend, string title, XFONT* pFont)
        {
            legend.Title = title;
            InteropUtility.FontFromCore(pFont, legend.SetTitleFont);
        }

        public virtual unsafe void SetSubtitle(LegendControl legend, string subtitle, XFONT* pFont)
        {
            legend.Subtitle = subtitle;
            InteropUtility.FontFromCore(pFont, legend.SetSubtitleFont);
        }

        public virtual unsafe void SetTextFrameText(LegendTextFrame legend, string text, XFONT* pFont)
        {
            legend.Text = text;
            InteropUtility.FontFromCore(pFont, legend.SetTitleFont);
        }

        /// <summary>
        /// Sets the legend's row count limit message aside when the layer has more rows than a
        /// legend shows; false then.
        /// </summary>
        private bool NotifyRowCount(int rowCount, ulong hMapLayer)
        {
            // A layer with exactly MaxRows styles is already refused. The message then states
            // MaxRows - 1 as the limit, which matches the MaxRows - 1 items the raster filter
            // keeps.
            if (rowCount < MaxRows)
            {
                return true;
            }
            string message = InteropUtility.GetResString(RowLimitMessage);
            // An empty resource string still adds an entry, as an empty message, so the count of
            // errors matches the count of refused layers.
            _stringErrors.Add(string.IsNullOrEmpty(message) ? string.Empty : string.Format(message, GetLayerName(hMapLayer), MaxRows - 1));
            return false;
        }

        #region Creating legends

        private unsafe LegendInfo CreateLegendInfo(ulong hMapLayer)
        {
            int source;
            int flags;
            char* title;
            char* subtitle;
            // The core gives the legend's source, flags, title and subtitle together. A zero
            // result means the layer has no legend, and no LegendInfo is made.
            if (Module1.MapLayerLegend(hMapLayer, &source, &flags, &title, &subtitle) == 0)
            {
                return null;
            }
            // frameIndex is the list's count before CreateLegends adds this legend, which is the
            // position the legend will take in _legendInfoList.
            var legendInfo = new LegendInfo
            {
                hMapLayer = hMapLayer,
                legendSource = (LegendSource)source,
                bVisible = true,
                bRefreshable = true,
                ptsMinSwatchWidth = _regionSampleWidth,
                ptsMinSwatchHeight = _regionSampleHeight,
                ptsMinLineLength = _lineSampleWidth,
                iFontHeight = _fontHeight,
                LgdInfoFontAutoSize = FontAutoSizeSetting.NONE,
                alpha = 255,
                frameIndex = _legendInfoList.Count,
                loOrder = LegendOrder.ORDER_NATURAL
            };
            var legendControl = new LegendControl((LegendFlags)flags,
                title == null ? null : new string(title), subtitle == null ? null : new string(subtitle));
            legendInfo.pLegendControl = legendControl;
            // The swatch size is set before the rows are filled, because the refresh methods draw
            // the swatches of new rows.
            SetSwatchSize(legendControl, _regionSampleWidth, _regionSampleHeight, _lineSampleWidth);
            legendControl.UseSharedSizeColumns = GetUseSharedSizeColumns(legendInfo);
            // Only the raster source reads the legend XML. Vector and ranged legends both take
            // their rows from the layer's styles.
            bool filled = legendInfo.legendSource == LegendSource.raster ? RefreshRasterStyles(legendInfo) : RefreshVectorStyles(legendInfo);
            if (!filled)
            {
                // A legend that cannot be filled is released at once and not returned, so
                // CreateLegends skips it without adding it to the list.
                ClearLegendInfo(legendInfo);
                return null;
            }
            // Only ranged legends whose layer has a reference style get the large reference
            // symbol.
            if (HasReferenceSample(legendInfo))
            {
                UpdateReferenceSampleInLegendControl(legendInfo);
            }
            return legendInfo;
        }

        /// <summary>
        /// The layer's styles as rows: rows that are still there are kept (with their edits),
        /// new ones added, the others removed.
        /// </summary>
        private unsafe bool RefreshVectorStyles(LegendInfo pLegendInfo)
        {
            LegendControl legend = pLegendInfo.pLegendControl;
            int count = Module1.MapLayerStyleCount(pLegendInfo.hMapLayer);
            if (legend == null || !NotifyRowCount(count, pLegendInfo.hMapLayer))
            {
                return false;
            }
            // Tagging rows works as a mark and sweep. Every row that matches a current style is
            // tagged in the loop, and RemoveUntaggedRows then drops the rest, including rows whose
            // style the core failed to give or SkipStyleDef rejected.
            legend.ClearRowTags();
            for (int i = 0; i < count; i++)
            {
                ulong hStyleDefs;
                int styleType;
                int collectionFlags;
                char* text;
                long useCount;
                if (Module1.MapLayerStyle(pLegendInfo.hMapLayer, i, &hStyleDefs, &styleType, &collectionFlags, &text, &useCount) == 0 || SkipStyleDef(hStyleDefs))
                {
                    continue;
                }
                // Rows are matched by OriginalIndex, the style's position in the core's list. An
                // existing row keeps its text and other edits and only has its swatch redrawn.
                LegendRowVm row = legend.LegendRows.FirstOrDefault(r => r.OriginalIndex == i);
                if (row == null)
                {
                    // StyleSwatch also sets _swatchRect, which the next statement reads to size
                    // the row in WPF units.
                    Bitmap swatch = StyleSwatch(hStyleDefs, (eSTYLE_TYPE)styleType, pLegendInfo);
                    row = new LegendRowVm(i, swatch, WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Width, _hres), WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Height, _vres),
                        text == null ? string.Empty : new string(text), useCount < 0 ? (long?)null : useCount, true,
                        new ToolSettingsWrapper((UIntPtr)hStyleDefs), styleType, collectionFlags);
                    legend.Add(row);
                }
                else
                {
                    UpdateRowSwatch(row, pLegendInfo);
                }
                row.Tag = true;
            }
            legend.RemoveUntaggedRows();
            return true;
        }

        /// <summary>
        /// The raster's colours from its legend XML (parsed against the shipped schema): a row per
        /// colour shown, or a colour bar when a continuous legend has more colours than the
        /// LegendSwatchThreshold setting.
        /// </summary>
        private unsafe bool RefreshRasterStyles(LegendInfo pLegendInfo)
        {
            LegendControl legend = pLegendInfo.pLegendControl;
            char* xml = Module1.MapLayerRasterLegendXml(pLegendInfo.hMapLayer);
            // The schema is loaded from beside the assembly on each refresh; failing to load it,
            // like missing XML, leaves the legend unfilled.
            if (legend == null || xml == null || !LegendXMLParser.LoadSchema(RasterLegendSchemaPath))
            {
                return false;
            }
            using (var parser = new LegendXMLParser())
            {
                if (!parser.Parse(new string(xml)))
                {
                    return false;
                }
                List<LegendItem> items = parser.GetResult();
                using (var filter = new FilterLegendXml(parser.GetRasterLegendType()))
                {
                    // The filter cuts the items to at most MaxRows - 1; a false result rejects the
                    // whole raster legend.
                    if (!filter.FilterData(items, (uint)(MaxRows - 1)))
                    {
                        return false;
                    }
                    // Only floating-point rasters can be shown as a colour bar, and only when
                    // PreferPaletteDisplay, given the filtered item count (invisible items
                    // included), does not ask for a palette.
                    bool continuous = parser.GetRasterLegendType() == RASTERLEGEND_TYPE.RG_FLOATING_POINT && !PreferPaletteDisplay(items.Count);
                    pLegendInfo.legendDisplayType = continuous ? LEGEND_DISPLAY_TYPE.CONTINUOUS : LEGEND_DISPLAY_TYPE.PALETTE;
                    // Unlike vector legends, raster rows are rebuilt from scratch each time, so
                    // edits to them are not kept.
                    legend.RemoveAllRows();
                    int index = 0;
                    // The index counts only the visible items, so row numbers run 0, 1, 2 and so
                    // on without gaps, even when hidden colours lie between them.
                    foreach (LegendItem item in items.Where(i => i.Visible))
                    {
                        // A raster row uses the region sample size as it stands, with a plain
                        // colour bitmap as its swatch and no style handle.
                        legend.Add(new LegendRowVm(index++, ColorSwatch(item.Color), _regionSampleWidth, _regionSampleHeight,
                            RasterItemLabel(item, filter.RoundBy()), (long?)item.Count, true, null, (int)eSTYLE_TYPE.ST_REGION, 0));
                    }
                    legend.DisplayAsColorBar = continuous;
                }
            }
            return true;
        }

        /// <summary>
        /// A raster row's label: its value, or its range ("from - to") rounded to roundBy.
        /// </summary>
        private static string RasterItemLabel(LegendItem item, double roundBy)
        {
            // A single value is shown as the core gives it, without rounding; only ranges are
            // rounded.
            if (string.IsNullOrEmpty(item.Value2))
            {
                return item.Value;
            }
            return RoundRasterValue(item.Value, roundBy) + " - " + RoundRasterValue(item.Value2, roundBy);
        }

        private static string RoundRasterValue(string value, double roundBy)
        {
            double number;
            // A non-positive roundBy or a value that is not an invariant-culture number is
            // returned unchanged.
            if (roundBy <= 0 || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            // The value is rounded to the nearest multiple of roundBy, for example "12.37" with
            // 0.5 gives 24.74, then 25, then 12.5. The result is printed in the current culture.
            return (Math.Round(number / roundBy) * roundBy).ToString(CultureInfo.CurrentCulture);
        }

        private static Bitmap ColorSwatch(uint color)
        {
            var bitmap = new Bitmap(SwatchBitmapSize, SwatchBitmapSize);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // The colour is read as 0xRRGGBB: red from bits 16 to 23, green from bits 8 to 15
                // and blue from bits 0 to 7. For example, 0xFF8000 gives (255, 128, 0). Alpha is
                // not taken from the value.
                graphics.Clear(System.Drawing.Color.FromArgb((int)((color >> 16) & 0xFF), (int)((color >> 8) & 0xFF), (int)(color & 0xFF)));
            }
            return bitmap;
        }

        private static string RasterLegendSchemaPath
        {
            // The schema file is looked for in the folder of this assembly.
            get { return Path.Combine(Path.GetDirectoryName(typeof(MapLegendProvider).Assembly.Location), LegendXMLParser.SchemaFileName); }
        }

        private static unsafe string GetLayerName(ulong hMapLayer)
        {
            char* name = Module1.MapLayerName(hMapLayer);
            return name == null ? string.Empty : new string(name);
        }

        private LegendFlags GetLegendFlags(LegendInfo pLegendInfo)
        {
            return pLegendInfo.pLegendControl != null ? pLegendInfo.pLegendControl.LegendFlags : LegendFlags.None;
        }

        #endregion Creating legends

        #region Swatches

        /// <summary>
        /// Draws every row's swatch again (after the layer's styles changed).
        /// </summary>
        private void UpdateSwatchesInLegendControl(LegendInfo pLegendInfo, ulong hMapLayer)
        {
            if (pLegendInfo.pLegendControl == null)
            {
                return;
            }
            // Every row is redrawn from its own style, and UpdateControl(true) is called once
            // after the loop, not once per row.
            foreach (LegendRowVm row in pLegendInfo.pLegendControl.LegendRows)
            {
                UpdateRowSwatch(row, pLegendInfo);
            }
            pLegendInfo.pLegendControl.UpdateControl(true);
        }

        /// <summary>
        /// A row's swatch as the core draws its style; a collection style (point, line and area
        /// parts) as a drawing of its parts.
        /// </summary>
        private unsafe void UpdateRowSwatch(LegendRowVm row, LegendInfo pLegendInfo)
        {
            ToolSettingsWrapper styleDefs = row.GetStyleDefs();
            if (styleDefs == null || styleDefs.FHandle == UIntPtr.Zero)
            {
                return;
            }
            // A collection style has point, line and area parts, so it is drawn part by part
            // instead of as one core bitmap.
            if (row.CollectionFlags != 0)
            {
                CreateCollectionDrawing(row, null, pLegendInfo.ptsMinSwatchWidth, pLegendInfo.ptsMinSwatchHeight, pLegendInfo.ptsMinLineLength,
                    pLegendInfo.LgdInfoFontAutoSize, pLegendInfo.iFontHeight);
                return;
            }
            // A null swatch leaves the row's old drawing in place.
            Bitmap swatch = StyleSwatch((ulong)styleDefs.FHandle, (eSTYLE_TYPE)row.StyleType, pLegendInfo);
            if (swatch != null)
            {
                var drawing = new SwatchDrawing();
                AddSwatchImage(drawing, swatch, WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Width, _hres), WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Height, _vres));
                row.SwatchDrawing = drawing;
                // A margin of 0 makes the row at least as large as its new drawing, while a larger
                // row keeps its size.
                AdjustRowMargin(row, 0L);
            }
        }

        /// <summary>
        /// The core's picture of a style at the legend's swatch size (kept in _swatchRect); null
        /// when it draws none.
        /// </summary>
        private unsafe Bitmap StyleSwatch(ulong hStyleDefs, eSTYLE_TYPE styleType, LegendInfo pLegendInfo)
        {
            // The shared buffer is cleared first, so it holds only this style while the size is
            // worked out.
            _styleBuffer.Clear();
            _styleBuffer.Add(hStyleDefs);
            if (!CalcStyleSwatchSize(hStyleDefs, styleType, null, _styleBuffer, pLegendInfo.ptsMinSwatchWidth, pLegendInfo.ptsMinSwatchHeight,
                pLegendInfo.ptsMinLineLength, pLegendInfo.LgdInfoFontAutoSize, pLegendInfo.iFontHeight))
            {
                return null;
            }
            // The core draws at the pixel size CalcStyleSwatchSize has just put in _swatchRect.
            return InteropUtility.GetStyleSwatchEx(hStyleDefs, _swatchRect, StyleTypeToStyleSwatchType(styleType), true);
        }

        /// <summary>
        /// The size of a swatch (device pixels, in _swatchRect): lines take the line length, areas
        /// the area size, symbols the symbol's own size; with the automatic font size the swatch
        /// is at least as high as the row's font. False for no style.
        /// </summary>
        private unsafe bool CalcStyleSwatchSize(ulong hStyleDef, eSTYLE_TYPE stType, ENHANCED_RENDERING_INFO* pRenderingInfo, List<ulong> pStyleOverride,
            int rgnWidth, int rgnHeight, int lnWidth, FontAutoSizeSetting useAutoFontSize, int fontHeight)
        {
            if (hStyleDef == 0)
            {
                return false;
            }
            // Widths and heights come in points and are turned into device pixels at the
            // horizontal or vertical resolution. With the defaults, a line is 36 points wide,
            // other styles 24 points, and every swatch starts 12 points high.
            int width = PointsToDevice(stType == eSTYLE_TYPE.ST_LINE ? lnWidth : rgnWidth, _hres);
            int height = PointsToDevice(rgnHeight, _vres);
            // A symbol larger than the area sample makes the swatch grow in both directions, and a
            // smaller one never shrinks it.
            if (stType == eSTYLE_TYPE.ST_POINT)
            {
                short symbolSize = Module1.ToolSettingsSymbolSize((TOOL_SETTINGS*)hStyleDef);
                width = Math.Max(width, PointsToDevice(symbolSize, _hres));
                height = Math.Max(height, PointsToDevice(symbolSize, _vres));
            }
            // Only the SET setting makes the swatch at least as high as the row's font, so the
            // swatch and the row text line up.
            if (useAutoFontSize == FontAutoSizeSetting.SET)
            {
                height = Math.Max(height, PointsToDevice(fontHeight, _vres));
            }
            _swatchRect = new Rectangle(0, 0, width, height);
            return true;
        }

        private unsafe bool CreateSymbolDrawing(SwatchDrawing drawing, TOOL_SETTINGS* pTools, eSTYLE_TYPE stType, ENHANCED_RENDERING_INFO* pRenderingInfo, List<ulong> pStyleOverride)
        {
            SYMBOL symbol;
            // The drawing is made only for point styles whose tool settings give a symbol, and
            // only when AddSymbolDrawing succeeds.
            return drawing != null && pTools != null && stType == eSTYLE_TYPE.ST_POINT && Module1.ToolSettingsSymbol(pTools, &symbol) != 0
                && AddSymbolDrawing(drawing, &symbol);
        }

        private unsafe bool CreateRectDrawing(SwatchDrawing drawing, eSTYLE_TYPE stType, ENHANCED_RENDERING_INFO* pRenderingInfo, List<ulong> pStyleOverride,
            int rgnWidth, int rgnHeight, int lnWidth, FontAutoSizeSetting useAutoFontSize, int fontHeight)
        {
            // Only region styles are drawn here, and only the first override style is used; its
            // size also goes into _swatchRect.
            if (drawing == null || pStyleOverride == null || pStyleOverride.Count == 0 || stType != eSTYLE_TYPE.ST_REGION
                || !CalcStyleSwatchSize(pStyleOverride[0], stType, pRenderingInfo, pStyleOverride, rgnWidth, rgnHeight, lnWidth, useAutoFontSize, fontHeight))
            {
                return false;
            }
            Bitmap swatch = InteropUtility.GetStyleSwatchEx(pStyleOverride[0], _swatchRect, StyleSwatchType.Rectangle, true);
            if (swatch == null)
            {
                return false;
            }
            AddSwatchImage(drawing, swatch, WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Width, _hres), WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Height, _vres));
            return true;
        }

        private static void AddSwatchImage(SwatchDrawing drawing, Bitmap swatch, double width, double height)
        {
            // GetHbitmap creates a GDI bitmap that this method must free. The finally block
            // deletes it and disposes the Bitmap even if building the image fails, so callers must
            // not use swatch afterwards.
            IntPtr hBitmap = swatch.GetHbitmap();
            try
            {
                // The BitmapSource holds its own copy of the pixels, which is why the handle can
                // be deleted right after.
                BitmapSource source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                drawing.Drawing.Children.Add(new ImageDrawing(source, new System.Windows.Rect(0, 0, width, height)));
                drawing.Width = width;
                drawing.Height = height;
            }
            finally
            {
                unsafe
                {
                    Module1.DeleteObject(hBitmap.ToPointer());
                }
                swatch.Dispose();
            }
        }

        /// <summary>
        /// A row is at least as large as its drawing plus the margin (pixels).
        /// </summary>
        private static void AdjustRowMargin(LegendRowVm row, long margin)
        {
            if (row.SwatchDrawing == null)
            {
                return;
            }
            // Sizes only ever grow here. For example, with a row 20 wide, a drawing 30 wide and
            // margin 0, the row becomes 30 wide.
            row.SwatchWidth = Math.Max(row.SwatchWidth, row.SwatchDrawing.Width + margin);
            row.SwatchHeight = Math.Max(row.SwatchHeight, row.SwatchDrawing.Height + margin);
        }

        /// <summary>
        /// A ranged legend of graduated symbols shows the largest symbol above its rows.
        /// </summary>
        private bool HasReferenceSample(LegendInfo pLegendInfo)
        {
            return pLegendInfo != null && pLegendInfo.legendSource == LegendSource.ranged && Module1.MapLayerReferenceStyle(pLegendInfo.hMapLayer) != 0;
        }

        private unsafe bool UpdateReferenceSampleInLegendControl(LegendInfo pLegendInfo)
        {
            ulong hStyle = Module1.MapLayerReferenceStyle(pLegendInfo.hMapLayer);
            var drawing = new SwatchDrawing();
            // A zero reference style reaches CreateSymbolDrawing as a null pointer, and the method
            // then returns false without changing the control.
            if (pLegendInfo.pLegendControl == null || !CreateSymbolDrawing(drawing, (TOOL_SETTINGS*)hStyle, eSTYLE_TYPE.ST_POINT, null, null))
            {
                return false;
            }
            pLegendInfo.pLegendControl.ReferenceSample = drawing;
            return true;
        }

        #endregion Swatches

        #region Releasing

        private void ClearLegendInfoCacheSpec(LegendInfo pLegendInfo)
        {
            // Setting the handle to 0 after freeing it makes a second call do nothing, so it
            // cannot free the same cache spec twice.
            if (pLegendInfo.hCacheSpec != 0)
            {
                Module1.FreeLegendCacheSpec(pLegendInfo.hCacheSpec);
                pLegendInfo.hCacheSpec = 0;
            }
        }

        private void FreeStyleOverride(LegendInfo pLegendInfo)
        {
            if (pLegendInfo.pStyleOverride != null)
            {
                // Each override handle is freed one at a time, and then the list is dropped, so
                // the method does nothing when called again.
                foreach (ulong hStyleDefs in pLegendInfo.pStyleOverride)
                {
                    Module1.FreeStyleDefs(hStyleDefs);
                }
                pLegendInfo.pStyleOverride = null;
            }
        }

        private void ReleaseUnmanagedResources()
        {
            // Legends are released before the list is cleared, because clearing alone would leave
            // their native handles allocated.
            foreach (LegendInfo legendInfo in _legendInfoList)
            {
                ClearLegendInfo(legendInfo);
            }
            _legendInfoList.Clear();
            foreach (TextFrameInfo textFrameInfo in _textFrameInfo)
            {
                ClearTitleFramesInfo(textFrameInfo);
            }
            _textFrameInfo.Clear();
            if (_hToolSettings != 0)
            {
                Module1.FreeStyleDefs(_hToolSettings);
                _hToolSettings = 0;
            }
            // The buffer is only cleared here; the style handles it held are not freed by this
            // method.
            _styleBuffer?.Clear();
        }

        #endregion Releasing

        /// <summary>
        /// The core's message for a layer with more rows than a legend shows ({0} the layer, {1}
        /// the limit).
        /// </summary>
        private const short RowLimitMessage = 1469;
        /// <summary>
        /// The default sample sizes are in points, the unit CalcStyleSwatchSize turns into device
        /// pixels.
        /// </summary>
        private const int DefaultFontHeight = 10;
        private const int DefaultRegionSampleWidth = 24;
        private const int DefaultRegionSampleHeight = 12;
        private const int DefaultLineSampleWidth = 36;
        /// <summary>
        /// This is the pixel size of the plain colour bitmaps that raster rows use as swatches.
        /// </summary>
        private const int SwatchBitmapSize = 16;
    }
}
