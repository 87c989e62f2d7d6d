using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.EvdeVo.Properties;
using Xceed.Wpf.Toolkit;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// LegendFramePropertiesDialog
    /// </summary>
    public partial class LegendFramePropertiesDialog : WpfModalDialog, INotifyPropertyChanged
    {
        /// <summary>
        /// Controller
        /// </summary>
        public ILegendFramePropertiesController Controller
        {
            get;
            set;
        }

        /// <summary>
        /// LegendFrameProperties
        /// </summary>
        public LegendFrameProperties LegendFrameProperties
        {
            // legendFrameProperties must be non-null, since the constructor dereferences it before
            // any check. Controller may be null, and then the unit combo and thematic setup are
            // skipped.
            get;
            set;
        }

        /// <summary>
        /// Index of the unit the three sample text boxes are currently expressed in; conversions
        /// start from it.
        /// </summary>
        private int _previousSelection;
        /// <summary>
        /// Fixed at construction by DisplayAsColorBar and not rebuilt later.
        /// </summary>
        private readonly PaperUnitRanges _paperUnitRanges;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendFramePropertiesDialog"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="legendFrameProperties">The legend frame properties.</param>
        /// <param name="bIsThematic">if set to <c>true</c> [b is thematic].</param>
        public LegendFramePropertiesDialog(ILegendFramePropertiesController controller, LegendFrameProperties legendFrameProperties, bool bIsThematic)
            : base(controller)
        {
            Controller = controller;
            LegendFrameProperties = legendFrameProperties;

            // Disables updating of sampleswatch until initialization is done.
            LegendFrameProperties.DlgInitDone = false;
            if (legendFrameProperties.DisplayAsColorBar)
            {
                const double colorBarMin = 0.1;
                const double colorBarMax = 72;
                // Both bounds go from inches through WPF pixels to points, so the color-bar range
                // is held in points like the legend item range below.
                var min = WpfHelper.WpfPixelsToPoints(WpfHelper.InchesToWpfPixels(colorBarMin));
                var max = WpfHelper.WpfPixelsToPoints(WpfHelper.InchesToWpfPixels(colorBarMax));
                _paperUnitRanges = new PaperUnitRanges(Controller, min, max);
            }
            else
            {
                const int legendItemMin = 8;
                const int legendItemMax = 144; // 2 inches in points
                _paperUnitRanges = new PaperUnitRanges(Controller, legendItemMin, legendItemMax);
            }

            InitializeComponent();

            // Written with the invariant culture, so these start with a period as the decimal
            // separator whatever the user's locale.
            this.txtLineSampleWidth.Text = legendFrameProperties.LineSampleWidth.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.txtRegionSampleHeight.Text = legendFrameProperties.RegionSampleHeight.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.txtRegionSampleWidth.Text = legendFrameProperties.RegionSampleWidth.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Update the AutoFont checkbox from the stored setting.
            ParseAutoFontSetting(legendFrameProperties.AutoFontSize);

            // Hovering over any of the three sample boxes refreshes Min and Max for the unit now
            // chosen.
            this.txtLineSampleWidth.MouseEnter += new System.Windows.Input.MouseEventHandler(this.TxtLineSampleWidth_OnMouseEnter);
            this.txtRegionSampleHeight.MouseEnter += new System.Windows.Input.MouseEventHandler(this.TxtRegionSampleHeight_OnMouseEnter);
            this.txtRegionSampleWidth.MouseEnter += new System.Windows.Input.MouseEventHandler(this.TxtRegionSampleWidth_OnMouseEnter);

            // All XAML bindings resolve against the dialog's own members: LegendFrameProperties,
            // the commands, EditRowText and the Visibility properties.
            DataContext = this;

            if (Controller != null)
            {
                this.cbPaperUnits.ItemsSource = Controller.GetPaperUnitsList();
                _previousSelection = Controller.GetPaperUnitIndex(legendFrameProperties.PaperUnitType);
                // _previousSelection is set before SelectedItem, so the SelectionChanged this
                // raises sees no unit change: it only refreshes SelIndex and does not convert the
                // sizes. GetPaperUnitIndex must return an index inside the list from
                // GetPaperUnitsList.
                this.cbPaperUnits.SelectedItem = cbPaperUnits.Items[_previousSelection];

                // For thematic legends, we have to do a lot more work to initialize for alternate swatch type handling,
                // since we may be dealing with data from different layers, or possibly pulled off of the thematic now.
                // In this case, we'll ask the controller to do the initial hookup of swatch properties from layers.
                if (bIsThematic)
                {
                    Controller.InitThematicHandleSwatchProps(legendFrameProperties.RegionSampleWidth, legendFrameProperties.RegionSampleHeight, legendFrameProperties.LineSampleWidth);
                }

                // Runs after the selection is set, so SelectedIndex already reflects the stored
                // unit.
                AssignUnitLabels();
            }

            this.NumObjectsText = null;

            // Restore Default button should only show when a theme layer exists.
            this.btnRestoreDefault.Visibility = ((bIsThematic) ? Visibility.Visible : Visibility.Hidden);

            // DataGrid does not support return in cell, do not allow multi choice
            this.SupportsMultiLine = !bIsThematic;
            // Need to make sure we limit edit text box string sizes - note that thematics text is shorter since it can be generated from ranges.
            this.MaxLabelLength = bIsThematic ? 80 : 255;

            this.lblRegionSample.Content = (LegendFrameProperties.DisplayAsColorBar) ? Resource.WindowProp_Region_Sample_Label_ColorBar : Resource.WindowProp_Region_Sample_Label;
            this.lblWidth.Content = (LegendFrameProperties.DisplayAsColorBar) ? Resource.FrameProp_Thickness : Resource.WindowProp_Sample_Width;
            this.lblHeight.Content = (LegendFrameProperties.DisplayAsColorBar) ? Resource.FrameProp_Length : Resource.WindowProp_Sample_Height;

            ApplyFontToButton(btnTitleFont, LegendFrameProperties.TitleFontProperties);
            ApplyFontToButton(btnSubtitleFont, LegendFrameProperties.SubtitleFontProperties);
            ApplyFontToButton(btnLabelFont, LegendFrameProperties.LabelFontProperties);

            // There were bugs getting these events to fire from within Xaml, so we explicitly connected them in code
            this.listLabels.SelectionChanged += ListLabelsSelectionChanged;
            this.UpdateEditRowTextBox();

            // No drag pointer showing at start.
            HideDragPointer();

            // Connect the OK and Cancel command bindings
            CommandBindings.Add(new CommandBinding(OkCommand, OkCommandExecuted, OkCommandCanExecute));
            // OK and Cancel go through routed commands. Their Executed handlers set DialogResult
            // and close, and IsDefault and IsCancel let Enter and Esc reach them.
            btnOk.Command = OkCommand;
            CommandBindings.Add(new CommandBinding(CancelCommand, CancelCommandExecuted, CancelCommandCanExecute));
            btnCancel.Command = CancelCommand;

            // Dialog has been initialized and bindings have been setup.
            LegendFrameProperties.DlgInitDone = true;
        }

        void TxtRegionSampleWidth_OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SelIndex = cbPaperUnits.SelectedIndex;
        }

        void TxtRegionSampleHeight_OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SelIndex = cbPaperUnits.SelectedIndex;
        }

        void TxtLineSampleWidth_OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SelIndex = cbPaperUnits.SelectedIndex;
        }

        /// <summary>
        /// This method is to read the MappingProperties.Autofonsize property and toggle the Autofontsize checkbox state
        /// </summary>
        /// <param name="autoFontSize"></param>
        void ParseAutoFontSetting(int autoFontSize)
        {
            // Any value outside the three named settings checks the box, as Set does. This runs
            // while DlgInitDone is false, so the Checked and Unchecked handlers return early and
            // do not write AutoFontSize back.
            AutoFontSizeSetting tmp = (AutoFontSizeSetting)autoFontSize;
            switch(tmp)
            {
                case AutoFontSizeSetting.Set:
                    ChkBAutoFontSize.IsChecked = true;
                    break;
                case AutoFontSizeSetting.NotSet:
                    ChkBAutoFontSize.IsChecked = false;
                    break;
                case AutoFontSizeSetting.Uninitialized:
                    ChkBAutoFontSize.IsChecked = false;
                    break;
                default:
                    ChkBAutoFontSize.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Sets the tooltip to the error message if the control has validation issues otherwise it clears the tooltip.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The validation args.</param>
        void NumberError(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            Control ctrl = (Control)sender;
            // Each sample box shows the message of its current error, and the tooltip is cleared
            // when the error goes.
            ctrl.ToolTip = (e.Action == ValidationErrorEventAction.Added ? e.Error.ErrorContent.ToString() : String.Empty);
        }

        /// <summary>
        /// Gets or sets the edit row text.
        /// When setting it, will update the text of all selected rows.
        /// </summary>
        public string EditRowText
        {
            get
            {
                return _editRowText;
            }
            set
            {
                // Assigning the current text again writes nothing to the rows.
                if (value == _editRowText)
                {
                    return;
                }

                _editRowText = value;
                this.NotifyPropertyChanged("EditRowText");

                // Do not allow null string to be applied to the rows.
                if (_editRowText == null)
                {
                    return;
                }

                // With one row selected, UpdateEditRowTextBox writes that row's own label back
                // through here.
                foreach (var item in this.listLabels.SelectedItems)
                {
                    ((LabelRow)item).Label = _editRowText;
                }
            }
        }

        // Text of the edit row text box.
        private string _editRowText;

        /// <summary>
        /// Index of the selected paper unit; setting it updates Min and Max.
        /// </summary>
        public int SelIndex
        {
            get { return _selIndex; }
            set
            {
                _selIndex = value;
                // Min and Max are recomputed even when the index is unchanged.
                Min = _paperUnitRanges.GetMinForUnitType(_selIndex);
                Max = _paperUnitRanges.GetMaxForUnitType(_selIndex);
                this.NotifyPropertyChanged("SelIndex");
            }
        }

        // Current selected item index.
        private int _selIndex;

        /// <summary>
        /// This property is for databinding data of type [Min] to the label control.
        /// </summary>
        public double Min
        {
            get { return _min; }
            set
            {
                _min = value;
                NotifyPropertyChanged("Min");
            }
        }

        // Minimum value for the current paper unit.
        private double _min;

        /// <summary>
        /// This property is for databinding data of type [Max] to the label control.
        /// </summary>
        public double Max
        {
            get { return _max; }
            set
            {
                _max = value;
                NotifyPropertyChanged("Max");
            }
        }

        // Maximum value for the current paper unit.
        private double _max;

        /// <summary>
        /// This property is for databinding data of type [NumObjects] to the label control.
        /// </summary>
        public string NumObjectsText
        {
            // When the count is switched off the stored text is kept but hidden, so switching it
            // on shows it again once a notification is raised.
            get
            {
                // Don't share text if toggle is false
                if (!LegendFrameProperties.ShowRecordCount)
                {
                    return null;
                }
                return _numObjectsText;
            }
            set
            {
                // An equal value raises no notification, which is why ExecuteShowRecordCount
                // raises one explicitly after toggling.
                if (_numObjectsText == value)
                {
                    return;
                }
                _numObjectsText = value;
                NotifyPropertyChanged("NumObjectsText");
            }
        }

        // Record count text.
        private string _numObjectsText;

        /// <summary>
        /// Max length of strings
        /// </summary>
        public int MaxLabelLength
        {
            get { return _maxLabelLength; }
            // The chained assignment needs txtEditText, so it can only be set after
            // InitializeComponent. MaxLength limits typing only, not text set from code.
            set { _maxLabelLength = this.txtEditText.MaxLength = value; }
        }

        // Max length of its strings.
        private int _maxLabelLength;

        /// <summary>
        /// Sets the AcceptReturn property of txtEditText to true/false appropriately.
        /// </summary>
        public bool SupportsMultiLine
        {
            get { return _bSupportsMultiLine; }
            // Like MaxLabelLength, valid only after InitializeComponent.
            set { _bSupportsMultiLine = this.txtEditText.AcceptsReturn = value; }
        }

        // Whether the edit text box accepts returns.
        private bool _bSupportsMultiLine;

        #region Events

        /// <summary>
        /// Gets triggered when a selection on the legend frame's ListView is made.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">SelectionchangedEventArgs object.</param>
        private void ListLabelsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.UpdateEditRowTextBox();
        }

        /// <summary>
        /// Helper method to determine what and how to display information in the Edit Row TextBox and Num Objects Text.
        /// </summary>
        private void UpdateEditRowTextBox()
        {
            string newEditRowText = null;
            string newNumObjectsText = null;
            // Only exactly one selected row fills the edit text and the count. Zero or several
            // rows leave both null.
            if (this.listLabels.SelectedItems.Count == 1)
            {
                // Editing/Numobjects should work for an individual selected item
                var labelRow = this.listLabels.SelectedItems[0] as LabelRow;
                if (labelRow != null)
                {
                    newEditRowText = labelRow.Label;

                    if (labelRow.Count.HasValue)
                    {
                        // A row with no Count shows no record-count text.
                        newNumObjectsText = string.Format(Resource.FrameProp_Num_Objects, labelRow.Count);
                    }
                }
            }

            // Runs after the selection has changed, so the setter writes to the newly selected
            // rows.
            this.EditRowText = newEditRowText;
            this.NumObjectsText = newNumObjectsText;

            // You cannot type in the box whenever no rows are selected.
            this.txtEditText.IsEnabled = (this.listLabels.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Triggered when it is checking if the command can be executed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs.</param>
        private void HelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Handler for when the Help command is executed.
        /// Calls the Help class to open the Help file.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The ExecutedRoutedEventArgs.</param>
        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Controller.ShowDialogHelp();
            e.Handled = true;
        }

        /// <summary>
        /// Command that accepts the dialog.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// Command that cancels the dialog.
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();

        /// <summary>
        /// Triggered when it is checking if the OK can be executed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs.</param>
        static void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Handler for when the OK command is executed.
        /// Closes the dialog and sets the DialogResult to true.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The ExecutedRoutedEventArgs.</param>
        void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Triggered when it is checking if the Cancel can be executed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs.</param>
        static void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Handler for when the Cancel command is executed.
        /// Closes the dialog and sets the DialogResult to false.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The ExecutedRoutedEventArgs.</param>
        void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
            e.Handled = true;
        }
        #endregion Events

        #region Notify Property Changed

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies the changed subscribers that a property has changed.
        /// </summary>
        /// <param name="propName">The name of the property that has changed.</param>
        void NotifyPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        #region LabelSorting
        /// <summary>
        /// AscendingCommand - Sort label list in ascending order
        /// </summary>
        private RelayCommand _sortAscendingCommand;

        public ICommand SortAscendingCommand
        {
            get
            {
                return _sortAscendingCommand ?? (_sortAscendingCommand = new RelayCommand(ExecuteSortAscending, CanSortAscending));
            }
        }

        void ExecuteSortAscending(object o)
        {
            // When label sorting is supported the Label order is used. Only the Label orders
            // switch to Custom when a label is edited (see ChangeAscDescToCustomSort).
            Order order = LegendFrameProperties.SupportsLabelSorting ? Order.LabelAscending : Order.Ascending;
            // Choosing the order already in effect leaves LabelOrder untouched.
            if (LegendFrameProperties.LabelOrder == order)
            {
                return;
            }
            SetLabelOrder(order);
        }
        bool CanSortAscending(object o)
        {
            return CanSort;
        }

        /// <summary>
        /// DescendingCommand - Sort label list in descending order
        /// </summary>
        private RelayCommand _sortDescendingCommand;
        public ICommand SortDescendingCommand
        {
            get
            {
                return _sortDescendingCommand ?? (_sortDescendingCommand = new RelayCommand(ExecuteSortDescending, CanSortDescending));
            }
        }

        void ExecuteSortDescending(object o)
        {
            Order order = LegendFrameProperties.SupportsLabelSorting ? Order.LabelDescending : Order.Descending;
            if (LegendFrameProperties.LabelOrder == order)
            {
                return;
            }
            SetLabelOrder(order);
        }
        bool CanSortDescending(object o)
        {
            return CanSort;
        }

        /// <summary>
        /// CustomCommand - Sort label list in custom order
        /// </summary>
        private RelayCommand _sortCustomCommand;
        public ICommand SortCustomCommand
        {
            get
            {
                return _sortCustomCommand ?? (_sortCustomCommand = new RelayCommand(ExecuteSortCustom, CanSortCustom));
            }
        }

        void ExecuteSortCustom(object o)
        {
            SetCustomSortOrder();
        }

        void SetCustomSortOrder()
        {
            if (LegendFrameProperties.LabelOrder == Order.Custom)
            {
                return;
            }
            SetLabelOrder(Order.Custom);
        }

        bool CanSortCustom(object o)
        {
            return CanSort;
        }

        /// <summary>
        /// DefaultCommand - Sort label list in default order
        /// </summary>
        private RelayCommand _sortDefaultCommand;
        public ICommand SortDefaultCommand
        {
            get
            {
                return _sortDefaultCommand ?? (_sortDefaultCommand = new RelayCommand(ExecuteSortDefault, CanSortDefault));
            }
        }

        void ExecuteSortDefault(object o)
        {
            if (LegendFrameProperties.LabelOrder == Order.Default)
            {
                return;
            }
            SetLabelOrder(Order.Default);
        }

        bool CanSortDefault(object o)
        {
            // Default order also needs SupportsDefaultOrder, matching DefaultSortButtonVisibility.
            return CanSort && LegendFrameProperties.SupportsDefaultOrder;
        }

        #region Custom Sorting Move Targets

        /// <summary>
        /// Command used to move selected items up one position in the sort order. Note that all other selections remain
        /// in place and this may result in a net no-op if rows are surrounded on top and bottom by other selections.
        /// </summary>
        private RelayCommand _moveUpCommand;
        public ICommand MoveUpCommand
        {
            get
            {
                return _moveUpCommand ?? (_moveUpCommand = new RelayCommand(ExecuteMoveUp, CanMoveUp));
            }
        }

        void ExecuteMoveUp(object o)
        {
            // Switches to custom order first, and the move then rewrites DisplayIndex under that
            // order.
            this.SetCustomSortOrder();
            this.MoveSelectionUp();
        }

        bool CanMoveUp(object o)
        {
            bool bResult = false;

            // Only enable a move up when at least one element got selected
            // and we have the capability of doing a custom sort at all.
            if (this.CanSort && LegendFrameProperties.SupportsCustomOrder)
            {
                // Enabled whenever the row at display 0 is not selected, including when nothing is
                // selected. If no row holds display 0, the command stays disabled.
                LabelRow lrTop = LegendFrameProperties.GetLabelRowByDisplayIndex(0);
                if (lrTop != null)
                {
                    // Enable if any selection is not at first display index.
                    bResult = !this.listLabels.SelectedItems.Contains(lrTop);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Passes the display index of the first selected row minus one. Example: rows 0 to 4 with
        /// 2 and 3 selected gives MoveSelectionTo(1), so the block lands before row 1: 0,2,3,1,4.
        /// Unselected rows lying between separate selected groups end up below the whole block,
        /// because MoveSelectionTo gathers all selected rows into one run.
        /// </summary>
        void MoveSelectionUp()
        {
            int iDisplayIndex = 0;
            int iInsertPosition = 0;

            // One problem we have is that if two selections are contiguous next to each other, they can be kept in
            //  the same relative position and just shifted up or down.
            //  Ungrouped selections will need to look for the first position that doesn't contain a switch and insert
            //  before that position

            // Possibilities for this move:
            //  1)That a single cluster is selected and we can find an insertion position above that cluster
            //  2)That multiple clusters are selected and we want to insert before the first selected cluster
            //  3)A selection is already at the top (ignored based on CanMoveUp)
            for (int i=0;i<this.LegendFrameProperties.LabelRows.Count;i++)
            {
                // Display positions with no row do not advance iDisplayIndex, so with gaps the
                // insert position counts only the rows actually found.
                LabelRow lrDisplayIndex = LegendFrameProperties.GetLabelRowByDisplayIndex(i);
                if (lrDisplayIndex != null)
                {
                    if (this.listLabels.SelectedItems.Contains(lrDisplayIndex) &&  // selected item at this display position
                        this.listLabels.SelectedItems.Contains(lrDisplayIndex))    // and that item's matching item at this logical position
                    {
                        // If this is the first selected position, it represents where we need to insert
                        // to shift our stuff up
                        iInsertPosition = iDisplayIndex;
                        break;  // exit loop as soon as we find the first selected display index
                    }
                    iDisplayIndex++;
                }
            }

            // Our target insert position is one less than that, since we are using 'before'
            // semantics in the MoveSelectionTo command.
            int iNewInsertPosition = iInsertPosition - 1;
            this.MoveSelectionTo(iNewInsertPosition);
        }

        private RelayCommand _moveDownCommand;
        /// <summary>
        /// Command used to move selected items down one position in the sort order. Note that all other selections remain
        /// in place and this may result in a net no-op if rows are surrounded on top and bottom by other selections.
        /// </summary>
        public ICommand MoveDownCommand
        {
            get
            {
                return _moveDownCommand ?? (_moveDownCommand = new RelayCommand(ExecuteMoveDown, CanMoveDown));
            }
        }

        void ExecuteMoveDown(object o)
        {
            // Same order as ExecuteMoveUp: custom order first, then the move.
            this.SetCustomSortOrder();
            this.MoveSelectionDown();
        }

        /// <summary>
        /// Example: rows 0 to 4 with 1 and 2 selected. The last selected display index is 2, so the
        /// target is 4. At i=4 the unselected rows so far are 0 and 3, giving insertion 2, and the
        /// order becomes 0,3,1,2,4, so the block moves down one. With nothing selected the target
        /// is 2 and the order is unchanged, though every DisplayIndex is rewritten to 0..n-1.
        /// </summary>
        void MoveSelectionDown()
        {
            // this will always give us the correct 'last' display index, even if it is not a contiguous selection set
            //  so it is the right value to use for our shifting down algorithm.
            // note that we have to put this at top of the for loop instead of checking to see if we are the first selected
            //  because if we execute the move at that point we move the selection beyond the end index
            int iLastDisplayIndex = 0;
            //  Possibilities:
            //  1)Selection is contiguous, last position selected, insert after last position selected
            //  2)Selections are not contiguous and groups of contiguous should be adjusted as above group by group
            for (int i=0;i<LegendFrameProperties.LabelRows.Count;i++)
            {
                LabelRow lrDisplayIndex = LegendFrameProperties.GetLabelRowByDisplayIndex(i);
                if (lrDisplayIndex != null && this.listLabels.SelectedItems.Contains(lrDisplayIndex))
                {
                    // last display index selected so far (most recent loop) is where we want our new selection to be
                    iLastDisplayIndex = i;
                } //else not selected

            }
            // Our target insert position requires knowledge of how far down to move the new position so we want to add
            //  1 to get the 'after' position from the new position
            int iDestPos = iLastDisplayIndex + 1 + 1;
            MoveSelectionTo(iDestPos);
        }

        /// <summary>
        /// Returns true if the Move Down command can legally be executed, else else false
        /// </summary>
        /// <returns>True if Move Down command can be executed</returns>
        bool CanMoveDown(object o)
        {
            bool bResult = false;

            // It has to be possible to do a custom sort at all, and
            // the last display index cannot be selected to allow movement down.
            if (CanSort && LegendFrameProperties.SupportsCustomOrder)
            {
                // The last display index is LabelRows.Count - 1. Enabled whenever that row is not
                // selected.
                LabelRow lrBottom = LegendFrameProperties.GetLabelRowByDisplayIndex(LegendFrameProperties.LabelRows.Count-1);
                if (lrBottom != null)
                {
                    // Enable if any selection is not at the last display index.
                    bResult = !this.listLabels.SelectedItems.Contains(lrBottom);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Command used to move selected items to a specific position in the list.  This can be used after dragging, as
        /// it is currently disabled for single selection situations
        /// </summary>
        private RelayCommand _moveSelectionToCommand;
        public ICommand MoveSelectionToCommand
        {
            get
            {
                return _moveSelectionToCommand ?? (_moveSelectionToCommand = new RelayCommand(ExecuteMoveSelectionTo, CanMoveSelectionTo));
            }
        }

        void ExecuteMoveSelectionTo(object o)
        {
            // Convert.ToInt32 turns a null parameter into 0, which moves the selection to the top.
            // A non-numeric string throws.
            int newInsertPosition = System.Convert.ToInt32(o);
            this.SetCustomSortOrder();
            this.MoveSelectionTo(newInsertPosition);
        }

        bool CanMoveSelectionTo(object o)
        {
            // Even an empty reorder is a valid op as long as we have rows to move and thus know the below is true.
            return (CanSort && LegendFrameProperties.SupportsCustomOrder);
        }


        /// <summary>
        /// Command used to show/hide textual representation of counts
        /// </summary>
        private RelayCommand _showRecordCountCommand;
        public ICommand ShowRecordCountCommand
        {
            get
            {
                return _showRecordCountCommand ?? (_showRecordCountCommand = new RelayCommand(ExecuteShowRecordCount, CanShowRecordCount));
            }
        }

        void ExecuteShowRecordCount(object o)
        {
            // Toggled first, so the test below sees the new state.
            LegendFrameProperties.ShowRecordCount = !LegendFrameProperties.ShowRecordCount;

            // Counts are recalculated before UpdateEditRowTextBox reads labelRow.Count. Switching
            // the count off skips both, and the getter then returns null.
            if (LegendFrameProperties.ShowRecordCount)
            {
                // Update count before display
                Controller.RecalcRecordCounts(LegendFrameProperties);

                // Update sample as it relies on the record count
                this.UpdateEditRowTextBox();
            }

            // Need to propagate change through to collapse etc
            this.NotifyPropertyChanged("NumObjectsText");
        }

        bool CanShowRecordCount(object o)
        {
            return LegendFrameProperties.SupportsRecordCount;
        }

        #endregion

        /// <summary>
        /// Returns true if the command can legally be executed, else false
        /// </summary>
        /// <returns>True if command can be executed</returns>
        bool CanSort
        {
            get
            {
                // Can't sort with one row or zero rows
                bool bResult = (LegendFrameProperties.LabelRows.Count > 1);
                return bResult;
            }
        }

        // This method does the actual work of moving a selection to a new position using a 'before style' semantics.
        //
        // Algorithm:
        //  1)We have to deal with the fact that WPF does not provide a method to 'insert after' and 'insert before semantics
        //  for its generic list methods, so we have to implement an insert-before algorithm.
        //  2)Build two lists: one for all of the items that are not selected, and one for all of the rows that are.
        //  3)Do our own specialized case of InsertRange to insert the selected row items in the right position
        //  4)Loop through all rows and ensure that the DisplayIndex of the row agrees with its position in the list order
        void MoveSelectionTo(int newInsertion)
        {
            // Get single list for unselected and selected rows
            List<LabelRow> selectedLabels = new List<LabelRow>();
            List<LabelRow> nonSelectedLabels = new List<LabelRow>();

            // Starts as the requested position and is only rewritten when some display index
            // equals newInsertion; otherwise the clamps below decide. Example: rows A to E at
            // display 0 to 4, C and D selected, newInsertion 1. At i=1 only A is unselected so
            // far, so actualInsert becomes 1. The unselected list is A,B,E, and the result is
            // A,C,D,B,E.
            int actualInsert = newInsertion;

            // Examine LegendFrameProperties.LabelRows in order to preserve unselected but non-contiguous labels
            for (int i = 0; i < LegendFrameProperties.LabelRows.Count; i++)
            {
                LabelRow labelRow = LegendFrameProperties.GetLabelRowByDisplayIndex(i);
                if (labelRow != null)
                {
                    // This is checked before the row at i is classified, so the count covers only
                    // unselected rows strictly above it. Selected rows above the target do not
                    // shift the insertion point.
                    if ( i == newInsertion)
                    {
                        // Insert row before existing row at this position.
                        // This means the number of unselected rows BEFORE this row gives us the correct insertion point.
                        actualInsert = nonSelectedLabels.Count;
                    }
                    // Every selected row is pulled into one run, wherever it sits. A scattered
                    // selection therefore ends up contiguous at the target, in its previous
                    // relative order.
                    if (this.listLabels.SelectedItems.Contains(labelRow))
                    {
                        // Found a selected row
                        selectedLabels.Add(labelRow);
                    }
                    else
                    {
                        // Found an unselected row
                        nonSelectedLabels.Add(labelRow);
                    }

                }
            }

            // If user requests move to item '0', this *often* is interpreted as the 'add before first' and the
            // above loop will result in the actualInsert set to '-1'. To avoid this, set a lower bound on actual insert,
            // noting that we want a minimum insert position of zero.
            actualInsert = System.Math.Max(actualInsert, 0);

            // Similarly users may mistakenly request that a move position fall one beyond the end of the list: usually
            //  they intend 'add to the end'. If they do request to add beyond the end, we truncate this to one beyond the
            //  non-selected items (which will often be an add-to-end, of course)
            actualInsert = System.Math.Min(actualInsert, nonSelectedLabels.Count);

            // Now rebuild the list by inserting the selected rows in this new insert position.
            nonSelectedLabels.InsertRange(actualInsert, selectedLabels);

            // Now tell all of the display rows what their new indices will be
            for (int i = 0; i < nonSelectedLabels.Count; i++)
            {
                nonSelectedLabels[i].DisplayIndex = i;
            }

            // Refresh the view
            LegendFrameProperties.RefreshView();

            // Do several things to ensure reasonable interaction post op
            LegendFrameProperties.LabelOrderEdited = true;
            // With an empty selection the rows are still renumbered and marked edited, but nothing
            // is scrolled.
            if (selectedLabels.Count > 0)
            {
                // If selection was moved down, ensure it's visible in the view, if moved up, ensure it's above the drag
                //  pointer so it is visible.
                int firstDisplayIndex = selectedLabels[0].DisplayIndex;
                int dragTargetDisplayIndex = firstDisplayIndex;
                bool isMovingUp = true;

                // Moving down
                if (firstDisplayIndex < newInsertion)
                {
                    // This branch is taken when the first moved row lands above newInsertion, that
                    // is, when the block moved down. The scroll targets become the block's last
                    // row and the row after it. isMovingUp keeps its true value here, so the row
                    // after the block is scrolled into view first and the block's last row second.
                    dragTargetDisplayIndex = firstDisplayIndex = selectedLabels[selectedLabels.Count-1].DisplayIndex;
                    // The bound keeps the index inside Items when the block ends at the last row.
                    if (dragTargetDisplayIndex < (this.listLabels.Items.Count-1))
                    {
                        dragTargetDisplayIndex++;
                    }
                } else {
                    // Moving up, focus needs to be 'one past'
                    isMovingUp = false;
                    // On this branch the flag is false, so the block's first row is scrolled into
                    // view and then the row above it.
                    if (dragTargetDisplayIndex > 0)
                    {
                        dragTargetDisplayIndex--;
                    }
                }

                if (isMovingUp)
                {
                    // Ensure visibility of both drag and the most recent selection

                    this.listLabels.ScrollIntoView( this.listLabels.Items[dragTargetDisplayIndex]);
                    this.listLabels.ScrollIntoView( this.listLabels.Items[firstDisplayIndex]);
                } else {
                    // Moving down: ensure visibility of selection and then the drag
                    this.listLabels.ScrollIntoView( this.listLabels.Items[firstDisplayIndex]);
                    this.listLabels.ScrollIntoView( this.listLabels.Items[dragTargetDisplayIndex]);
                }
            }
        }

        /// <summary>
        /// Called to modify our current sort order based on the user input
        /// </summary>
        /// <param name="labelOrder"></param>
        void SetLabelOrder(Order labelOrder)
        {
            try
            {
                // An ApplicationException from the setter is swallowed, and the command completes
                // without a message.
                LegendFrameProperties.LabelOrder = labelOrder;
            }
            catch (ApplicationException)
            {
                // Shouldn't be possible; ignore.
            }
        }
        #endregion LabelSorting, label reordering events

        #region Fonts

        /// <summary>
        /// FontButtonClick - Update button font and FontProperties with the selected values
        /// </summary>
        /// <param name="button"></param>
        /// <param name="fontProperties"></param>
        void FontButtonClick(Button button, IFontProperties fontProperties)
        {
            string fontFamily;
            double size;
            bool italic;
            bool bold;
            System.Windows.Media.Color color;

            bool bResult = Controller.ShowFontPicker(
                                        fontProperties.FontFamily, 
                                        fontProperties.Size, 
                                        fontProperties.Italic, 
                                        fontProperties.Bold, 
                                        fontProperties.Color, 
                                        out fontFamily, 
                                        out size, 
                                        out italic, 
                                        out bold,
                                        out color);

            // Nothing changes unless the picker reports acceptance.
            if (bResult)
            {                
                FontProperties newProperties = new FontProperties(fontFamily, size, italic, bold, color);
                ApplyFontToButton(button, newProperties);
                // Values are copied into the existing object rather than replacing it, so the
                // instance held by LegendFrameProperties receives the change.
                fontProperties.FontFamily = newProperties.FontFamily;
                fontProperties.Size = newProperties.Size;
                fontProperties.Italic = newProperties.Italic;
                fontProperties.Bold = newProperties.Bold;
                fontProperties.Color = newProperties.Color;
            }
        }

        void BtnTitleFontClick(object sender, RoutedEventArgs e)
        {
            FontButtonClick(btnTitleFont, LegendFrameProperties.TitleFontProperties);
        }

        void BtnSubtitleFontClick(object sender, RoutedEventArgs e)
        {
            FontButtonClick(btnSubtitleFont, LegendFrameProperties.SubtitleFontProperties);
        }

        void BtnLabelFontClick(object sender, RoutedEventArgs e)
        {
            FontButtonClick(btnLabelFont, LegendFrameProperties.LabelFontProperties);
        }

        void ApplyFontToButton(Button button, IFontProperties fontProperties)
        {
            if (button != null && fontProperties != null)
            {
                button.FontFamily = new System.Windows.Media.FontFamily(fontProperties.FontFamily);
                // Capped so large fonts do not grow the button. Example: a 36 size shows at 14,
                // while 10 stays 10.
                button.FontSize = Math.Min(fontProperties.Size, 14);
                button.FontStyle = fontProperties.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
                button.FontWeight = fontProperties.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                button.Foreground = new System.Windows.Media.SolidColorBrush(fontProperties.Color);
            }
        }

        /// <summary>
        /// Triggered when the Restore Default button is clicked.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        void BtnRestoreDefaultClick(object sender, RoutedEventArgs e)
        {
            this.Controller.RecalcDefaultText(LegendFrameProperties);
            this.UpdateEditRowTextBox(); // The edit text box is a separate control from listlabels. We need to refresh it to show the newly refreshed listlabels selection.
        }
        #endregion Fonts

        #region CheckBox

        /// <summary>
        /// Triggered when a checkbox is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            // Only need to update the column count if the checkbox in a ListViewItem has been clicked.
            CheckBox chkBox = sender as CheckBox;
            if (chkBox == null)
            {
                return;
            }

            ListBoxItem lbi = MiVisualTreeHelper.FindParent<ListBoxItem>(chkBox);

            if (lbi == null)
            {
                return;
            }

            // By the time Click fires, the binding has already written the clicked row's
            // IsVisible. If the row is selected the state spreads to the selection; otherwise only
            // the column count is rechecked.
            if (chkBox.IsChecked.HasValue && lbi.IsSelected)
            {
                UpdateParentList(lbi, chkBox.IsChecked.Value);
            }
            else
            {
                UpdateColumnCounter(lbi);
            }
        }

        /// <summary>
        /// This function is like UpdateColumnCounter except also updates multiple selection (all selected list items) based on the value of isChecked.
        /// </summary>
        /// <param name="d">ListBoxItem that has been clicked.</param>
        /// <param name="isChecked">State of checkbox associated with the ListBoxItem.</param>
        public static void UpdateParentList(DependencyObject d, bool isChecked)
        {
            ListBoxItem lbiChecked = d as ListBoxItem;
            if (lbiChecked != null)
            {
                ListBox lb = MiVisualTreeHelper.FindParent<ListBox>(lbiChecked);
                if (lb != null)
                {
                    // With a single selection the clicked row is already updated by its binding,
                    // so only multi-selection needs the loop.
                    if (lb.SelectedItems.Count > 1)
                    {
                        foreach (LabelRow lbr in lb.SelectedItems.OfType<LabelRow>())
                        {
                            lbr.IsVisible = isChecked;
                        }
                    }

                    UpdateColumnCounter(lbiChecked);
                }
            }
        }

        /// <summary>
        /// Updates the number of available columns based on the results of checking a checkbox next to a list item.
        /// </summary>
        /// <param name="d">DependencyObject that has been clicked. Normally a ListViewItem.</param>
        public static void UpdateColumnCounter(DependencyObject d)
        {
            ListBoxItem lbiChecked = d as ListBoxItem;
            if (lbiChecked != null)
            {
                ListBox lb = MiVisualTreeHelper.FindParent<ListBox>(lbiChecked);
                
                if (lb != null)
                {
                    LegendFramePropertiesDialog lfpdParent = MiVisualTreeHelper.FindParent<LegendFramePropertiesDialog>(lbiChecked);
                    if (lfpdParent == null)
                    {
                        Debug.Assert(false, "lfpdParent should not be null.");

                        return;
                    }

                    // Hiding rows can leave more columns than visible rows. Example: 4 columns
                    // with 2 visible rows becomes 2.
                    lfpdParent.LegendFrameProperties.NumColumns = ClipNumberOfColumns(lfpdParent.LegendFrameProperties.NumColumns, lb);
                }
            }
        }

        /// <summary>
        /// Walks from the starting DependencyObject up the visual tree until it hits a listviewitem and return that object
        /// Returns itself if the starting d is a ListViewItem. Returns null if no listviewitem is found.
        /// </summary>
        /// <param name="d">The child DependencyObject to walk up from</param>
        /// <returns>The nearest ListBoxItem in the chain starting from child object</returns>
        public static DependencyObject GetSelectedListItem(DependencyObject d)
        {
            // A selected item is returned as is. Otherwise the first selected row with a generated
            // container is returned in list order, or null if there is none.
            ListBoxItem lbiChecked = d as ListBoxItem;
            if (lbiChecked != null)
            {
                if (lbiChecked.IsSelected)
                {
                    return d;
                }

                ListBox lb = MiVisualTreeHelper.FindParent<ListBox>(lbiChecked);

                if (lb != null && lb.SelectedItems.Count > 0)
                {
                    for (int i = 0; i < lb.Items.Count; i++)
                    {
                        ListBoxItem candidateLbi = lb.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                        if (candidateLbi != null)
                        {
                            if (candidateLbi.IsSelected)
                            {
                                return candidateLbi;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Calculates a valid number of columns.
        /// </summary>
        /// <param name="numColumns">Number of columns that is being validated.</param>
        /// <param name="listBox">Listbox associated with the frame.</param>
        /// <returns>A clipped value of colummns that are valid for the frame. Range is [1, Number of labels].</returns>
        static int ClipNumberOfColumns(int numColumns, System.Windows.Controls.ItemsControl listBox)
        {
            if (listBox == null)
            {
                return 1;
            }

            // Clip the value between 1 and the number of labels contained in the frame. If the number of labels is 0, return 1. Otherwise, return the clipped value.
            int returnValue = Math.Min((listBox.Items.OfType<LabelRow>().Where(row => row.IsVisible).Count()), numColumns);

            // Counts only visible rows in the list. Example: 3 visible rows with 4 requested gives
            // 3. A request of 0 or less, or no visible rows, gives 1.
            return (returnValue > 0 ? returnValue : 1);
        }

        /// <summary>
        /// Triggered when the Up or Down arrow is pressed on the ButtonSpinner.
        /// </summary>
        /// <param name="sender">The sender object. An Xceed.Wpf.Toolkit.ButtonSpinner.</param>
        /// <param name="e">SpinEventArgs - Describes the direction of the click</param>
        void ButtonSpinnerSpin(object sender, SpinEventArgs e)
        {
            int numColumns = 0;
            try
            {
                string originalNumColumnsText = this.txtNumColumnsValue.Text;
                if (!string.IsNullOrEmpty(originalNumColumnsText))
                {
                    numColumns = (string.IsNullOrEmpty(originalNumColumnsText) ? 0 : System.Convert.ToInt32(originalNumColumnsText)); 
                    // Decrease stops at 1, while Increase has no cap here; the clip in finally
                    // limits it. Example: text 3 with 2 visible rows increases to 4 and is stored
                    // as 2.
                    if (e.Direction == SpinDirection.Increase)
                    {
                        numColumns++;
                    }
                    else if (numColumns > 1)
                    {
                        numColumns--;
                    }
                }
                else    // text is blank or null
                {
                    numColumns = LegendFrameProperties.NumColumns;
                    this.txtNumColumnsValue.Text = numColumns.ToString();
                }
            }
            catch (Exception)   // Non-number entered. reset to original data
            {
                numColumns = LegendFrameProperties.NumColumns;
                this.txtNumColumnsValue.Text = numColumns.ToString();
            }
            finally
            {
                // Runs even after the catch resets the text, so the stored value is always
                // clipped.
                LegendFrameProperties.NumColumns = ClipNumberOfColumns(numColumns, this.listLabels);
            }
        }

        void TxtNumColumnsValuePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // char.IsNumber also accepts other Unicode numeric characters. Text that
            // Convert.ToInt32 cannot parse lands in the catch blocks, which restore the stored
            // NumColumns.
            char ch = System.Convert.ToChar(e.Text);
            e.Handled = !char.IsNumber(ch);
            this.OnPreviewTextInput(e);
        }

        void TxtNumColumnsValueLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = e.OriginalSource as TextBox;

            if (t == null)
                return;

            int numColumns = 0;
            try
            {
                string originalNumColumnsText = this.txtNumColumnsValue.Text;
                if (!string.IsNullOrEmpty(originalNumColumnsText))
                {
                    // Typed values are only clipped. Example: 9 with 4 visible rows is stored as
                    // 4.
                    numColumns = (string.IsNullOrEmpty(originalNumColumnsText) ? 0 : System.Convert.ToInt32(originalNumColumnsText));
                }
                else    // text is blank or null
                {
                    numColumns = LegendFrameProperties.NumColumns;
                    this.txtNumColumnsValue.Text = numColumns.ToString();
                }
            }
            catch (Exception)
            {
                numColumns = LegendFrameProperties.NumColumns;
                this.txtNumColumnsValue.Text = numColumns.ToString();
            }
            finally
            {
                LegendFrameProperties.NumColumns = ClipNumberOfColumns(numColumns, this.listLabels);
            }
        }
        #endregion //CheckBox

        #region Drag n Drop

        // Data format used to identify our own reorder drags.
        private const string _miDragReorderFormat = "MiDragReorderLabelList";

        // Mouse position where a potential drag started.
        private System.Windows.Point _startPoint;

        // 0 when dragging over the upper half of an item, 1 for the lower half.
        private int _relativePosition;

        // Item currently dragged over.
        private ListBoxItem _draggingOverLbi;

        // Row of the most recent click, used as the anchor of shift-click ranges.
        private LabelRow _lrMostRecentClick;

        // Row whose selection is pending until the mouse is released.
        private LabelRow _lrPendingClick;

        /// <summary>
        /// Accessor for the ListLabels (ListView) object on the dialog.
        /// </summary>
        public ListBox ListLabels
        {
            get { return listLabels; }
        }

        /// <summary>
        /// Respond to a left button down on the list, but in the preview phase, so that we can set selection before events begin
        ///      to bubble up and notifications start to get fired. Note that this will stop single event drag from executing
        ///      this is considered normal behaviour.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The standard MouseButtonEventArgs</param>
        private void ListPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reset pending on any click
            _lrPendingClick = null;

            // Shift is 'special' and we should not set a new start point on a shift-select, because we do not want to drag,
            // and we want to preserve the previous start point and occasionally even use it (ex. when shift-clicking first after
            // a previous mouse down)
            bool bShiftIsDown = InputUtility.IsShiftPressed;
            // Shift with no anchor yet falls through to the ListBox's own handling, and
            // _startPoint keeps its previous value.
            if (bShiftIsDown && _lrMostRecentClick == null)
            {
                return;
            }

            // Only Save start point when not shift pressing. Events like edit box clicking rely on the start point
            _startPoint = e.GetPosition(null);

            // If up front clear if allowed, then don't pre-handle selection because that would intefere with drag logic
            //  that needs to know about multiple row originally selected drags.
            if (InputUtility.IsCtrlPressed == false || bShiftIsDown)
            {
                // Find position of click; this needs to be in preview, before children events get fired so
                //  that we can adjust the list selection before right click choices appear and events
                //  are raised.
                Visual clickSource = e.OriginalSource as Visual;
                // Reached unless Ctrl is down without Shift. A plain Ctrl press is left to the
                // ListBox, which toggles the row.
                if (clickSource != null)
                {
                    // Only custom ordering requires the ability to click ahead and drag.
                    if (this.CanSort && LegendFrameProperties.SupportsCustomOrder)
                    {
                        ListBoxItem lbiSource = MiVisualTreeHelper.FindParent<ListBoxItem>(clickSource);
                        // Every row template holds a CheckBox and a TextBlock, so a press on the
                        // label text or the box takes this path. The pending row stays null, which
                        // keeps ListPreviewMouseMove from starting a drag and leaves selection to
                        // the ListBox itself.
                        if (this.IsChildWithSpecialClickHandling(clickSource) && InputUtility.IsCtrlPressed == false && bShiftIsDown == false)
                        {
                            // Save off last click, but allow other handlers to do the work of selecting
                            _lrMostRecentClick = lbiSource.Content as LabelRow;

                            // Quick out in this case: we don't want to set the selection, but do want the check box to
                            // select its items: note we do not mark this or store it as a pending click because that
                            // will interfere with normal drag and drop
                            return;
                        }

                        // also look for edit editable text blocks so that shift +click works for entire list still
                        // (and we want it to respect block, choice, rename, etc.)
                        EditableTextBlock flETB = MiVisualTreeHelper.FindParent<EditableTextBlock>(clickSource);
                        if (lbiSource != null && bShiftIsDown == true && flETB != null && flETB.IsEditing == true)
                        {
                            // Quick out doing nothing on shift adding or removing from range since it does weird
                            // stuff to range otherwise and causes grid-based whacks
                            return;
                        }

                        // Only set pending on selection change so that clicks on checkbox are not interpreted as a selection click
                        if (lbiSource != null)
                        {
                            // at this point we know we are pending a selection change because either the shift key is down
                            // to supplement an existing range or ctrl is down to add an item to an existing one, or you're
                            // just beginning to click and drag and potentially shift on an existing selection.
                            _lrPendingClick = lbiSource.Content as LabelRow;
                        }

                        // If shift is down select range
                        if (lbiSource != null && bShiftIsDown == true)
                        {
                            // If we are not trying to add to an existing selection then clear all when we do this op,
                            // otherwise just down range-select starting at the previous one saved and ending at the current
                            this.SelectRangeOfItems(InputUtility.IsCtrlPressed == false, _lrMostRecentClick, _lrPendingClick);

                            // Note that we selected this, so we don't want to select it again on mouse up, which would clear
                            // all selections
                            lbiSource.Focus();
                            _lrPendingClick = null;
                            // Marked handled so the ListBox's own press handling does not replace
                            // the range just selected.
                            e.Handled = true;
                            // _lrMostRecentClick is left unchanged, so further shift-clicks range
                            // from the same anchor.
                            return;
                        }

                        // A press on an already selected row is marked handled so the ListBox does
                        // not collapse a multi-row selection, and the whole selection can then be
                        // dragged. If the press ends without a drag, ListPreviewMouseLeftButtonUp
                        // collapses the selection to this row.
                        if (lbiSource != null && lbiSource.IsSelected == true)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        void ListPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ( _lrPendingClick == null)
            {
                // If null, then we started clicking on square or text and thus we don't want to change selection otherwise
                //  and just shift things
                HideDragPointer();
                return;
            }

            // This seems to be the only reliable event to deal with normal (non-drag) click intentions.
            // Anything that doesn't result in a drag drop and has a left down, hits the mouse up, so we'll
            // take advantage of this to deal with changes in selection.
            Visual clickSource = e.OriginalSource as Visual;

            // Ignore nulls and pending that doesn't have an item
            ListBoxItem lbiClick = this.listLabels.ItemContainerGenerator.ContainerFromItem(_lrPendingClick) as ListBoxItem;
            // ContainerFromItem returns null for a row with no generated container, and the
            // selection is then left as it is.
            if (clickSource != null && lbiClick != null)
            {
                // Bulldoze previous selection under these cases: including when a Shift is pressed but
                //  this is the first click (as opposed to second+), as that click is just intended to update
                //  MostRecentClick to this item and does not need to select a range of items
                // Note: we could do this only when we know we are actually clicking (and not dragging) but if we
                //  are in a drag, a special drag selection mechanism will arrive, clear selection and then select
                //  a LabelRow, so we don't need to test anything.
                this.listLabels.UnselectAll();

                // Add to selection, Note we only ever do this if it isn't the first shift-click, because of the logic at the
                // top of SelectPreviewMouseLeftButtonDown
                lbiClick.IsSelected = true;

                this.listLabels.SelectedItem = lbiClick;

                // Becomes the anchor for the next shift-click range.
                _lrMostRecentClick = _lrPendingClick;
                lbiClick.Focus();
                _lrPendingClick = null;
            }
            HideDragPointer();
        }

        //
        // On mouse move - look for a startpoint, and kick off a drag action - note that all
        //  drag-drop logic is handled by a custom wire up and not WPF's drag-drop logic
        //  this is so that we can allow multi-row column dragging and still use a letter scroll
        //  feature to adjust column order easily.
        private void ListPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A drag can only start from a press that recorded a pending row. Presses on the label
            // text or the checkbox, and shift-range clicks, never start one.
            if (_lrPendingClick == null)
            {
                return;
            }

            ListBox source = sender as ListBox;
            Visual clickSource = e.OriginalSource as Visual;
            if (clickSource != null && source != null)
            {
                // Drags are defined as any motion greater than a small delta, we are getting this info for possible drags.
                System.Windows.Point mousePos = e.GetPosition(null);
                // Both points are taken relative to the window root, so scrolling the list does
                // not change the distance.
                Vector diff = _startPoint - mousePos;

                // A left click indicating a potential drag only occurs when the user is actively holding down left and moving
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // This is our early out for random clicks: the mouse has to move 'a bit' when pressed before any drags are
                    //  implied.
                    if ((System.Math.Abs(diff.X) > System.Windows.SystemParameters.MinimumHorizontalDragDistance) ||
                        (System.Math.Abs(diff.Y) > System.Windows.SystemParameters.MinimumVerticalDragDistance))
                    {
                        // Find where the click was supposedly on
                        ListBoxItem source2 = MiVisualTreeHelper.FindParent<ListBoxItem>(clickSource);

                        if (source2 != null)
                        {
                            // Use our own special drag drop method so that multiple rows can be dragged and the search letter keyboard setup
                            // is kept working.
                            DataObject dragData = new DataObject(_miDragReorderFormat, "dummy object");
                            // DoDragDrop blocks until the drag ends, so ListDrop has already run
                            // by the time it returns.
                            DragDrop.DoDragDrop(source2, dragData, DragDropEffects.Move);
                        }
                    }
                }
            }
        }

        private void ListDragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(_miDragReorderFormat))
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Triggered when the user has successfully released the mouse over the ListView.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e.</param>
        private void ListDrop(object sender, DragEventArgs e)
        {
            this.HideDragPointer();
            int numberOfItems = 0;

            if (e.Data.GetDataPresent(_miDragReorderFormat))
            {
                // The index is the row's position in listLabels.Items, and MoveSelectionTo reads
                // it as a DisplayIndex. The list's item order must follow DisplayIndex for the
                // drop to land where the pointer shows.
                int iPosition = GetItemIndexAtDragPosition(e);

                // Check if the position is not -1.
                if (iPosition >= 0)
                {
                    // The upper half of a row inserts before it, the lower half before the next
                    // row. Example: a drop on the lower half of the row at index 3 passes 4. A
                    // drop on the lower half of the last row passes Count, which MoveSelectionTo
                    // clamps to an append.
                    numberOfItems = iPosition + _relativePosition;

                    // Switch to custom sort order
                    this.SetCustomSortOrder();
                    this.MoveSelectionTo(numberOfItems);

                    // After the drop, focus should be sent back to the usual way its focused
                    // i.e Back to the firstSelected item
                    this.btnOk.Focus();
                    // Moving focus to OK and back makes the list take focus again even if it held
                    // focus before the drop.
                    this.listLabels.Focus();

                    // Only rows with a generated container are checked. Focus goes to the first
                    // selected one found in list order.
                    for (int i = 0; i < this.listLabels.Items.Count; i++)
                    {
                        ListBoxItem lbi = (ListBoxItem)this.listLabels.ItemContainerGenerator.ContainerFromIndex(i);
                        if (lbi != null)
                        {
                            if (lbi.IsSelected)
                            {
                                lbi.Focus();
                                break;
                            }
                        }
                    }
                }
            }
            // Cleared on every drop so the press that started the drag cannot change the selection
            // on a later mouse-up.
            _lrPendingClick = null;
        }

        /// <summary>
        /// Triggered when the user is dragging over the ListView after the drag has entered the ListView.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e.</param>
        private void ListDragOver(object sender, DragEventArgs e)
        {
            // Ensure we are dealing with the "magic" data string from our drag/drop method else ignore the event
            //  so that we keep treating entire block of selected rows as an object, and not individual letters, which
            //  do not have their own special format string
            if (!e.Data.GetDataPresent(_miDragReorderFormat))
            {
                return;
            }

            // Get the item the user is dragging over and scroll that item into view.
            // This is done in order to auto-scroll the ListView.
            // Note that ScrollIntoView would not be triggered immediately if this was not done, because its not a typical wpf
            // drag/drop operation
            int iItemAt = GetItemIndexAtDragPosition(e);
            if (iItemAt >= 0)
            {
                // We want to autoscroll to 'one above' if the rows are near the top but put a 100 pixel
                //  fudge factor on this.
                const double marginOfError = 100;

                // Note that we check the entire event against the list (if user is dragging over a column title, or a
                //  space in the window this still works, but if the y position was anything else (such as a grid position
                //  that is currently scrolled off, it would not)
                System.Windows.Point mouseInterior = e.GetPosition(this.listLabels);
                // Example: with the pointer 40 units below the top of the list over row 5, row 5
                // and then row 4 are scrolled into view. Lower down, row 5 and then row 6 are.
                if (mouseInterior.Y < marginOfError)
                {
                    // Scroll to interest, then scroll again to 'one above interest'
                    this.listLabels.ScrollIntoView(this.listLabels.Items[iItemAt]);
                    if (iItemAt > 0)
                    {
                        this.listLabels.ScrollIntoView(this.listLabels.Items[iItemAt-1]);
                    }
                }
                else
                {
                    // Scroll one below interest in this case - the same as ahove
                    this.listLabels.ScrollIntoView(this.listLabels.Items[iItemAt]);
                    if (iItemAt < (this.listLabels.Items.Count-1))
                    {
                        this.listLabels.ScrollIntoView(this.listLabels.Items[iItemAt+1]);
                    }
                }
            }

            // Walk visuals and find the root ListBoxItem for rendering our drag drop effects
            Visual targetVisual = e.OriginalSource as Visual;
            if (targetVisual != null)
            {
                _draggingOverLbi = MiVisualTreeHelper.FindParent<ListBoxItem>(targetVisual);

                // Over empty list space this becomes null and the pointer is hidden.
                // _relativePosition keeps its last value, but a drop there finds no row and moves
                // nothing.
                if (_draggingOverLbi != null)
                {
                    // Tell wpf how to draw drag/drop artifacts
                    var posIn = e.GetPosition(_draggingOverLbi);
                    // Example: a row 24 units tall with the pointer at Y 15 inside it gives 1, so
                    // the drop goes after that row.
                    _relativePosition = posIn.Y < (_draggingOverLbi.ActualHeight / 2) ? 0 : 1;
                }
            }

            // Our own custom drag/drop artifacts
            GiveCustomDragFeedback(_draggingOverLbi);
        }

        private void ListDragLeave(object sender, DragEventArgs e)
        {
            // Sanity catch: if drag is leaving but position implies its not over, then don't render, even though
            //  usually these aren't matched: we'll throw this out to be defensive.
            System.Windows.Point mouseInterior = e.GetPosition(listLabels);
            // DragLeave also fires when the pointer moves between child elements inside the list.
            // The bounds test hides the pointer only when the point is really outside.
            if (mouseInterior.X < 0 || mouseInterior.X > this.listLabels.ActualWidth ||
                mouseInterior.Y < 0 || mouseInterior.Y > listLabels.ActualHeight)
            {
                // Entire drag set has left the list: don't render ourselves.
                this.HideDragPointer();
            }
        }

        private int GetItemIndexAtDragPosition(DragEventArgs e)
        {
            int iPosition = -1;

            System.Windows.Point posIn = e.GetPosition(this.listLabels);
            // The row under the pointer is found by hit testing, and the result is -1 when no row
            // is hit.
            HitTestResult hitTestResults = VisualTreeHelper.HitTest(this.listLabels, posIn);
            ListBoxItem lbiHit = MiVisualTreeHelper.FindParent<ListBoxItem>(hitTestResults.VisualHit as Visual);
            if (lbiHit != null)
            {
                // Get index of the item being dragged over
                iPosition = GetListBoxItemIndex(lbiHit);
            }
            return iPosition;
        }

        /// <summary>
        /// This method returns the index of a ListBoxItem.
        /// </summary>
        /// <param name="lbi">ListBoxItem</param>
        /// <returns>Index of ListBoxItem or -1</returns>
        private int GetListBoxItemIndex(ListBoxItem lbi)
        {
            int index = -1;
            if (lbi != null)
            {
                LabelRow content = lbi.Content as LabelRow;
                for (int i = 0; i < this.listLabels.Items.Count; ++i)
                {
                    // Prior to enabling reordering of individual columns items, the elements tended to always be a ListBoxItem: now they are
                    //  completely self describing LabelRow items. So we need to compare them, depending on what kind of value we get.
                    if (this.listLabels.Items[i] == lbi || this.listLabels.Items[i] == content)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// This method returns the index of a LabelRow.
        /// </summary>
        /// <param name="lblRow">LabelRow</param>
        /// <returns>Index of LabelRow or -1</returns>
        private int GetLabelRowIndex(LabelRow lblRow)
        {
            int index = -1;
            if (lblRow != null)
            {
                for (int i = 0; i < this.listLabels.Items.Count; ++i)
                {
                    // Prior to enabling reordering of individual columns items, the elements tended to always be a ListBoxItem: now they are
                    //  completely self describing LabelRow items. So we need to compare them, depending on what kind of value we get.
                    if (this.listLabels.Items[i] == lblRow)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Will determine the label rows associated with the two LabelRows and select all items between them (inclusive).
        /// </summary>
        /// <param name="bClearSelectionFirst">True to clear all selections first.</param>
        /// <param name="lblRowClicked">Previously selected item</param>
        /// <param name="lblRowShiftClicked">Item associated with shift click</param>
        private void SelectRangeOfItems(bool bClearSelectionFirst, LabelRow lblRowClicked, LabelRow lblRowShiftClicked)
        {
            // Clear previous selection, since we want to select a new range of items
            if (bClearSelectionFirst == true)
            {
                this.listLabels.UnselectAll();
            }

            // Both rows must be found in Items. If either is missing, nothing is selected beyond
            // the clear above.
            int indexClicked = GetLabelRowIndex(lblRowClicked);
            int indexShiftClicked = GetLabelRowIndex(lblRowShiftClicked);

            if (indexClicked >= 0 && indexShiftClicked >= 0) // both are labelrows
            {
                // This sort of thing can get slow, so stick a wait cursor up while we do it
                Cursor originalCursor = Cursor;
                Cursor = Cursors.Wait;

                // Save off scroll position. Failure to do this will make it seem as if the selection jumps around as it focuses on
                // each element in order to select it, which is confusing.
                ScrollViewer lbWhole = this.listLabels.Template.FindName("Scroller", this.listLabels) as ScrollViewer;
                double originalVerticalOffset = 0.0;
                if (lbWhole != null)
                {
                    originalVerticalOffset = lbWhole.VerticalOffset;
                }

                // select range in either direction - which comes first does not matter.
                if (indexClicked > indexShiftClicked)
                {
                    var temp = indexClicked;
                    indexClicked = indexShiftClicked;
                    indexShiftClicked = temp;
                }

                // Both ends are inclusive. Example: anchor at 7 and shift-click at 3 are swapped
                // above, and rows 3 to 7 get selected.
                for (int i = indexClicked; i <= indexShiftClicked; i++)
                {
                    this.SelectItemByIndex(i);
                }

                if (lbWhole != null)
                {
                    // scroll back to position before selection.
                    this.listLabels.UpdateLayout();
                    // Layout is updated first so the scrolling done while selecting has settled
                    // before the old offset is applied. The second update applies the offset at
                    // once.
                    lbWhole.ScrollToVerticalOffset(originalVerticalOffset);
                    this.listLabels.UpdateLayout();
                }
                Cursor = originalCursor;
            }
        }

        private void SelectItemByIndex(int idx)
        {
            if (idx >= 0 && idx < this.listLabels.Items.Count)
            {
                var lbi = this.listLabels.ItemContainerGenerator.ContainerFromIndex(idx) as ListBoxItem;
                // Rows scrolled out of view may have no container. Scrolling generates one, and if
                // it is still null the row stays unselected.
                if (lbi == null)
                {
                    listLabels.ScrollIntoView(listLabels.Items[idx]);

                    lbi = this.listLabels.ItemContainerGenerator.ContainerFromIndex(idx) as ListBoxItem;
                }

                if (lbi != null)
                {
                    lbi.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Little utility that allows us to determine if the answer to a lookup is a special element we'd like to give priority
        ///  in handling assuming we are looking up clicks that the user would like to give specific handling to.
        /// </summary>
        /// <param name="v">Visual object that was clicked</param>
        /// <returns>True if special handling is needed</returns>
        private bool IsChildWithSpecialClickHandling(Visual v)
        {
            return (v is TextBlock || MiVisualTreeHelper.FindParent<TextBlock>(v) != null ||
                    v is TextBox || MiVisualTreeHelper.FindParent<TextBox>(v) != null ||
                    v is CheckBox || MiVisualTreeHelper.FindParent<CheckBox>(v) != null);
        }

        /// <summary>
        /// Make the drag pointer appear at the supplied position
        /// </summary>
        /// <param name="point">Where to draw the drag pointer</param>
        public void ShowDragPointer(System.Windows.Point point)
        {
            this.imgDragPointer.Visibility = System.Windows.Visibility.Visible;
            // Only the top margin moves. Y is measured in the list's coordinates, while the image
            // is placed in the grid cell the list shares.
            this.imgDragPointer.Margin = new Thickness(this.imgDragPointer.Margin.Left, point.Y, 0, 0);
        }

        /// <summary>
        /// Remove the drag pointer
        /// </summary>
        public void HideDragPointer()
        {
            this.imgDragPointer.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Shows the drag pointer above or below the item being dragged over, or hides it when there is no such item.
        /// </summary>
        /// <param name="lbi">The item being dragged over</param>
        protected void GiveCustomDragFeedback(ListBoxItem lbi)
        {
            if (lbi == null)
            {
                this.HideDragPointer();
            }
            else
            {
                // Note this type of transformation uses the actual element on screen, and doesn't take virtuals into account so it is inefficient: if performance becomes
                //  an issue consider computing the position manually via an offset summation.
                var posAbs = lbi.TransformToAncestor(this.listLabels).Transform(new Point(0,0));

                if (_relativePosition == 1)
                {
                    // For the lower half the pointer sits at the row's bottom edge. Example: a row
                    // with top 40 and height 20 puts the pointer at 60.
                    posAbs.Y += lbi.ActualHeight;
                }
                ShowDragPointer(posAbs);
            }
        }
        #endregion // end drag and drop

        #region Label Row Editing and Sort Mode Switcher

        /// <summary>
        /// Handles the Label changing event of individual LabelRow items so that we can set IsOrdered to false
        /// because the user's specified ordering is no longer correct.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">DependencyPropertyChangedEventArgs containing Old and new values</param>
        private void LabelRowTextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // We also need to change us to custom mode if the user has changed us to a non default mode and
            // if we actually changed something (WPF does weird selection changes where it will change text to the same value
            // when selection and focus change, and possibly for other reasons).
            if (e.OldValue != e.NewValue)
            {
                ChangeAscDescToCustomSort();
            }
        }

        /// <summary>
        /// Helper method to switch to custom sort order when labels are edited while sorted by label.
        /// </summary>
        private void ChangeAscDescToCustomSort()
        {
            // This can be called during shutdown, which leads to data not being in a good state, so avoid
            if (this.IsLoaded == false)
            {
                // Returns before the window is loaded as well as after it closes.
                return;
            }

            // Only do this if we are in asc/desc mode, else custom mode was already in custom, etc
            if ((LegendFrameProperties.LabelOrder == Order.LabelAscending) ||
                (LegendFrameProperties.LabelOrder == Order.LabelDescending))
            {
                SetCustomSortOrder();
            }
        }

        /// <summary>
        /// Stores the text box content before it got the focus.
        /// </summary>
        string SavedTextBoxContent { get; set; }

        private void EditTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            SavedTextBoxContent = (textBox == null ? null : textBox.Text);
        }
        
        /// <summary>
        /// Fires when the Edit TextBox has lost its focus caused by e.g. Tab handling. 
        /// It calls the event handler that is called when the text of the text box has been changed
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        void EditTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Labels are already rewritten on each keystroke through EditRowText. The switch
                // to custom order waits until focus leaves with text that differs from what it
                // held on entry.
                if (textBox.Text != SavedTextBoxContent)
                {
                    this.ChangeAscDescToCustomSort();
                }
            }

            SavedTextBoxContent = null;
        }

        /// <summary>
        /// Returns Visibility.Visible if RecordCount is supported, Visibility.Collapsed if it is not supported.
        /// </summary>
        public Visibility RecordCountButtonVisibility
        {
            // These raise no change notification, so the buttons take their visibility once when
            // the bindings are set up.
            get { return LegendFrameProperties.SupportsRecordCount ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Returns Visibility.Visible if move up/down (custom re-order features) is supported, Visibility.Collapsed if they are not supported.
        /// </summary>
        public Visibility ReorderButtonsVisibility
        {
            get { return LegendFrameProperties.SupportsCustomOrder ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Returns Visibility.Visible if Default Sort is supported, Visibility.Collapsed if it is not supported.
        /// </summary>
        public Visibility DefaultSortButtonVisibility
        {
            get { return LegendFrameProperties.SupportsDefaultOrder ? Visibility.Visible : Visibility.Collapsed; }
        }

        #endregion
        #region Paper Unit

        private void AssignUnitLabels()
        {
            short index = (short)this.cbPaperUnits.SelectedIndex;
            LegendFrameProperties.PaperUnitAbbr = this.Controller.GetUnitAbbreviaton(index, false);
        }

        /// <summary>
        /// Handles paper unit changes and updates sizes accordingly: controller handles true modifications
        /// of our primary objects, whereas we just change display strings here.
        /// </summary>
        private void CbPaperUnits_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Controller == null)
            {
                return;
            }

            short index = (short)this.cbPaperUnits.SelectedIndex;
            // Runs on every selection change, so Min and Max always follow the chosen unit.
            this.SelIndex = index;

            // Selecting the unit already in use only refreshes SelIndex.
            if (index != _previousSelection)
            {
                LegendFrameProperties.PaperUnitType = Controller.GetPaperUnits(index);
                AssignUnitLabels();

                // Reads the text box rather than the stored property, so the value is what the
                // user sees. Unparsable text counts as 0.
                double newSize = UiUnitsUtility.GetDouble(this.txtRegionSampleWidth.Text, 0);
                newSize = this.Controller.ConvertDlgUnits(newSize, index, (short)_previousSelection);
                string stringOut = this.Controller.DoubleToUiString(newSize);
                // The value is stored from the formatted string, so the property and the text box
                // hold the same rounded number.
                LegendFrameProperties.RegionSampleWidth = UiUnitsUtility.GetDouble(stringOut, 0);
                this.txtRegionSampleWidth.Text = stringOut;

                newSize = UiUnitsUtility.GetDouble(this.txtRegionSampleHeight.Text, 0);
                newSize = this.Controller.ConvertDlgUnits(newSize, index, (short)_previousSelection);
                stringOut = this.Controller.DoubleToUiString(newSize);
                LegendFrameProperties.RegionSampleHeight = UiUnitsUtility.GetDouble(stringOut, 0);
                this.txtRegionSampleHeight.Text = stringOut;

                newSize = UiUnitsUtility.GetDouble(this.txtLineSampleWidth.Text, 0);
                newSize = this.Controller.ConvertDlgUnits(newSize, index, (short)_previousSelection);
                stringOut = this.Controller.DoubleToUiString(newSize);
                LegendFrameProperties.LineSampleWidth = UiUnitsUtility.GetDouble(stringOut, 0);
                this.txtLineSampleWidth.Text = stringOut;

                // Updated only after all three boxes are converted, so each one converts from the
                // same previous unit.
                _previousSelection = index;
            }
        }
        #endregion //Paper Unit

        /// <summary>
        /// Used to avoid committing updates under illegal numeric conditions (NaN, etc). Wire up
        /// to binding command to make sure setting is rejected.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">CanExecuteRoutedEventArgs containing execution parameters</param>
        void CommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Assuming no errors are present, the command can happen ("CanExecute is true"),
            // else not.
            var hasErrors = Validation.GetHasError(txtRegionSampleWidth) ||
                            Validation.GetHasError(txtRegionSampleHeight) ||
                            Validation.GetHasError(txtLineSampleWidth);
            // Any validation error on the three sample boxes reports that OK cannot run.
            e.CanExecute = !hasErrors;
        }

        /// <summary>
        /// Implements select all, single click selection for text box interactions with this dialog
        /// </summary>
        /// <param name="sender">Textbox to operate on</param>
        /// <param name="e">RoutedEventArgs generated</param>
        void TxtBox_GotFocus_SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            tb.SelectAll();
        }


        void ChkBAutoFontSize_OnChecked(object sender, RoutedEventArgs e)
        {
            // Also covers the IsChecked change made by ParseAutoFontSetting during construction,
            // so the stored value is not rewritten then.
            if( !LegendFrameProperties.DlgInitDone)
            {
                // Initialization is still in progress. There are intermediate updates that allow the handling
                // to be deferred until full initialization is done.
                return;
            }

            if(ChkBAutoFontSize.IsChecked==true && LegendFrameProperties.DlgInitDone == true)
            {
                LegendFrameProperties.AutoFontSize = (int)AutoFontSizeSetting.Set;
            }
            else
            {
                LegendFrameProperties.AutoFontSize = (int)AutoFontSizeSetting.NotSet;
            }
        }

        void ChkBAutoFontSize_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (!LegendFrameProperties.DlgInitDone)
            {
                // Initialization is still in progress. There are intermediate updates that allow the handling
                // to be deferred until full initialization is done.
                return;
            }

            if (ChkBAutoFontSize.IsChecked == true)
            {
                LegendFrameProperties.AutoFontSize = (int)AutoFontSizeSetting.Set;
            }
            else if (ChkBAutoFontSize.IsChecked == false)
            {
                LegendFrameProperties.AutoFontSize = (int)AutoFontSizeSetting.NotSet;
            }
            else // Indeterminate state. Setting it to unInitialized
            {
                LegendFrameProperties.AutoFontSize = (int)AutoFontSizeSetting.Uninitialized;
            }
        }
    }
}
