/*
 * Builds an editable copy of a legend control's frame settings and turns the user's edits into one
 * "Alter Designer Frame" command string. The constructor copies titles, fonts, rows, ordering and
 * layout from the control, then resizes swatch bitmaps to fit a 100x40 cell. Every setter raises
 * PropertyChanged for binding and sets a matching Edited flag, and ClearAllEdits resets those
 * flags at the end of construction. GenerateFrameMapBasic then reads the flags and emits only the
 * clauses whose values changed. Row order is tracked through two CollectionViewSource views over
 * LabelRows: the live sorted view and a snapshot sorted once at construction.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using Color = System.Windows.Media.Color;

namespace TeltaTro.MelsaNex.Controls
{
	public class LegendFrameProperties : INotifyPropertyChanged
	{
		/// <summary>
		/// Stays false for the whole constructor and becomes true only at its end. SetDisplayIndex
		/// skips its work while it is false, and the PaperUnitType, AutoFontSize and sample-size
		/// setters record an edit only once it is true.
		/// </summary>
		private readonly bool _doneInitializing;
		/// <summary>
		/// Set from outside through DlgInitDone. Together with _doneInitializing it keeps values
		/// assigned while the dialog is being filled in from counting as user edits.
		/// </summary>
		private bool _dlgInitDone;

		public LegendFrameProperties(LegendControl legendControl)
		{
	        // The property setters below run during construction and set their Edited flags.
	        // ClearAllEdits at the end resets them, so that only later changes count.
	        _dlgInitDone = false;
			_doneInitializing = false;

			FrameTitle = legendControl.Title;
			FrameSubtitle = legendControl.Subtitle;
			DisplayAsColorBar = legendControl.DisplayAsColorBar;

			bool recordCountVisible = false;
			// LabelRowsView is still null here, so the LabelRows setter skips rebinding the view.
			LabelRows = new ObservableCollection<LabelRow>();
			foreach (LabelRow origRow in legendControl.LegendRows)
			{
				var swatchWidth = origRow.SwatchWidth;
				var swatchHeight = origRow.SwatchHeight;
				// The swatch is always copied rather than shared with the source row, whichever
				// branch below runs.
				Bitmap origBitmap;
                // Bitmap size is critical for proper scaling.
                // We give the ImageButton in the Swatch column a width and height of 100x40 pixels.
                // Set the max swatch width or height to 100x40 without changing its proportions.
				if (origRow.SwatchWidth > 100.0 || origRow.SwatchHeight > 40.0)
				{
					// Size of the source bitmap, converted below into WPF units using its
					// resolution, to test whether the image itself already fits the cell even
					// though the row's declared swatch size is too large.
					double columnWidth = origRow.StyleSwatch.Width;
					double columnHeight = origRow.StyleSwatch.Height;
					WpfHelper.ResizeToWpfPixels(ref columnWidth, ref columnHeight, origRow.StyleSwatch.VerticalResolution, origRow.StyleSwatch.HorizontalResolution);
					if (columnWidth <= 100.0 && columnHeight <= 40.0)
					{
						// The image fits, so it is copied at its own size. Only the reported width
						// and height are clamped.
						origBitmap = new Bitmap(origRow.StyleSwatch);
						swatchWidth = Math.Min(origRow.SwatchWidth, 100.0);
						swatchHeight = Math.Min(columnHeight, 40.0);
					}
					else
					{
						// Row height is dictated by column constraints.
						swatchWidth = Math.Min(origRow.SwatchWidth, 100.0);
						swatchHeight = Math.Min(origRow.SwatchHeight, 40.0);

						// Convert min sample dimensions into device pixels.
						// Make bitmap large enough to display expected sample 
						var columnWidthTarget = WpfHelper.ConvertFromWpfToDevice(new System.Windows.Size(swatchWidth, swatchHeight), origRow.StyleSwatch.VerticalResolution, origRow.StyleSwatch.HorizontalResolution);

                        // Determine smallest scaling factor required.
                        var scaleX = columnWidthTarget.Width / origRow.StyleSwatch.Width;
                        var scaleY = columnWidthTarget.Height / origRow.StyleSwatch.Height;
                        // The smaller factor keeps the aspect ratio and makes both sides fit. For
                        // example, a 100x40 pixel target and a 400x80 bitmap give scaleX 0.25 and
                        // scaleY 0.5. The scale is 0.25, so the new bitmap is 100x20.
                        var scale = Math.Min(scaleX, scaleY);

                        // Create smaller bitmap.
                        var targetWidth = Math.Max((int)(origRow.StyleSwatch.Width * scale), 2);
                        var targetHeight = Math.Max((int)(origRow.StyleSwatch.Height * scale), 2);
						origBitmap = new Bitmap(origRow.StyleSwatch, targetWidth, targetHeight);
					}
				}
				else
				{
					origBitmap = new Bitmap(origRow.StyleSwatch);
				}
				// DisplayIndex is copied separately from the constructor arguments, so the row
				// keeps the source's current position as well as its OriginalIndex.
				var row = new LabelRow(origRow.OriginalIndex, origBitmap, swatchWidth, swatchHeight, origRow.Label, origRow.Count, origRow.IsVisible)
				{
					DisplayIndex = origRow.DisplayIndex
				};
				LabelRows.Add(row);
				// The flag turns true as soon as one row has a non-null Count, and the check stops
				// once that happens.
				if (!recordCountVisible)
					recordCountVisible = origRow.Count != null;
			}

            // A column count below 1 from the control is raised to 1.
            NumColumns = Math.Max(legendControl.ColumnsNumber, 1);
            ColorBarHorizontal = legendControl.IsHorizontal;
		    // Record counts are offered only if the control supports them and at least one row
		    // actually has a count.
		    SupportsRecordCount = legendControl.SupportsRecordCount && recordCountVisible;
			ShowRecordCount = legendControl.ShowRecordCount;
			BitmapOpacity = legendControl.BitmapOpacity;

			TitleFontProperties = SetupFontProperties(legendControl, TextObjectType.Title);
			SubtitleFontProperties = SetupFontProperties(legendControl, TextObjectType.Subtitle);
		    LabelFontProperties = SetupFontProperties(legendControl, TextObjectType.Row);

			// The view must exist before LabelOrder is assigned, because the LabelOrder setter
			// sorts LabelRowsView.
			LabelRowsView = new CollectionViewSource {Source = LabelRows, Culture = Thread.CurrentThread.CurrentUICulture};
			SupportsCustomOrder = legendControl.SupportsCustomOrder;
			SupportsDefaultOrder = legendControl.SupportsDefaultOrder;
			SupportsLabelSorting = legendControl.SupportsLabelSorting;
			HasAllOthers = legendControl.HasAllOthers;
			// SetDisplayIndex does nothing during construction, so the rows keep the DisplayIndex
			// values copied from the control. The setter still sorts the view and sets
			// LabelOrderEdited, which ClearAllEdits clears next.
			LabelOrder = legendControl.LabelOrder;
			ClearAllEdits();
			// A second view over the same rows is sorted once, with the final argument false, and
			// never re-sorted. GetInitialRowIndex reads positions from it so that Custom order
			// clauses can refer to rows by their starting position.
			InitialLabelRowsView = new CollectionViewSource { Source = LabelRows, Culture = Thread.CurrentThread.CurrentUICulture };
			LegendSorter.SortLegendRows(InitialLabelRowsView, LabelOrder, HasAllOthers, false);

			_doneInitializing = true;
		}

		/// <summary>
		/// Chooses the title, subtitle or row font getter from textObjectType; any value other than
		/// Title or Subtitle is treated as the row font. Returns null when the control's getter
		/// reports failure.
		/// </summary>
		private static IFontProperties SetupFontProperties(LegendControl legendControl, TextObjectType textObjectType)
		{
			string fontName;
			double fontSizePoints;
            bool isBold, isItalic;
			Color fontColor;

			IFontProperties fontProperties = null;
			bool okay;
		    if (textObjectType == TextObjectType.Title)
		        okay = legendControl.GetTitleFont(out fontName, out fontSizePoints, out isItalic, out isBold, out fontColor);
		    else if (textObjectType == TextObjectType.Subtitle)
		        okay = legendControl.GetSubtitleFont(out fontName, out fontSizePoints, out isItalic, out isBold, out fontColor);
		    else
		        okay = legendControl.GetRowsFont(out fontName, out fontSizePoints, out isItalic, out isBold, out fontColor);

		    if (okay)
				fontProperties = new FontProperties(fontName, fontSizePoints, isItalic, isBold, fontColor);
			return fontProperties;
		}

	    public string FrameTitle
	    {
		    get { return _frameTitle; }
	        set
	        {
		        if (_frameTitle == value) 
					return;
				_frameTitle = value;
				NotifyPropertyChanged("FrameTitle");
	            FrameTitleEdited = true;
	        }
	    }

	    private string _frameTitle;

		/// <summary>
		/// Returns the text after " Title". A quoted title is returned when the title was edited,
		/// or when isThematic and ManualFrameTitle are both true. " Auto" is returned for an
		/// unedited thematic frame, and an empty string otherwise.
		/// </summary>
		private string GetMapBasicFrameTitle(bool isThematic)
		{
			var result = "";
            if (FrameTitleEdited || (isThematic && ManualFrameTitle))
            {
				// Embedded quotes are doubled so the title stays one quoted literal. For example,
				// the title a"b is written as "a""b".
				string newText = FrameTitle?.Replace("\"", "\"\"");
	            result = $" \"{newText}\"";
            }
			else if (isThematic)
			{
				result = " Auto";
			}
			return result;
		}

	    public string FrameSubtitle
	    {
		    get { return _frameSubtitle; }
	        set
		    {
		        if (value == _frameSubtitle)
		            return;
		        _frameSubtitle = value;
		        NotifyPropertyChanged("FrameSubtitle");
		        FrameSubtitleEdited = true;
		    }
	    }

	    private string _frameSubtitle;

		/// <summary>
		/// Works like GetMapBasicFrameSubtitle's title counterpart, using the subtitle value and
		/// its flags.
		/// </summary>
		private string GetMapBasicFrameSubtitle(bool isThematic)
		{
			var result = "";
			if (FrameSubtitleEdited || (isThematic && ManualFrameSubtitle))
			{
				string newText = FrameSubtitle?.Replace("\"", "\"\"");
				result = $" \"{newText}\"";
			}
			else if (isThematic)
			{
				result = " Auto";
			}
			return result;
		}

		public int NumColumns
		{
			get { return _numColumns; }
			set
			{
				if (value == _numColumns) 
					return;
				_numColumns = value;
				NotifyPropertyChanged("NumColumns");
				NumColumnsEdited = true;
			}
		}

		private int _numColumns;

		public bool ColorBarHorizontal
		{
			get { return _colorBarHorizontal; }
			set
			{
				if (value == _colorBarHorizontal) 
					return;
				_colorBarHorizontal = value;
				NotifyPropertyChanged("ColorBarHorizontal");
				ColorBarHorizontalEdited = true;
			}
		}

		private bool _colorBarHorizontal;

		public short PaperUnitType
		{
			get { return _paperUnitType; }
			set
			{
				// The Edited flag is set before the new value is stored. A real change counts as
				// an edit only after both initialization flags are true.
				if (_paperUnitType == value) 
					return;
				// PaperUnitTypeEdited also makes the three sample-size setters record edits, and
				// it makes GenerateSwatchSizeClause and GenerateColorBarClause emit every size.
				if (_doneInitializing && _dlgInitDone)
					PaperUnitTypeEdited = true;
				_paperUnitType = value;
				NotifyPropertyChanged("PaperUnitType");
			}
		}

		private short _paperUnitType;

		public int AutoFontSize
		{
			get { return _autoFontSize; }
			set
			{
				// CompareTo on the int works like an equality test here.
				if (_autoFontSize.CompareTo(value) == 0) 
					return;
				if (_doneInitializing && _dlgInitDone)
					AutoFontSizeEdited = true;
				_autoFontSize = value;
				NotifyPropertyChanged("AutoFontSize");
			}
		}

		private int _autoFontSize;

		public double RegionSampleWidth
		{
			get { return _regionSampleWidth; }
			set
			{
				// A value within the CompareDoubles tolerance of the current one counts as no
				// change. It also clears RegionSampleWidthEdited, so setting a value back to
				// nearly the current value removes an earlier edit mark.
				if (CompareDoubles(_regionSampleWidth, value))
				{
					RegionSampleWidthEdited = false;
					return;
				}
				// Once the paper unit has changed, sizes count as edited even before DlgInitDone
				// is set, so converted values are written out with the new unit.
				if ((_doneInitializing && _dlgInitDone) || PaperUnitTypeEdited)
					RegionSampleWidthEdited = true;
				_regionSampleWidth = value;
				NotifyPropertyChanged("RegionSampleWidth");
			}
		}

		private double _regionSampleWidth;

		public double RegionSampleHeight
		{
			get { return _regionSampleHeight; }
			set
			{
				// Follows the same tolerance and edit rules as RegionSampleWidth.
				if (CompareDoubles(_regionSampleHeight, value))
				{
					RegionSampleHeightEdited = false;
					return;
				}
				if ((_doneInitializing && _dlgInitDone) || PaperUnitTypeEdited)
					RegionSampleHeightEdited = true;
				_regionSampleHeight = value;
				NotifyPropertyChanged("RegionSampleHeight");
			}
		}

		private double _regionSampleHeight;

		public double LineSampleWidth
		{
			get { return _lineSampleWidth; }
			set
			{
				// Follows the same tolerance and edit rules as RegionSampleWidth.
				if (CompareDoubles(_lineSampleWidth, value))
				{
					LineSampleWidthEdited = false;
					return;
				}
				if ((_doneInitializing && _dlgInitDone) || PaperUnitTypeEdited)
					LineSampleWidthEdited = true;
				_lineSampleWidth = value;
				NotifyPropertyChanged("LineSampleWidth");
			}
		}

		private double _lineSampleWidth;

		public bool DisplayAsColorBar { get; set; }

		/// <summary>
		/// The setter only stores the value and raises no notification.
		/// </summary>
		public bool DlgInitDone
		{
			get { return _dlgInitDone; }
			set
			{
				_dlgInitDone = value;
			}
		}

		public string PaperUnitAbbr
		{
			get { return _paperUnitAbbr; }
			set
			{
				if (_paperUnitAbbr == value) 
					return;
				_paperUnitAbbr = value;
				NotifyPropertyChanged("PaperUnitAbbr");
			}
		}

		private string _paperUnitAbbr;

		/// <summary>
		/// The tolerance is relative to d1: 1e-4 of its absolute value. For d1 = 2.0, any d2 from
		/// 1.9998 to 2.0002 counts as equal. When d1 is 0, only an exact 0 matches.
		/// </summary>
		private bool CompareDoubles(double d1, double d2)
		{
			var fivePercent = Math.Abs(d1 * 1e-4);
			return Math.Abs(d1 - d2) <= fivePercent;
		}

		public bool SupportsCustomOrder { get; private set; }

		public bool SupportsDefaultOrder { get; private set; }

		public bool SupportsLabelSorting { get; private set; }

		public bool SupportsRecordCount { get; private set; }

		public bool ShowRecordCount
		{
			get { return _showRecordCount; }
			set
			{
				if (value == _showRecordCount) 
					return;
				_showRecordCount = value;
				NotifyPropertyChanged("ShowRecordCount");
				ShowRecordCountEdited = true;
			}
		}

		private bool _showRecordCount;

		public ObservableCollection<LabelRow> LabelRows
		{
			get { return _labelRows; }
			// There is no equality check, so assigning a collection always marks LabelRowsEdited.
			// GenerateStyleClause then writes ID, Text and Display for every row.
			set
			{
				_labelRows = value;
				NotifyPropertyChanged("LabelRows");
				LabelRowsEdited = true;
				// The live view is pointed at the new collection. InitialLabelRowsView keeps the
				// source it was given at construction.
				if (LabelRowsView != null)
					LabelRowsView.Source = LabelRows;
			}
		}

		private ObservableCollection<LabelRow> _labelRows;

		public CollectionViewSource LabelRowsView { get; set; }
		private CollectionViewSource InitialLabelRowsView { get; set; }

		/// <summary>
		/// Throws if called before the constructor has created LabelRowsView.
		/// </summary>
		public void RefreshView()
		{
			LabelRowsView.View.Refresh();
		}

		public Order LabelOrder
		{
			get { return _labelOrder; }
			set
			{
				// Orders that the control rejects for these Supports flags are dropped silently,
				// with no notification or edit flag.
				if (LegendControl.ValidateLabelOrder(value, SupportsCustomOrder, SupportsDefaultOrder, SupportsLabelSorting))
				{
					_labelOrder = value;
					NotifyPropertyChanged("LabelOrder");
					LabelOrderEdited = true;
					// DisplayIndex is updated before sorting, because
					// SetDisplayIndexToMatchCurrentOrder reads positions from the view in its
					// current sort.
					SetDisplayIndex(value);
					SortLegendRows();
					FireSortOrderEvents();
				}
			}
		}

		private Order _labelOrder;


		/// <summary>
		/// Ascending and Descending reset each row to its OriginalIndex. Custom freezes the current
		/// view order into DisplayIndex. Any other order leaves DisplayIndex unchanged.
		/// </summary>
		private void SetDisplayIndex(Order newOrder)
		{
			if (!_doneInitializing)
				return;
			switch (newOrder)
			{
				case Order.Ascending:
				case Order.Descending:
				    SetDisplayIndexToMatchOriginalOrder();
				    break;
				case Order.Custom:
				    SetDisplayIndexToMatchCurrentOrder();
				    break;
				default:
				    break;
			}
		}

		private void SetDisplayIndexToMatchOriginalOrder()
		{
			for (int i = 0; i < LabelRows.Count; ++i)
			{
				var labelRow = GetLabelRowByDisplayIndex(i);
			    if (labelRow != null)
			        labelRow.DisplayIndex = labelRow.OriginalIndex;
			}
		}

		/// <summary>
		/// Walks the view in its current sort, so the row at view position i gets DisplayIndex i.
		/// This makes the on-screen order the custom order.
		/// </summary>
		private void SetDisplayIndexToMatchCurrentOrder()
		{
			for (int i = 0; i < LabelRows.Count; ++i)
			{
				var labelRow = GetLabelRowByDisplayIndex(i);
			    if (labelRow != null)
			        labelRow.DisplayIndex = i;
			}
		}

		/// <summary>
		/// The final argument is true here and false for the snapshot sort in the constructor.
		/// </summary>
		private void SortLegendRows()
		{
			LegendSorter.SortLegendRows(LabelRowsView, LabelOrder, HasAllOthers, true);
		}

		/// <summary>
		/// IsAscending and the other order properties below are computed from LabelOrder and have
		/// no setters, so their change notifications are raised here by hand.
		/// </summary>
		private void FireSortOrderEvents()
		{
			NotifyPropertyChanged("IsAscending");
			NotifyPropertyChanged("IsDescending");
			NotifyPropertyChanged("IsCustom");
			NotifyPropertyChanged("IsDefault");
		}

		/// <summary>
		/// Label-based ascending counts as ascending too, matching the Ascending branch of
		/// GenerateOrderClause.
		/// </summary>
		public bool IsAscending => (LabelOrder == Order.Ascending) || (LabelOrder == Order.AscendingLabel);

	    public bool IsDescending => (LabelOrder == Order.Descending) || (LabelOrder == Order.DescendingLabel);

	    public bool IsCustom => (LabelOrder == Order.Custom);

	    public bool IsDefault => (LabelOrder == Order.Default);

	    public bool HasAllOthers
		{
			get { return _hasAllOthers; }
			private set
			{
				if (_hasAllOthers == value) 
					return;
				_hasAllOthers = value;
				NotifyPropertyChanged("HasAllOthers");
			}
		}

		private bool _hasAllOthers;

		public double BitmapOpacity
		{
			get { return _bitmapOpacity; }
			set
			{
				// Only the value is stored. There is no Edited flag, so opacity changes never
				// cause an Alter command to be generated.
				if (WpfHelper.DoublesEqual(_bitmapOpacity, value))
					return;

				_bitmapOpacity = value;
				NotifyPropertyChanged("BitmapOpacity");
			}
		}

		private double _bitmapOpacity = 1.0;

		public IFontProperties TitleFontProperties
		{
			get { return _titleFontProperties; }
			set
			{
				_titleFontProperties = value;
				NotifyPropertyChanged("TitleFontProperties");
				TitleFontPropertiesEdited = true;
			}
		}

		private IFontProperties _titleFontProperties;

		public IFontProperties SubtitleFontProperties
		{
			get { return _subtitleFontProperties; }
			set
			{
				_subtitleFontProperties = value;
				NotifyPropertyChanged("SubtitleFontProperties");
				SubtitleFontPropertiesEdited = true;
			}
		}

		private IFontProperties _subtitleFontProperties;

		public IFontProperties LabelFontProperties
		{
			get { return _labelFontProperties; }
			set
			{
				_labelFontProperties = value;
				NotifyPropertyChanged("LabelFontProperties");
				LabelFontPropertiesEdited = true;
			}
		}

		private IFontProperties _labelFontProperties;

		public bool FrameTitleEdited { get; set; }

		protected bool ManualFrameTitle { get; set; }

		public bool FrameSubtitleEdited { get; set; }

		protected bool ManualFrameSubtitle { get; set; }

		public bool NumColumnsEdited { get; set; }

		public bool ColorBarHorizontalEdited { get; set; }

		public bool ShowRecordCountEdited { get; set; }

		public bool LabelOrderEdited { get; set; }

		public bool LineSampleWidthEdited { get; set; }

		public bool RegionSampleWidthEdited { get; set; }

		public bool RegionSampleHeightEdited { get; set; }

		public bool AutoFontSizeEdited { get; set; }

		public bool PaperUnitTypeEdited { get; set; }

		public bool LabelRowsEdited
		{
			// Edits made inside individual rows also count, though ClearAllEdits can only clear
			// the collection-level backing field.
			get { return (_labelRowsEdited || AnyLabelsEdited); }
			set { _labelRowsEdited = value; }
		}

		private bool _labelRowsEdited;

		public bool TitleFontPropertiesEdited
		{
			// A font object that reports its own edits counts as edited. A null font object counts
			// as not edited.
			get { return (_titleFontPropertiesEdited || TitleFontProperties?.IsEdited == true); }
			set { _titleFontPropertiesEdited = value; }
		}

		private bool _titleFontPropertiesEdited;

		public bool SubtitleFontPropertiesEdited
		{
			get { return (_subtitleFontPropertiesEdited || SubtitleFontProperties?.IsEdited == true); }
			set { _subtitleFontPropertiesEdited = value; }
		}

		private bool _subtitleFontPropertiesEdited;

		public bool LabelFontPropertiesEdited
		{
			get { return (_labelFontPropertiesEdited || LabelFontProperties?.IsEdited == true); }
			set { _labelFontPropertiesEdited = value; }
		}

		private bool _labelFontPropertiesEdited;

		/// <summary>
		/// Resets the edit flags at the end of construction. PaperUnitTypeEdited is not among them,
		/// and the row and font objects keep their own IsEdited and LabelEdited state.
		/// </summary>
		private void ClearAllEdits()
		{
			FrameTitleEdited = false;
			FrameSubtitleEdited = false;
			NumColumnsEdited = false;
			ColorBarHorizontalEdited = false;
			ShowRecordCountEdited = false;
			LabelOrderEdited = false;
			LabelRowsEdited = false;
			TitleFontPropertiesEdited = false;
			SubtitleFontPropertiesEdited = false;
			LabelFontPropertiesEdited = false;
			LineSampleWidthEdited = false;
			RegionSampleWidthEdited = false;
			RegionSampleHeightEdited = false;
			AutoFontSizeEdited = false;
		}

		/// <summary>
		/// The getter walks the rows through LabelRowsEdited and AnyVisiblityEdited on every read.
		/// </summary>
		public bool HaveAnyEdits => FrameTitleEdited || FrameSubtitleEdited || NumColumnsEdited ||
		                            ShowRecordCountEdited || LabelOrderEdited || ColorBarHorizontalEdited || LabelRowsEdited
		                            || TitleFontPropertiesEdited || SubtitleFontPropertiesEdited || LabelFontPropertiesEdited || AnyVisiblityEdited ||
		                            LineSampleWidthEdited || RegionSampleHeightEdited || RegionSampleWidthEdited ||
		                            AutoFontSizeEdited || PaperUnitTypeEdited;

	    /// <summary>
	    /// Stops at the first row whose label was edited. An empty collection gives false.
	    /// </summary>
	    public bool AnyLabelsEdited
		{
			get
			{
				bool anyEdited = false;
				foreach (var lablelRow in LabelRows)
				{
					if (lablelRow.LabelEdited)
					{
						anyEdited = true;
						break;
					}
				}
				return anyEdited;
			}
		}

		public bool AnyVisiblityEdited
		{
			get
			{
				bool anyEdited = false;
				foreach (var lablelRow in LabelRows)
				{
					if (lablelRow.VisibilityEdited)
					{
						anyEdited = true;
						break;
					}
				}
				return anyEdited;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// When no handler is attached the event is not raised.
		/// </summary>
		private void NotifyPropertyChanged(string propName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
		}

		/// <summary>
		/// Returns an empty string when nothing was edited. Otherwise it joins the clauses in a
		/// fixed order: auto font, swatch size, color bar, title, subtitle, columns, order, style.
		/// Each clause adds its own leading space or returns an empty string.
		/// </summary>
		public string GenerateFrameMapBasic(long winId, int mbFrameId)
		{
			var result = "";
			if (HaveAnyEdits)
			{
				result += $"Alter Designer Frame Window {winId} Id {mbFrameId}";
				result += GenerateAutoFontClause();
				result += GenerateSwatchSizeClause();
				result += GenerateColorBarClause();
				// With isThematic false, the title text is written only if the title itself was
				// edited. A font-only edit gives " Title" followed directly by the font clause.
				result += GenerateTitleClause(false);
				result += GenerateSubtitleClause(false);
				result += GenerateColumnsClause();
				result += GenerateOrderClause();
				result += GenerateStyleClause();
			}
			return result;
		}

		/// <summary>
		/// Gives " Count On" or " Count Off", or an empty string when the setting was not edited.
		/// It is called only from within the Style clause.
		/// </summary>
		private string GenerateShowRecordCountClause()
		{
			var result = "";
			if (ShowRecordCountEdited)
				result += $" Count {(ShowRecordCount ? "On" : "Off")}";
			return result;
		}

		private string GenerateSwatchSizeClause()
		{
			var result = "";
			if (!DisplayAsColorBar)
			{
				// Numbers are formatted with the "en" culture so the decimal separator is always a
				// period. For example 0.5 prints as "0.5" even under a culture that would write
				// "0,5".
				if (LineSampleWidthEdited || PaperUnitTypeEdited)
					result += " Line Width " + LineSampleWidth.ToString(CultureInfo.GetCultureInfo("en")) + " Units " +
					          $" \"{PaperUnitAbbr}\" ";
				if (RegionSampleHeightEdited || PaperUnitTypeEdited)
					result += " Region Height " + RegionSampleHeight.ToString(CultureInfo.GetCultureInfo("en")) + " Units " +
					          $" \"{PaperUnitAbbr}\" ";
				if (RegionSampleWidthEdited || PaperUnitTypeEdited)
					result += " Region Width " + RegionSampleWidth.ToString(CultureInfo.GetCultureInfo("en")) + " Units " +
					          $" \"{PaperUnitAbbr}\" ";
			}
			return result;
		}

		private string GenerateColorBarClause()
		{
			var result = "";
			if (DisplayAsColorBar)
			{
				// A bar frame writes " Bar" only when a size or its direction changed. Thickness
				// comes from RegionSampleWidth and Length from RegionSampleHeight, and all three
				// size flags trigger both numbers together.
				if (RegionSampleHeightEdited || RegionSampleWidthEdited || PaperUnitTypeEdited || ColorBarHorizontalEdited)
				{
					result += " Bar";
					if (RegionSampleHeightEdited || RegionSampleWidthEdited || PaperUnitTypeEdited)
						result += " Thickness " + RegionSampleWidth.ToString(CultureInfo.GetCultureInfo("en")) + " Length " +
						          RegionSampleHeight.ToString(CultureInfo.GetCultureInfo("en")) + " Units " +
						          $" \"{PaperUnitAbbr}\" ";
					if (ColorBarHorizontalEdited)
					{
						if (ColorBarHorizontal)
							result += $" Horizontal";
						else
							result += $" Vertical";
					}
				}
			}
			return result;
		}

		private string GenerateAutoFontClause()
		{
			string result = "";
			if (AutoFontSizeEdited)
			{
				// Values 2 and 3 both give OFF and 1 gives ON. Any other value adds nothing, even
				// when the setting is marked edited.
				if (AutoFontSize == 2)
				{
					result += " Auto Font Size OFF ";
				}
				else
				{
					if (AutoFontSize == 1)
					{
						result += " Auto Font Size ON ";
					}
					else
					{
						if (AutoFontSize == 3)
						{
							result += " Auto Font Size OFF ";
						}
					}
				}
			}
			return result;
		}

		private string GenerateTitleClause(bool isThematic)
		{
			var result = "";
			if (FrameTitleEdited || TitleFontPropertiesEdited)
			{
				result += " Title";
				result += GetMapBasicFrameTitle(isThematic);

				if (TitleFontPropertiesEdited)
				{
					var title = TitleFontProperties.GetFontClause();
					if (title != null)
						result += $" {title}";
				}
			}
			return result;
		}

		private string GenerateSubtitleClause(bool isThematic)
		{
			var result = "";
			if (FrameSubtitleEdited || SubtitleFontPropertiesEdited)
			{
				result += " Subtitle";
				result += GetMapBasicFrameSubtitle(isThematic);

				if (SubtitleFontPropertiesEdited)
				{
					var subtitle = SubtitleFontProperties.GetFontClause();
					if (subtitle != null)
						result += $" {subtitle}";
				}
			}
			return result;
		}

		private string GenerateColumnsClause()
		{
			var result = "";
			if (NumColumnsEdited)
				result += $" Columns {NumColumns}";
			return result;
		}

		private string GenerateOrderClause()
		{
			var result = "";
			if (LabelOrderEdited)
			{
				result += " Order";
				if ((LabelOrder == Order.Ascending) || (LabelOrder == Order.AscendingLabel))
				{
					result += " Ascending";
				}
				else if ((LabelOrder == Order.Descending) || (LabelOrder == Order.DescendingLabel))
				{
					result += " Descending";
				}
				else if (LabelOrder == Order.Custom)
				{
                    result += " Custom";
                    // Rows are listed in display order as their 1-based positions in the snapshot
                    // view. If display order holds the snapshot's third, first and second rows,
                    // the result is " Order Custom 3, 1, 2".
                    for (int index = 0; index < LabelRows.Count; ++index)
					{
						var labelRow = GetLabelRowByDisplayIndex(index);
					    if (labelRow != null)
					    {
					        // A row not found in the snapshot view gives position 0, which is
					        // written as 1.
					        var initialIndex = GetInitialRowIndex(labelRow) + 1;
					        result += $" {initialIndex}";
					        if (index < LabelRows.Count - 1)
					            result += ",";
					    }
					}
				}
				else
				{
                    result += " Default";
                }
			}
			return result;
		}

		private string GenerateStyleClause()
		{
			string result = "";
			// " Style" is written when any row-level or label-font edit exists, and then only the
			// parts that apply are added after it.
			if (LabelRowsEdited || LabelFontPropertiesEdited || ShowRecordCountEdited || AnyVisiblityEdited)
			{
				result += " Style";

				if (LabelFontPropertiesEdited)
				{
					var fontProps = LabelFontProperties.GetFontClause();
					if (fontProps != null)
						result += $" {fontProps}";
				}

				if (ShowRecordCountEdited)
				{
					result += GenerateShowRecordCountClause();
				}

				if (LabelRowsEdited || AnyVisiblityEdited)
				{
					for (int index = 0; index < LabelRows.Count; ++index)
					{
						// The ID is the row's 1-based position in the current view, not its
						// OriginalIndex.
						var labelRow = GetLabelRowByDisplayIndex(index);
					    if (labelRow != null)
					    {
					        // Replacing the whole collection sets _labelRowsEdited, which writes
					        // ID, Text and Display for every row. Otherwise only rows with their
					        // own label or visibility edits are written, each with only the parts
					        // that changed.
					        if (labelRow.LabelEdited || _labelRowsEdited || labelRow.VisibilityEdited)
					        {
					            int rowId = index + 1;
					            result += $" ID {rowId}";
					        }

					        if (labelRow.LabelEdited || _labelRowsEdited)
					        {
					            string newText = labelRow.Label?.Replace("\"", "\"\"");
					            result += $" Text \"{newText}\"";
					        }

					        if (labelRow.VisibilityEdited || _labelRowsEdited)
					            result += $" Display {(labelRow.IsVisible ? "On" : "Off")}";
					    }
					}
				}
			}
			return result;
		}

		private int GetInitialRowIndex(LabelRow labelRow)
		{
			// MoveCurrentTo returns false when the row is not in the snapshot view, and this
			// returns 0. It also changes that view's current item as a side effect.
			if (labelRow != null && InitialLabelRowsView.View.MoveCurrentTo(labelRow))
				return InitialLabelRowsView.View.CurrentPosition;
			return 0;
		}

		public LabelRow GetLabelRowByDisplayIndex(int index)
		{
			return GetLabelRowByDisplayIndex(LabelRowsView.View, index);
		}

		/// <summary>
		/// Gives null when the position is outside the view or the item there is not a LabelRow.
		/// Moving the current position also changes the view's current item, which bound controls
		/// may follow.
		/// </summary>
		public static LabelRow GetLabelRowByDisplayIndex(ICollectionView iCollectionView, int index)
		{
			LabelRow retVal = null;

			if (iCollectionView.MoveCurrentToPosition(index))
				retVal = iCollectionView.CurrentItem as LabelRow;
			return retVal;
		}

    }
}
