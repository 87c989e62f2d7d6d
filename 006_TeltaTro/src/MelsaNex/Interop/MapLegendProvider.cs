/*
 * Keeps one list of legend records, each tying a map layer handle to a WPF legend control, and a
 * second list of text frame records. A record's position in its list is its integer key, and -1
 * means none. Public methods find records by control, layer handle or key and push settings onto
 * the controls: color bar orientation and size, swatch widths, column counts and record-count
 * display. Native handles are read either as null-terminated UTF-16 strings or as tool-settings
 * structures, and the structures are turned into swatch drawings. Error strings are queued and
 * later reported through InteropUtility, and both Dispose branches end in
 * ReleaseUnmanagedResources.
 */
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Interop
{
	public partial class MapLegendProvider : IDisposable
	{
		/// <summary>
		/// Handle returned as-is by GetLegendDesignerDoc.
		/// </summary>
		private ulong _hLegendDoc;

		private long _winLegendDesigner;

		/// <summary>
		/// Horizontal resolution that CreateLineDrawing uses to convert the device-unit width of
		/// _swatchRect into WPF units; _vres does the same for height.
		/// </summary>
		private double _hres;

		private double _vres;

		private ulong _hToolSettings;

		private List<ulong> _styleBuffer;

		/// <summary>
		/// CreateCollectionDrawing copies this size right after each line or region drawing call,
		/// before the next drawing is built, so each copy holds that call's swatch size.
		/// </summary>
		private Rectangle _swatchRect;

		private Rectangle _referenceSampleRect;

		private int _fontHeight;

		private int _regionSampleWidth;

		private int _regionSampleHeight;

		private int _lineSampleWidth;

		private double _regionAspectRatio;

		/// <summary>
		/// Chooses between per-legend and shared swatch widths in CenterSwatches.
		/// </summary>
		private bool _bAlignAcrossLegends;

		/// <summary>
		/// A record's index here is its key. Removing a record shifts the keys of all later records
		/// down by one.
		/// </summary>
		private readonly List<LegendInfo> _legendInfoList = new List<LegendInfo>();

		private readonly List<TextFrameInfo> _textFrameInfo = new List<TextFrameInfo>();

		/// <summary>
		/// Returned by the lookup methods when nothing matches. GetLegendInfo(int) and
		/// GetTextFrameInfo treat any key at or below it as out of range.
		/// </summary>
		private static int InvalidKey = -1;

		private static int MaxRows = 1601;

		/// <summary>
		/// Filled elsewhere and emptied by SetErrors after each entry is reported.
		/// </summary>
		private readonly List<string> _stringErrors = new List<string>();

		/// <summary>
		/// Palette threshold used by PreferPaletteDisplay when the LegendSwatchThreshold app
		/// setting is missing or not a whole number.
		/// </summary>
		private static int SwatchThresholdDefault = 20;

		private void DisposeManagedResources()
		{
			ReleaseUnmanagedResources();
		}

		/// <summary>
		/// Delegates to the overload with a zero argument.
		/// </summary>
		public virtual unsafe int CreateLegends()
		{
			return CreateLegends(0L);
		}

		/// <summary>
		/// Uses the record's own layer handle. Returns true for any non-null record, whatever the
		/// update did.
		/// </summary>
		public virtual bool UpdateLegendSwatches(LegendInfo pLegendInfo)
		{
			if (pLegendInfo != null)
			{
				UpdateSwatchesInLegendControl(pLegendInfo, pLegendInfo.hMapLayer);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false when either the record or its control is missing; otherwise it applies the
		/// stored orientation flag.
		/// </summary>
		public virtual bool UpdateColorBarHorizontal(LegendInfo pLegendInfo)
		{
			if (pLegendInfo != null)
			{
				LegendControl pLegendControl = pLegendInfo.pLegendControl;
				if (pLegendControl != null)
				{
					SetColorBarHorizontal(pLegendControl, pLegendInfo.colorbarHorizontal);
					return true;
				}
			}
			return false;
		}

		public virtual bool UpdateColorBarSize(LegendInfo pLegendInfo)
		{
			if (pLegendInfo != null)
			{
				LegendControl pLegendControl = pLegendInfo.pLegendControl;
				if (pLegendControl != null)
				{
					// Sizes are in inches. SetColorBarSize skips non-positive values, so a zero
					// width or height keeps the control's current size.
					SetColorBarSize(pLegendControl, pLegendInfo.colorbarWidth, pLegendInfo.colorbarHeight);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only legends that have a reference sample are updated. The result is overwritten by each
		/// update, so it reflects only the last such legend; it stays false when the list is empty
		/// or no legend qualifies.
		/// </summary>
		public virtual bool UpdateLegendReferenceSamples()
		{
			int index = 0;
			LegendInfo legendInfo;
			int count;
			bool result = false;
			count = _legendInfoList.Count;
			index = 0;
			if (0 < count)
			{
				while (true)
				{
					legendInfo = _legendInfoList[index];
					if (HasReferenceSample(legendInfo))
					{
						result = UpdateReferenceSampleInLegendControl(legendInfo);
					}
					index++;
					if (index >= count)
					{
						break;
					}
				}
			}
			return result;
		}

		public virtual bool RefreshStyles(LegendInfo pLegendInfo)
		{
			bool refreshed = false;
			if (pLegendInfo != null && pLegendInfo.bRefreshable)
			{
				int currentColumns;
				// Only raster and vector sources can be refreshed here; every other source reports
				// false and leaves the columns alone.
				switch (pLegendInfo.legendSource)
				{
				case LegendSource.raster:
					refreshed = RefreshRasterStyles(pLegendInfo);
					break;
				case LegendSource.vector:
					refreshed = RefreshVectorStyles(pLegendInfo);
					break;
				default:
					refreshed = false;
					break;
				}
				if (refreshed)
				{
					// The column count is floored at 1 and then capped by the number of styles.
					// For example, 3 columns with 2 styles gives 2.
					if (pLegendInfo.pLegendControl.ColumnsNumber > 1)
					{
						currentColumns = pLegendInfo.pLegendControl.ColumnsNumber;
					}
					else
					{
						currentColumns = 1;
					}
					// If NumStyles is 0, columnsNumber is 0 and SetColumnsNumber ignores it,
					// leaving the previous column count in place.
					int columnsNumber = Math.Min(currentColumns, pLegendInfo.pLegendControl.NumStyles);
					SetColumnsNumber(pLegendInfo.pLegendControl, columnsNumber);
					refreshed = true;
				}
			}
			return refreshed;
		}

		public virtual int NumLegends()
		{
			return _legendInfoList.Count;
		}

		/// <summary>
		/// Without cross-legend alignment, each legend gets its own widest swatch width applied to
		/// all of its rows. With alignment, the widest swatch across all legends is applied
		/// everywhere. For example, maxima of 12 and 20 make both legends 20 wide.
		/// </summary>
		public virtual void CenterSwatches()
		{
			if (!_bAlignAcrossLegends)
			{
				foreach (LegendInfo legendInfo in _legendInfoList)
				{
					LegendControl pLegendControl = legendInfo.pLegendControl;
					SetLegendSwatchMaxWidth(pLegendControl, GetLegendSwatchMaxWidth(pLegendControl));
				}
				return;
			}
			double maxSwatchWidth = 0.0;
			foreach (LegendInfo legendInfo in _legendInfoList)
			{
				maxSwatchWidth = (maxSwatchWidth > GetLegendSwatchMaxWidth(legendInfo.pLegendControl)) ? maxSwatchWidth : GetLegendSwatchMaxWidth(legendInfo.pLegendControl);
			}
			// When every legend reports zero (no rows), no widths are changed.
			if (maxSwatchWidth > 0.0)
			{
				foreach (LegendInfo legendInfo in _legendInfoList)
				{
					SetLegendSwatchMaxWidth(legendInfo.pLegendControl, maxSwatchWidth);
				}
			}
		}

		public virtual ulong GetLegendDesignerDoc()
		{
			return _hLegendDoc;
		}

		/// <summary>
		/// Only -1 is screened. Any other id goes straight to the list indexer, which throws for
		/// indices outside the list.
		/// </summary>
		public virtual LegendControl GetLegendControl(int id)
		{
			LegendControl result = null;
			if (id != InvalidKey)
			{
				result = _legendInfoList[id].pLegendControl;
			}
			return result;
		}

		/// <summary>
		/// Returns the first record holding this exact control, or null.
		/// </summary>
		public virtual LegendInfo GetLegendInfo(LegendControl legendControl)
		{
			foreach (LegendInfo legendInfo in _legendInfoList)
			{
				if (legendInfo.pLegendControl == legendControl)
				{
					return legendInfo;
				}
			}
			return null;
		}

		public virtual LegendInfo GetLegendInfo(ulong hMapLayer)
		{
			foreach (LegendInfo legendInfo in _legendInfoList)
			{
				if (legendInfo.hMapLayer == hMapLayer)
				{
					return legendInfo;
				}
			}
			return null;
		}

		public virtual LegendInfo GetLegendInfo(int id)
		{
			LegendInfo result = null;
			// Out-of-range keys give null instead of throwing.
			if (id > InvalidKey && id < _legendInfoList.Count)
			{
				result = _legendInfoList[id];
			}
			return result;
		}

		/// <summary>
		/// IndexOf also yields -1 for a record that is not in the list, so unknown records get the
		/// same key as InvalidKey.
		/// </summary>
		public virtual int GetLegendKey(LegendInfo legendInfo)
		{
			if (legendInfo != null)
			{
				return _legendInfoList.IndexOf(legendInfo);
			}
			return InvalidKey;
		}

		public virtual long GetLegendDesignerWindow()
		{
			return _winLegendDesigner;
		}

		/// <summary>
		/// Gives the index of the first record for the layer, which is the key that
		/// GetLegendInfo(int) and GetLegendControl accept.
		/// </summary>
		public virtual int GetLegendFrameId(ulong hMapLayer)
		{
			for (int i = 0; i < _legendInfoList.Count; i++)
			{
				if (_legendInfoList[i].hMapLayer == hMapLayer)
				{
					return i;
				}
			}
			return InvalidKey;
		}

		public virtual void DestroyLegendInfo(LegendInfo pLegendInfo)
		{
			// The && chain short-circuits, so a record that is not in the list is neither cleared
			// nor disposed. Clearing disposes the control and sets it to null before the record
			// itself is disposed.
			if (_legendInfoList.Remove(pLegendInfo) && ClearLegendInfo(pLegendInfo) && pLegendInfo is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Reads the same list and bounds as GetTextFrameInfo.
		/// </summary>
		public virtual TextFrameInfo GetTitleFrameInto(int id)
		{
			TextFrameInfo result = null;
			if (id > InvalidKey && id < _textFrameInfo.Count)
			{
				result = _textFrameInfo[id];
			}
			return result;
		}

		public virtual unsafe void SetTitle(LegendControl legend, ulong hTitle, XFONT* pFont)
		{
			// The handle is read as a pointer to a null-terminated UTF-16 string. A zero handle
			// leaves the title unchanged; SetSubtitle and SetTextFrameText follow the same rule.
			if (hTitle != 0)
			{
				SetTitle(legend, new string((char*)hTitle), pFont);
			}
		}

		public virtual void SetSwatchSize(LegendControl legend, int ptsRegionWidth, int ptsRegionHeight, int ptsLineWidth)
		{
			legend.RegionSampleWidth = ptsRegionWidth;
			legend.RegionSampleHeight = ptsRegionHeight;
			legend.LineSampleWidth = ptsLineWidth;
		}

		public virtual void SetColorBarHorizontal(LegendControl legend, bool bHorizontal)
		{
			Orientation colorBarOrientation = bHorizontal ? Orientation.Horizontal : Orientation.Vertical;
			legend.ColorBarOrientation = colorBarOrientation;
		}

		public virtual void SetColorBarSize(LegendControl legend, double width, double height)
		{
			// Inch values are converted to WPF pixels. Non-positive values leave the current
			// dimension unchanged.
			if (width > 0.0)
			{
				legend.ColorBarWidth = WpfHelper.InchesToWpfPixels(width);
			}
			if (height > 0.0)
			{
				legend.ColorBarHeight = WpfHelper.InchesToWpfPixels(height);
			}
		}

		public virtual unsafe void SetSubtitle(LegendControl legend, ulong hSubtitle, XFONT* pFont)
		{
			if (hSubtitle != 0)
			{
				SetSubtitle(legend, new string((char*)hSubtitle), pFont);
			}
		}

		/// <summary>
		/// Every queued string is reported with the same two fixed codes. The queue is then
		/// emptied, so a second call reports nothing until new errors are added.
		/// </summary>
		public virtual void SetErrors()
		{
			foreach (string stringError in _stringErrors)
			{
				InteropUtility.SetMIMBError(1, 1471, stringError, null);
			}
			ClearStringErrors();
		}

		public virtual TextFrameInfo GetTextFrameInfo(int id)
		{
			TextFrameInfo result = null;
			if (id > InvalidKey && id < _textFrameInfo.Count)
			{
				result = _textFrameInfo[id];
			}
			return result;
		}

		public virtual unsafe void SetTextFrameText(LegendTextFrame legend, ulong hTitle, XFONT* pFont)
		{
			if (hTitle != 0)
			{
				SetTextFrameText(legend, new string((char*)hTitle), pFont);
			}
		}

		public virtual int NumOfTextLegends()
		{
			return _textFrameInfo.Count;
		}

		public virtual void DestroyTextFrameInfo(TextFrameInfo pLegendInfo)
		{
			// The same short-circuit rule as DestroyLegendInfo applies. ClearTextFrameInfo
			// disposes the title but, unlike ClearTitleFramesInfo, does not set it to null.
			if (_textFrameInfo.Remove(pLegendInfo) && ClearTextFrameInfo(pLegendInfo) && pLegendInfo is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}

		public virtual bool ClearTextFrameInfo(TextFrameInfo pLegendInfo)
		{
			if (pLegendInfo != null)
			{
				if (pLegendInfo.pLegendTitle is IDisposable disposable)
				{
					disposable.Dispose();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Point maps to Symbol, line to Line and region to Rectangle; any other style type gives
		/// None.
		/// </summary>
		public static StyleSwatchType StyleTypeToStyleSwatchType(eSTYLE_TYPE stType)
		{
			StyleSwatchType result = StyleSwatchType.None;
			switch (stType)
			{
			case eSTYLE_TYPE.ST_POINT:
				result = StyleSwatchType.Symbol;
				break;
			case eSTYLE_TYPE.ST_LINE:
				result = StyleSwatchType.Line;
				break;
			case eSTYLE_TYPE.ST_REGION:
				result = StyleSwatchType.Rectangle;
				break;
			}
			return result;
		}

		public virtual bool GetShowRecordCount(LegendControl pLegendControl)
		{
			bool result = false;
			if (pLegendControl != null)
			{
				// A null control reads as false, and SetShowRecordCount ignores a null control.
				result = pLegendControl.ShowRecordCount;
			}
			return result;
		}

		public virtual void SetShowRecordCount(LegendControl pLegendControl, bool showRecordCount)
		{
			if (pLegendControl != null)
			{
				pLegendControl.ShowRecordCount = showRecordCount;
			}
		}

		protected virtual void ReleaseMemory()
		{
			ReleaseUnmanagedResources();
		}

		protected virtual void SetColumnsNumber(LegendControl legend, int columnsNumber)
		{
			// Zero or negative counts are ignored and keep the previous request.
			if (legend != null && columnsNumber > 0)
			{
				legend.ColumnsRequested = columnsNumber;
			}
		}

		protected virtual void SetHeight(LegendControl legend, double height)
		{
			// Negative heights are clamped to 0, and 0 is then skipped, so any non-positive value
			// leaves the request unchanged. Positive values are scaled by the device-independent
			// pixel factor. SetWidth works the same way.
			if (height < 0.0)
			{
				height = 0.0;
			}
			if (legend != null && height > 0.0)
			{
				legend.ContainerHeightRequested = WpfHelper.GetWpfDeviceIndPixel * height;
			}
		}

		protected virtual void SetWidth(LegendControl legend, double width)
		{
			if (width < 0.0)
			{
				width = 0.0;
			}
			if (legend != null && width > 0.0)
			{
				legend.ContainerWidthRequested = WpfHelper.GetWpfDeviceIndPixel * width;
			}
		}

		protected virtual void SetLabelMaxWidth(LegendControl legend, double maxWidth)
		{
			if (legend != null && maxWidth > 0.0)
			{
				legend.LabelMaxWidth = maxWidth;
			}
		}

		private bool ClearLegendInfo(LegendInfo pLegendInfo)
		{
			if (pLegendInfo != null)
			{
				ClearLegendInfoCacheSpec(pLegendInfo);
				FreeStyleOverride(pLegendInfo);
				if (pLegendInfo.pLegendControl is IDisposable disposable)
				{
					disposable.Dispose();
				}
				pLegendInfo.pLegendControl = null;
				return true;
			}
			return false;
		}

		private bool ClearTitleFramesInfo(TextFrameInfo pTextFrameInfo)
		{
			if (pTextFrameInfo != null)
			{
				if (pTextFrameInfo.pLegendTitle is IDisposable disposable)
				{
					disposable.Dispose();
				}
				pTextFrameInfo.pLegendTitle = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Treats res as units per inch at 72 points per inch. For example, 10 pt at 96 gives
		/// 13.33, which Convert.ToInt32 rounds to 13 (ties go to the even number).
		/// </summary>
		private int PointsToDevice(int pts, double res)
		{
			return Convert.ToInt32((double)pts * res / 72.0);
		}

		/// <summary>
		/// For each row, takes the drawing's width when the row has a drawing and the row's
		/// SwatchWidth otherwise, keeping the largest. A null control, null rows or no rows give 0.
		/// </summary>
		private double GetLegendSwatchMaxWidth(LegendControl legend)
		{
			double result = 0.0;
			if (legend != null)
			{
				ObservableCollection<LegendRowVm> legendRows = legend.LegendRows;
				if (legendRows != null)
				{
					foreach (LegendRowVm row in legendRows)
					{
						if (row.SwatchDrawing != null)
						{
							result = (result > row.SwatchDrawing.Width) ? result : row.SwatchDrawing.Width;
						}
						else
						{
							result = (result > row.SwatchWidth) ? result : row.SwatchWidth;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Gives every row the same width. Rows with a drawing also get a height of at least the
		/// drawing's height, keeping any larger height already set. Non-positive widths are
		/// ignored.
		/// </summary>
		private void SetLegendSwatchMaxWidth(LegendControl legend, double maxSampleWidth)
		{
			if (!(maxSampleWidth <= 0.0) && legend != null)
			{
				ObservableCollection<LegendRowVm> legendRows = legend.LegendRows;
				if (legendRows != null)
				{
					foreach (LegendRowVm row in legendRows)
					{
						row.SwatchWidth = maxSampleWidth;
						if (row.SwatchDrawing != null)
						{
							double swatchHeight;
							if (!(row.SwatchHeight > row.SwatchDrawing.Height))
							{
								swatchHeight = row.SwatchDrawing.Height;
							}
							else
							{
								swatchHeight = row.SwatchHeight;
							}
							row.SwatchHeight = swatchHeight;
						}
					}
				}
			}
		}

		private bool NotifyRowCount(LegendControl pLegend, ulong hMapLayer)
		{
			// Reports the control's current row count for the layer.
			return NotifyRowCount(pLegend.LegendRows.Count, hMapLayer);
		}

		private unsafe bool AddSymbolDrawing(SwatchDrawing drawing, SYMBOL* pSymbol)
		{
			bool result = false;
			FontSymbolInfo fontSymbolInfo = new FontSymbolInfo();
			if (fontSymbolInfo != null)
			{
				LegendDesignerInterop.ConvertToFontSymbolInfo(pSymbol, fontSymbolInfo);
				// The first 16-bit value at pSymbol becomes the single symbol character. Its size
				// is converted from points to WPF pixels, and it is centred vertically.
				result = drawing.AddSymbol(new string((char)(*(short*)pSymbol), 1), fontSymbolInfo.fontFamily, WpfHelper.PointsToWpfPixels(fontSymbolInfo.size), fontSymbolInfo.fillColor, fontSymbolInfo.angle, fontSymbolInfo.halo, fontSymbolInfo.haloColor, fontSymbolInfo.italic, fontSymbolInfo.bold, fontSymbolInfo.shadow, fontSymbolInfo.shadowColor, VerticalAlignment.Center);
				if (fontSymbolInfo is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Builds one combined swatch from up to three parts chosen by the row's collection flags:
		/// bit 4 for a point, bit 2 for a line and bit 1 for a region. All parts use the row's own
		/// style handle.
		/// </summary>
		private unsafe bool CreateCollectionDrawing(LegendRowVm row, ENHANCED_RENDERING_INFO* pRenderingInfo, int rgnWidth, int rgnHeight, int lnWidth, FontAutoSizeSetting useAutoFontSize, int fontHeight)
		{
			if (row == null)
			{
				return false;
			}
			ToolSettingsWrapper styleDefs = row.GetStyleDefs();
			// A missing style definition or a zero handle means no drawing, and the method returns
			// false.
			if (styleDefs != null && !(((FHandleWrapper)styleDefs).FHandle == (UIntPtr)0))
			{
				List<ulong> styleOverride = new List<ulong>();
				if (styleOverride == null)
				{
					return false;
				}
				nuint fHandle = ((FHandleWrapper)styleDefs).FHandle;
				styleOverride.Add((ulong)fHandle);
				int collectionFlags = row.CollectionFlags;
				SwatchDrawing pointDrawing = null;
				System.Windows.Size swatchSizePoint = default(System.Windows.Size);
				if ((collectionFlags & 4) != 0)
				{
					TOOL_SETTINGS* pToolSettings = (TOOL_SETTINGS*)(void*)((FHandleWrapper)styleDefs).FHandle;
					pointDrawing = new SwatchDrawing();
					CreateSymbolDrawing(pointDrawing, pToolSettings, eSTYLE_TYPE.ST_POINT, pRenderingInfo, null);
					// The point part takes its size from its own drawing, while the line and
					// region parts take theirs from _swatchRect.
					swatchSizePoint.Width = pointDrawing.Width;
					swatchSizePoint.Height = pointDrawing.Height;
				}
				SwatchDrawing lineDrawing = null;
				System.Windows.Size swatchSizeLine = default(System.Windows.Size);
				if ((collectionFlags & 2) != 0)
				{
					lineDrawing = new SwatchDrawing();
					CreateLineDrawing(lineDrawing, eSTYLE_TYPE.ST_LINE, pRenderingInfo, styleOverride, rgnWidth, rgnHeight, lnWidth, useAutoFontSize, fontHeight);
					swatchSizeLine.Width = _swatchRect.Width;
					swatchSizeLine.Height = _swatchRect.Height;
				}
				SwatchDrawing regionDrawing = null;
				System.Windows.Size swatchSizeRegion = default(System.Windows.Size);
				if ((collectionFlags & 1) != 0)
				{
					regionDrawing = new SwatchDrawing();
					CreateRectDrawing(regionDrawing, eSTYLE_TYPE.ST_REGION, pRenderingInfo, styleOverride, rgnWidth, rgnHeight, lnWidth, useAutoFontSize, fontHeight);
					swatchSizeRegion.Width = _swatchRect.Width;
					swatchSizeRegion.Height = _swatchRect.Height;
				}
				SwatchDrawing collectionDrawing = SwatchHelper.CreateCollectionStyleSwatch(pointDrawing, swatchSizePoint, lineDrawing, swatchSizeLine, regionDrawing, swatchSizeRegion);
				if (styleOverride is IDisposable disposable)
				{
					disposable.Dispose();
				}
				if (pointDrawing is IDisposable disposable2)
				{
					disposable2.Dispose();
				}
				if (lineDrawing is IDisposable disposable3)
				{
					disposable3.Dispose();
				}
				if (regionDrawing is IDisposable disposable4)
				{
					disposable4.Dispose();
				}
				// The old row drawing is disposed and replaced only after the combination
				// succeeds. On failure the previous drawing stays in place.
				if (collectionDrawing == null)
				{
					return false;
				}
				if (((LabelRow)row).SwatchDrawing is IDisposable disposable5)
				{
					disposable5.Dispose();
				}
				((LabelRow)row).SwatchDrawing = (ISwatchDrawing)(object)collectionDrawing;
				AdjustRowMargin(row, 0L);
				return true;
			}
			return false;
		}

		private void SetBitmapOpacity(LegendControl pLegendControl, double bitmapOpacity)
		{
			if (pLegendControl != null)
			{
				pLegendControl.BitmapOpacity = bitmapOpacity;
			}
		}

		private void SetLabelOrder(LegendControl pLegendControl, Order labelOrder)
		{
			if (pLegendControl != null)
			{
				pLegendControl.LabelOrder = labelOrder;
			}
		}

		private bool SkipStyleDef(ulong hStyleDef)
		{
			// A zero handle is never skipped.
			if (hStyleDef != 0)
			{
				return Module1.IsFlagged(hStyleDef) != 0;
			}
			return false;
		}

		private void ClearStringErrors()
		{
			_stringErrors.Clear();
		}

		private bool GetUseSharedSizeColumns(LegendInfo pLegendInfo)
		{
			if (pLegendInfo != null)
			{
				// Ranged legends always share column sizes, raster legends share them unless the
				// display type is continuous, and all other sources do not.
				switch (pLegendInfo.legendSource)
				{
				case LegendSource.ranged:
					return true;
				case LegendSource.raster:
					return pLegendInfo.legendDisplayType != LEGEND_DISPLAY_TYPE.CONTINUOUS;
				}
			}
			return false;
		}

		private bool IsLegendFlagSupported(LegendInfo pLegendInfo, LegendFlags flag)
		{
			if (pLegendInfo != null)
			{
				LegendFlags legendFlags = GetLegendFlags(pLegendInfo);
				// True when every bit of flag is set in the legend's flags. For example, flags 6
				// with flag 2 gives true, and a zero flag always gives true.
				return flag == legendFlags || (legendFlags & flag) == flag;
			}
			return false;
		}

		private bool PreferPaletteDisplay(int numEntries)
		{
			long threshold = SwatchThresholdDefault;
			// A parsed value is clamped to the range 0 to int.MaxValue. For example, -5 becomes 0,
			// so only zero or negative entry counts prefer the palette. TryParse zeroes threshold
			// on failure, so that case falls through to the default: with 20, 20 entries give true
			// and 21 give false.
			if (long.TryParse(ConfigurationManager.AppSettings["LegendSwatchThreshold"], out threshold))
			{
				if (threshold < 0)
				{
					threshold = 0L;
				}
				else
				{
					threshold = (threshold > int.MaxValue) ? int.MaxValue : threshold;
				}
				return numEntries <= threshold;
			}
			return numEntries <= SwatchThresholdDefault;
		}

		private unsafe bool CreateLineDrawing(SwatchDrawing drawing, eSTYLE_TYPE stType, ENHANCED_RENDERING_INFO* pRenderingInfo, List<ulong> pStyleOverride, int rgnWidth, int rgnHeight, int lnWidth, FontAutoSizeSetting useAutoFontSize, int fontHeight)
		{
			if (drawing == null)
			{
				return false;
			}
			if (pStyleOverride == null)
			{
				return false;
			}
			if (stType != eSTYLE_TYPE.ST_LINE)
			{
				return false;
			}
			int count = pStyleOverride.Count;
			// The first handle must be non-zero. The swatch size is computed from it, then one
			// line is added per handle, each with that same size.
			bool result = count >= 1 && pStyleOverride[0] != 0;
			if (result)
			{
				result = CalcStyleSwatchSize(pStyleOverride[0], eSTYLE_TYPE.ST_LINE, pRenderingInfo, pStyleOverride, rgnWidth, rgnHeight, lnWidth, useAutoFontSize, fontHeight);
				if (result)
				{
					EdgeMode edgeMode = StyleInterop.EnhancedRenderingToEdgeMode(pRenderingInfo);
					for (int i = 0; i < count; i++)
					{
						TOOL_SETTINGS* pToolSettings = (TOOL_SETTINGS*)pStyleOverride[i];
						double swatchWidth = WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Width, _hres);
						double swatchHeight = WpfHelper.ConvertFromDeviceToWpf(_swatchRect.Height, _vres);
						// The pen is read from the start of the tool-settings structure.
						s_cpen sCPen = *(s_cpen*)pToolSettings;
						drawing.AddLine(swatchWidth, swatchHeight, WpfStyles.ConvertCPenToWpfPen(sCPen), edgeMode);
					}
				}
			}
			return result;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseUnmanagedResources, since DisposeManagedResources only
			// forwards to it.
			if (disposing)
			{
				DisposeManagedResources();
			}
			else
			{
				ReleaseUnmanagedResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Prevents the runtime from finalizing the object again after explicit disposal.
			GC.SuppressFinalize(this);
		}
	}
}
