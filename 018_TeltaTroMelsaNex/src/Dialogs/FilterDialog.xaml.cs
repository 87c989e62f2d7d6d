using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Controllers;
using System.ComponentModel;
using TeltaTro.MelsaNex.DataAccess;
using Properties = teldalin.Properties;

namespace TeltaTro.MelsaNex.Dialogs
{
   /// <summary>
   /// This is the code behind class that corresponds to the Filter dialog.
   /// </summary>
   public partial class FilterDialog : INotifyPropertyChanged
   {
      #region Commands

      /// <summary>
      /// Assign commands to controls as appropriate
      /// </summary>
      public static RoutedCommand OkCommand = new RoutedCommand();
      public static RoutedCommand CancelCommand = new RoutedCommand();
      public static RoutedCommand ClearCommand = new RoutedCommand();
      public static RoutedCommand ClearFilterCommand = new RoutedCommand();

      #endregion

      // Filter Constants
      const int TokEqu = 20;
      const int TokNotEqu = 21;
      const int TokLessEqu = 22;
      const int TokGreatEqu = 23;
      const int TokLess = 24;
      const int TokGreat = 25;
      const int TokLike = 36;
      /// <summary>
      /// Stored as the negative of TokLike. SetControlsToExpression turns it back into TokLike and
      /// keeps a flag, so that the restored selection is Does Not Contain instead of Contains.
      /// </summary>
      const int TokNotLike = -36;
      /// <summary>
      /// Zero means no operator. The constructor restores a saved second condition only when its
      /// operator is nonzero.
      /// </summary>
      const int NoTokenSpecified = 0;

      #region Private Attributes
      private readonly ISortFilterController _sortFilterController;
      private readonly int _colIndex = 0;
      private readonly string _originalColumnName;
      private readonly string _columnName;
      private readonly string _originalExpression;
      private readonly string _columnExpression;
      private readonly SortItem.ColumnType _colType;
      private readonly ColumnFormatting _colFormatting;
      private FilterItems _filteredItems;
      private bool _columnHasFilter;
      #endregion

      // Operator Strings
      private const string ExpressionForBeginsWith = @"""{0}%"" ";
      private const string ExpressionForContains = @"""%{0}%"" ";
      /// <summary>
      /// This is the same pattern as Contains. The negation comes from the " not like " tag on the
      /// operator item, not from this format.
      /// </summary>
      private const string ExpressionForDoesNotContain = @"""%{0}%"" ";
      private const string ExpressionForEndsWith = @"""%{0}"" ";
      private const string ExpressionForStringNoWildcard = @"""{0}"" ";

      /// <summary>
      /// Initializes a new instance of the FilterDialog class.
      /// </summary>
      /// <param name="sortFilterController">The sort and filter controller</param>
      /// <param name="filteredItems">The filter item list</param>
      /// <param name="colIndex">The index of the selected column</param>
      /// <param name="originalColumnName">The actual name of the selected column</param>
      /// <param name="columnName">The aliased name of the selected column</param>
      /// <param name="originalExpression">The actual expression of the selected column</param>
      /// <param name="columnExpression">The aliased expression of the selected column</param>
      /// <param name="colType">The column filtered by this dialog</param>
      /// <param name="colFormatting">The column formatting for Logicalcolumns</param>
      public FilterDialog(ISortFilterController sortFilterController, FilterItems filteredItems, int colIndex,
         string originalColumnName, string columnName, string originalExpression, string columnExpression,
         SortItem.ColumnType colType, ColumnFormatting colFormatting)
         : base((IModalDialogController)sortFilterController)
      {
         _sortFilterController = sortFilterController;
         _filteredItems = filteredItems;
         _colIndex = colIndex;
         _originalColumnName = originalColumnName;
         _columnName = columnName;
         _originalExpression = originalExpression;
         _columnExpression = columnExpression;
         _colType = colType;
         _colFormatting = colFormatting;
         // The filter list is keyed by the unaliased expression. The same key is used later to
         // restore, remove and re-add this column's filter.
         _columnHasFilter = _filteredItems != null && _filteredItems.HasFilter(_originalExpression);

         InitializeComponent();

         Background = SystemColors.ControlBrush;
         Title = string.Format(Properties.Resources.Filter_Dialog_Title, _sortFilterController.TableAlias);
         btnApply.Content = Properties.Resources.Filter_Dialog_Apply;
         btnClose.Content = Properties.Resources.Filter_Dialog_Close;
         btnHelp.Content = Properties.Resources.Sort_Button_Help;
         rbAnd.Content = Properties.Resources.Filter_Dialog_And;
		 rbOr.Content = Properties.Resources.Filter_Dialog_Or;
         btnReset.Content = Properties.Resources.Filter_Dialog_Reset;
         lblColumnName.Text = columnName;
         btnClearFilter.Content = Properties.Resources.Filter_Dialog_ClearFilter;
         AddOperators(cbOperators, _colType);
         // The placeholder at index 0 of the second list is what makes SelectedIndex > 0 mean that
         // a second condition is in use. The first list has no placeholder, so its index 0 is a
         // real operator: Equals, or True for yes/no columns.
         cbOperators2.Items.Add(new ComboBoxItem { Content = Properties.Resources.Filter_Operator_SelectAnOperator });
         AddOperators(cbOperators2, _colType);
         // Selecting index 0 once the items exist raises the selection handlers. They set the
         // value box visibility, and they disable the second value box while its placeholder is
         // selected.
         cbOperators.SelectedIndex = 0;
         cbOperators2.SelectedIndex = 0;

         // The saved filter then overrides these defaults. If no item text matches, the list stays
         // at index 0.
         if (_columnHasFilter && _filteredItems != null)
         {
            FilterItem filteredItem = _filteredItems.GetFilter(_originalExpression);
            SetControlsToExpression(cbOperators, txtValue, filteredItem.FirstOperator, filteredItem.FirstConstant, _colType);
            // The second condition is restored only when both its token and its constant were
            // saved.
            if (filteredItem.SecondOperator != 0 && filteredItem.SecondConstant != null)
            {
               SetControlsToExpression(cbOperators2, txtValue2, filteredItem.SecondOperator,
                                       filteredItem.SecondConstant, _colType);
            }
            if (filteredItem.CombineWithOr)
            {
               rbOr.IsChecked = true;
            }
            else
            {
               rbAnd.IsChecked = true;
            }
         }

         if (colType == SortItem.ColumnType.StringColumn)
         {
            // MaxLength limits only what the user types. Text restored from a saved filter above
            // is not cut.
            txtValue.MaxLength = txtValue2.MaxLength = 254;
         }
         else
         {
            txtValue.MaxLength = txtValue2.MaxLength = 80;
         }

         // Yes/no columns are filtered by picking True or False in the first list alone. Hidden,
         // rather than collapsed, keeps the layout size unchanged.
         if (colType == SortItem.ColumnType.LogicalColumn)
         {
            rbAnd.Visibility = Visibility.Hidden;
            rbOr.Visibility = Visibility.Hidden;
            txtValue2.Visibility = Visibility.Hidden;
            cbOperators2.Visibility = Visibility.Hidden;
            txtValue.Visibility = Visibility.Hidden;
            cbOperators.Focus();
         }
         else
         {
            txtValue.Focus();
            txtValue.SelectAll();
         }

         #region CommandBindings

         #region Ok
         // The commands are static and shared, but each dialog binds its own handlers. The
         // CanExecute handlers decide when each button is enabled.
         CommandBindings.Add(new CommandBinding(OkCommand, OkCommandExecuted, OkCommandCanExecute));
         btnApply.Command = OkCommand;
         #endregion

         #region Cancel
         CommandBindings.Add(new CommandBinding(CancelCommand, CancelCommandExecuted, CancelCommandCanExecute));
         btnClose.Command = CancelCommand;
         #endregion

         #region Clear
         CommandBindings.Add(new CommandBinding(ClearCommand, ClearCommandExecuted, ClearCommandCanExecute));
         btnReset.Command = ClearCommand;
         #endregion

         #region Clear Filter
         CommandBindings.Add(new CommandBinding(ClearFilterCommand, ClearFilterCommandExecuted, ClearFilterCommandCanExecute));
         btnClearFilter.Command = ClearFilterCommand;
         #endregion

         #endregion
      }

      #region Private Methods

      /// <summary>
      /// Select a combobox item by the text.
      /// </summary>
      /// <param name="comboBox">The combo box to select an item</param>
      /// <param name="txt">The text value to search for</param>
      private static void SelectComboBoxItemByText(ComboBox comboBox, string txt)
      {
         // Items are matched by their displayed text, which is the localized resource string.
         // Items that are not ComboBoxItem are skipped. If nothing matches, the current selection
         // is kept.
         int numItems = comboBox.Items.Count;
         for (int i = 0; i < numItems; ++i)
         {
            ComboBoxItem item = comboBox.Items[i] as ComboBoxItem;
            if (item != null && item.Content.Equals(txt))
            {
               comboBox.SelectedItem = item;
               break;
            }
         }
      }

      /// <summary>
      /// Sets the controls on the dialog with the existing filter
      /// </summary>
      /// <param name="comboBox">An items in the comboBox</param>
      /// <param name="textBox">The field value</param>
      /// <param name="opToken">The token value of the operator</param>
      /// <param name="opString">The text value in the textbox</param>
      private void SetControlsToExpression(ComboBox comboBox, TextBox textBox, int opToken, string opString, SortItem.ColumnType colType)
      {
         // check for "not like" operater, which we'll treat specially because of its 
         // weird behavior
         bool isNotLike = false;
         // "not like" is folded into "like" here, so the wildcard decoding below handles both
         // cases.
         if (opToken == TokNotLike)
         {
            isNotLike = true;
            opToken = TokLike;
         }
         // Quotes are stripped before the switch so that the wildcard tests see the inner text.
         // For example, "%ab%" becomes %ab%.
         if (colType == SortItem.ColumnType.StringColumn || colType == SortItem.ColumnType.DateTimeColumn)
         {
            if (opString != null && opString.StartsWith("\"") && opString.EndsWith("\""))
            {
               // strip off the beginning and end quote character
               opString = _sortFilterController.GetUnquotedString(opString);
            }
         }

         switch (colType)
         {
            case SortItem.ColumnType.LogicalColumn:
               // A null constant, or any constant containing "1", restores True. Anything else
               // restores False.
               SelectComboBoxItemByText(comboBox, ((opString == null) || opString.Contains("1") ? Properties.Resources.Filter_Operator_True : Properties.Resources.Filter_Operator_False ));
               break;
            // This switch has no default case. An unrecognized token keeps the current selection,
            // but the value is still written into the text box.
            case SortItem.ColumnType.DateTimeColumn:
               {
                  switch (opToken)
                  {
                     case TokNotEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_DoesNotEqual);
                        break;
                     case TokGreat:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_After);
                        break;
                     case TokGreatEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_AfterOrEqualTo);
                        break;
                     case TokLess:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_Before);
                        break;
                     case TokLessEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_BeforeOrEqualTo);
                        break;
                     case TokEqu:
                        // Equals and Is Empty both use " = " and differ only in the constant, so
                        // an empty constant restores Is Empty.
                        if (opString == null || opString.Trim().Length == 0)
                        {
                           SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_IsEmpty);
                        }
                        else
                        {
                           SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_Equals);
                        }
                        break;
                  }
                  // Converts the stored constant into editable text for the column at _colIndex.
                  string dateTimeString = _sortFilterController.FormatEditString(opString, _colIndex, true);
                  textBox.Text = dateTimeString;
                  break;
               }
            case SortItem.ColumnType.NumericColumn:
               {
                  switch (opToken)
                  {
                     case TokNotEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_DoesNotEqual);
                        break;
                     case TokGreat:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_GreaterThan);
                        break;
                     case TokGreatEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_GreaterThanOrEqual);
                        break;
                     case TokLess:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_LessThan);
                        break;
                     case TokLessEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_LessThanOrEqual);
                        break;
                     // This covers TokEqu and any token not listed above.
                     default:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_Equals);
                        break;
                  }
                  string numericString = _sortFilterController.FormatEditString(opString, _colIndex, true);
                  textBox.Text = numericString;
                  break;
               }
            case SortItem.ColumnType.StringColumn:
               {
                  switch (opToken)
                  {
                     case TokNotEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_DoesNotEqual);
                        break;
                     case TokGreat:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_After);
                        break;
                     case TokGreatEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_AfterOrEqualTo);
                        break;
                     case TokLess:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_Before);
                        break;
                     case TokLessEqu:
                        SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_BeforeOrEqualTo);
                        break;
                     // The like operators differ only in where % appears. %ab% gives Contains, or
                     // Does Not Contain when the token was negated. %ab gives Ends With. ab% gives
                     // Begins With. Text with no wildcard gives Contains with the text unchanged.
                     case TokLike:
                        if (string.IsNullOrEmpty(opString))
                        {
                           SelectComboBoxItemByText(comboBox,Properties.Resources.Filter_Operator_Equals);
                        }
                        else
                        {
                           bool startsWithWildcard = opString != null && opString.StartsWith("%");
                           bool endsWithWildcard = opString != null && opString.EndsWith("%");
                           if (startsWithWildcard && endsWithWildcard)
                           {
                              SelectComboBoxItemByText(comboBox, isNotLike ? Properties.Resources.Filter_Operator_DoesNotContain : Properties.Resources.Filter_Operator_Contains);
                              // strip off wildcards
                              if (opString != null) opString = opString.Substring(1, opString.Length - 2);
                           }
                           else if (startsWithWildcard)
                           {
                              SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_EndsWith);
                              // strip off wildcards
                              if (opString != null) opString = opString.Substring(1, opString.Length - 1);
                           }
                           else if (endsWithWildcard)
                           {
                              SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_BeginsWith);
                              // strip off wildcards
                              if (opString != null) opString = opString.Substring(0, opString.Length - 1);
                           }
                           else
                           {
                              SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_Contains);
                           }
                        }
                        break;
                     default: // case TokEqu:
                        if (opString == null || opString.Trim().Length == 0)
                        {
                           SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_IsEmpty);
                        }
                        else
                        {
                           SelectComboBoxItemByText(comboBox, Properties.Resources.Filter_Operator_Equals);
                        }
                        break;
                  }
                  // The box receives the value with its quotes and wildcards already removed.
                  textBox.Text = opString;
                  break;
               }
         }
      }

      /// <summary>
      /// Adds the operators for the seeleciton critiria based on the column type
      /// </summary>
      /// <param name="comboBox">An items in the comboBox</param>
      /// <param name="colType">The column type of the column</param>
      private static void AddOperators(ComboBox comboBox, SortItem.ColumnType colType)
      {
         // The Tag is the operator text placed in the filter. Several items share a tag: Equals
         // and Is Empty both use " = ", and Contains, Begins With and Ends With all use " like ".
         // Code that needs the exact choice compares Content instead. The first item added is the
         // default, because the constructor selects index 0.
         switch (colType)
         {
            case SortItem.ColumnType.LogicalColumn:
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_True, Tag = " = " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_False, Tag = " = " });
               break;
            case SortItem.ColumnType.DateTimeColumn:
               comboBox.Items.Add(new ComboBoxItem() { Content =  Properties.Resources.Filter_Operator_Equals, Tag = " = " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_DoesNotEqual, Tag = " <> " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_After, Tag = " > " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_AfterOrEqualTo, Tag = " >= " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_Before, Tag = " < " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_BeforeOrEqualTo, Tag = " <= " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_IsEmpty, Tag = " = " });
               break;
            case SortItem.ColumnType.NumericColumn:
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_Equals, Tag = " = " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_DoesNotEqual, Tag = " <> " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_GreaterThan, Tag = " > " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_GreaterThanOrEqual, Tag = " >= " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_LessThan, Tag = " < " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_LessThanOrEqual, Tag = " <= " });
               break;
            case SortItem.ColumnType.StringColumn:
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_Equals, Tag = " = " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_DoesNotEqual, Tag = " <> " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_Contains, Tag = " like " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_DoesNotContain, Tag = " not like " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_BeginsWith, Tag = " like " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_EndsWith, Tag = " like " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_IsEmpty, Tag = " = " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_After, Tag = " > " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_AfterOrEqualTo, Tag = " >= " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_Before, Tag = " < " });
               comboBox.Items.Add(new ComboBoxItem() { Content = Properties.Resources.Filter_Operator_BeforeOrEqualTo, Tag = " <= " });
               break;
         }
      }

      /// <summary>
      /// Event handler to Determine if the help command can be executed.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void HelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
         e.Handled = true;
      }

      /// <summary>
      /// Event handler to execute the help command.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         _sortFilterController.ShowFilterHelp();
         e.Handled = true;
      }

      /// <summary>
      /// Event handler to Determine if the 'Ok' command can be executed.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Apply is enabled when a value is entered, when the column is yes/no, or when the first
         // box is hidden by Is Empty. It stays disabled while either error flag shows. Editing the
         // matching text hides that flag again.
         e.CanExecute = (!String.IsNullOrEmpty(txtValue.Text) ||                // 1 Value                          
                              !String.IsNullOrEmpty(txtValue2.Text) ||          // 2 Value
                              _colType == SortItem.ColumnType.LogicalColumn ||  // No Operator Entry possible
                              txtValue.Visibility != Visibility.Visible         // Nothing to edit
                             )
                         && errorFlag.Visibility != Visibility.Visible
                         && errorFlag2.Visibility != Visibility.Visible;
         e.Handled = true;
      }

      /// <summary>
      /// Event handler to execute the 'Ok' command.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         // Invalid input leaves the filter list untouched.
         if (!IsDialogValid()) 
            return;

         // For column Price with > 10 And <= 20, the result is " > 10", then " > 10 And Price <=
         // 20", and the final filter is "(Price > 10 And Price <= 20)".
         string strOp1 = GetExpressionText(cbOperators, txtValue, true);
         if (IsSecondConditionUsed())
         {
            strOp1 += (rbAnd.IsChecked == true ? " And " : " Or ");
            // The second condition repeats the aliased column name, because each comparison needs
            // its own left side.
            strOp1 = strOp1 + _columnName + GetExpressionText(cbOperators2, txtValue2, true);
         }

         // And finally put the whole thing in parens and finish.
         string filter = "(" + _columnName + strOp1 + ")";
        
         // A list is created when none was passed in, for example for the first filter on the
         // table.
         if (_filteredItems == null)
         {
            _filteredItems = new FilterItems();
         }

         // remove the old criteria, and apply the new criteria
         _filteredItems.RemoveFilter(_originalExpression); // remove the unaliased column name

         int firstOperator;
         string firstConstant;
         // The stored operator and constant are kept separately, without operator text, so the
         // dialog can be restored later. With the second placeholder selected, this yields 0 and
         // null.
         GetOperatorAndConstant(cbOperators, txtValue, out firstOperator, out firstConstant);

         int secondOperator;
         string secondConstant;
         GetOperatorAndConstant(cbOperators2, txtValue2, out secondOperator, out secondConstant);

         // The last argument records whether the conditions are joined with Or, which the
         // constructor reads back when restoring.
         _filteredItems.AddFilter(new FilterItem(_originalExpression, _columnExpression, _originalColumnName, _columnName, filter, filter, firstOperator, firstConstant, secondOperator, secondConstant, rbOr.IsChecked == true));

         // The dialog stays open after Apply. When the controller returns false, _columnHasFilter
         // keeps its previous value.
         if(_sortFilterController.GenerateAndRunCommand(null, _filteredItems, QueryType.Filter, true) == false)
         {
            e.Handled = true;
            return;
         }

         _columnHasFilter = true;
         e.Handled = true;
      }

      /// <summary>
      /// Gets the operator token and constant from the selections in the dialog
      /// </summary>
      /// <param name="comboBox">combobox with operator items</param>
      /// <param name="textBox">control containing the constant</param>
      /// <param name="strConst">out string of constant used for the comparison</param>
      /// <param name="opToken">Out integer value of token value for this operator</param>
      private void GetOperatorAndConstant(ComboBox comboBox, TextBox textBox, out int opToken, out string strConst)
      {
         // These defaults are returned whenever no operator is selected.
         opToken = NoTokenSpecified;
         strConst = null;

         if (comboBox == null || textBox == null || comboBox.SelectedItem == null)
            return;

         // The constant is the expression text without the operator. The placeholder item has no
         // Tag, so its constant is null.
         strConst = GetExpressionText(comboBox, textBox, false);
         
         ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
         if (item != null)
         {
            // Select ComboBoxItem "Tag" indentifies the "Operator"
            string tag = item.Tag as string;
            if (tag == null || tag == string.Empty)
            {
               // No operator specified
               return;
            }

            tag = tag.ToLower();
            // order is important because < would match before <=
            if (tag.Contains("<="))
            {
               opToken = TokLessEqu;
               return;
            }
            if (tag.Contains(">="))
            {
               opToken = TokGreatEqu;
               return;
            }
            if (tag.Contains("<>"))
            {
               opToken = TokNotEqu;
               return;
            }
            if (tag.Contains("<"))
            {
               opToken = TokLess;
               return;
            }
            if (tag.Contains(">"))
            {
               opToken = TokGreat;
               return;
            }
            // "not like" must be tested before "like", which it contains.
            if (tag.Contains("not like"))
            {
               opToken = TokNotLike;
               return;
            }
            if (tag.Contains("like"))
            {
               opToken = TokLike;
               return;
            }
            // "=" is tested last because "<=" and ">=" also contain it.
            if (tag.Contains("="))
            {
               opToken = TokEqu;
               return;
            }
            opToken = NoTokenSpecified;
         }
      }

      /// <summary>
      /// Generates the filter expression for the SelectItem
      /// </summary>
      /// <param name="comboBox">An items in the comboBox</param>
      /// <param name="textBox">The field value</param>
      private string GetExpressionText(ComboBox comboBox, TextBox textBox, bool bIncludeOperator)
      {
         ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;

         // The second list's placeholder has no Tag, so it produces null here.
         if (item == null || item.Tag == null || !(item.Tag is string))
            return null;

         // When bIncludeOperator is false, only the constant is returned, as stored in the
         // FilterItem.
         string strExpression = bIncludeOperator ? item.Tag as string : string.Empty;
         switch (_colType)
         {
            case SortItem.ColumnType.LogicalColumn:
               // True or False is decided by the displayed text, because both items share the tag
               // " = ".
               strExpression += (item.Content.Equals(Properties.Resources.Filter_Operator_True) ) ? "1 " : "0 ";
               break;
            case SortItem.ColumnType.StringColumn:
               {
                  string format = GetFormatStringForSelectedOperator(comboBox);
                  if (textBox.Visibility == Visibility.Visible && format != null)
                  {
                     // Embedded quotes are doubled. For example, Contains with He said "hi" gives
                     // "%He said ""hi""%" followed by a space.
                     strExpression += string.Format(format, textBox.Text.Replace("\"", "\"\""));
                  }
                  else
                  {
                     // Is Empty, which has no format, and a hidden box both produce an empty
                     // quoted string.
                     strExpression += "\"\" ";
                  }
               } 
               break;
            case SortItem.ColumnType.DateTimeColumn:
               {
                  // The date text is trimmed and quoted, the same way IsTextBoxValid trims it
                  // before checking.
                  if (textBox.Visibility == Visibility.Visible)
                     strExpression = strExpression + "\"" + textBox.Text.Trim() + @""" ";
                  else
                     strExpression += "\"\" ";
               }
               break;
            case SortItem.ColumnType.NumericColumn:
               {
                  double value = 0.0;
                  try
                  {
                     value = Convert.ToDouble(textBox.Text);
                  }
                  catch (Exception) { }
                  strExpression += DoubleToMbString(value);
               }
               break;
         }
         return strExpression;
      }

      /// <summary>
      /// Convert a double to a string using the InvariantCulture culture
      /// </summary>
      /// <param name="value">the value to convert to text</param>
      private static string DoubleToMbString(double value)
      {
         // The decimal separator is always "." and there is never a thousands separator, whatever
         // the user's culture.
         return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Event handler to Determine if the 'Clear' command can be executed.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void ClearCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Reset is disabled only when both boxes are empty, both lists are at index 0, and Or is
         // not checked.
         e.CanExecute = !(string.IsNullOrEmpty(txtValue.Text) &&                 // 1 Value
                        string.IsNullOrEmpty(txtValue2.Text) &&                   // 2 Value
                        cbOperators.SelectedIndex == 0 &&                         // No Operator
                        cbOperators2.SelectedIndex == 0 &&                        // Selected
                        rbOr.IsChecked == false);
         e.Handled = true;
      }

      /// <summary>
      /// Event handler to execute the 'Clear' command.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void ClearCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         ClearControls();
         e.Handled = true;
      }

      /// <summary>
      /// Clears the content of the controls
      /// </summary>
      private void ClearControls()
      {
         txtValue2.Text = "";
         txtValue.Text = "";
         cbOperators.SelectedIndex = 0;
         cbOperators2.SelectedIndex = 0;
         txtValue.Focus();
         rbOr.IsChecked = true;
      }

      /// <summary>
      /// Event handler to Determine if the clear filter command can be executed.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void ClearFilterCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = _columnHasFilter;
         e.Handled = true;
      }

      /// <summary>
      /// Event handler to execute the clear filter command.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void ClearFilterCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         ClearControls();

         // The command is a normal filter while other columns still have filters. It becomes
         // UnFilterAll once the list is missing or empty.
         QueryType queryType = QueryType.Filter;
         if (_filteredItems != null)
         {
            _filteredItems.RemoveFilter(_originalExpression); // remove the unaliased column name
         }

         if (_filteredItems == null || _filteredItems.Count == 0)
         {
            queryType = QueryType.UnFilterAll;
         }

         if (_sortFilterController.GenerateAndRunCommand(null, _filteredItems, queryType, true) == false)
         {
            e.Handled = true;
            return;
         }

         // The flag is cleared only after the command succeeds, which keeps Clear Filter enabled
         // otherwise.
         _columnHasFilter = false;
         
         e.Handled = true;
      }

      /// <summary>
      /// Event handler to Determine if the 'Cancel' command can be executed.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private static void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
         e.Handled = true;
      }

      /// <summary>
      /// Event handler to execute the 'Cancel' command.
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         DialogResult = false;
         Close();
         e.Handled = true;
      }

      /// <summary>
      /// Checks if the dialog has valid parameters
      /// </summary>
      /// <returns>True - if the dialog is valid otherwise False</returns>
      private bool IsDialogValid()
      {
         // Both conditions are validated without short-circuiting, so both error flags can show at
         // once.
         bool firstOperatorIsValid = IsTextBoxValid(txtValue, cbOperators, errorFlag);

         bool secondOperatorIsValid = true; // Second Value is always true
         if (IsSecondConditionUsed())
         {
            secondOperatorIsValid = IsTextBoxValid(txtValue2, cbOperators2, errorFlag2);
         }

         if (firstOperatorIsValid == false || secondOperatorIsValid == false)
            return (false);

         return true;
      }

      /// <summary>
      /// Checks different error conditions on a text box value
      /// </summary>
      /// <param name="textBox">The text box being evaluated</param>
      /// <param name="comboBox">An items in the comboBox</param>
      /// <param name="errorIndicator">The icon that shows there was a problem with the text box</param>
      /// <returns>True if there do not appear to be any issues with the text in the text box, false otherwise</returns>
      private bool IsTextBoxValid(TextBox textBox, ComboBox comboBox, Image errorIndicator)
      {
         // Hidden boxes (Is Empty, yes/no) and disabled boxes (second placeholder) always pass.
         if (textBox.IsVisible && textBox.IsEnabled)
         {
            // The flag is cleared first, so it reflects only this check.
            errorIndicator.Visibility = Visibility.Hidden;
            if (_colType == SortItem.ColumnType.NumericColumn)
            {
               if (!IsNumberOnly(textBox.Text))
               {
                  ShowErrorOnTextBox(textBox, errorIndicator, Properties.Resources.Filter_Message_InvalidNumber);
                  return false;
               }
            }
            else if (_colType == SortItem.ColumnType.StringColumn)
            {
               if (string.IsNullOrEmpty(textBox.Text))
               {
                  ShowErrorOnTextBox(textBox, errorIndicator, Properties.Resources.Filter_Message_InvalidText);
                  return false;
               }
               // % and _ are refused only for the wildcard formats (Contains, Does Not Contain,
               // Begins With, Ends With). Equals, the comparisons and Is Empty accept them.
               if (textBox.Text.Contains("%") || textBox.Text.Contains("_"))
               {
                  string format = GetFormatStringForSelectedOperator(comboBox);
                  if (format != null && format.Contains("%"))
                  {
                     // This error condition causes the entire filter to fail, we should not allow the
                     // filter criteria to fail
                     ShowErrorOnTextBox(textBox, errorIndicator, Properties.Resources.Filter_Message_InvalidWildcard);
                     return false;
                  }
               }
            }
            else if (_colType == SortItem.ColumnType.DateTimeColumn)
            {
               if (string.IsNullOrEmpty(textBox.Text))
               {
                  ShowErrorOnTextBox(textBox, errorIndicator, Properties.Resources.Filter_Message_InvalidText);
                  return false;
               }
               if (!IsDateTime(textBox.Text.Trim()))
               {
                  // The message matches the column's formatting: time, date, or date and time.
                  if (_colFormatting == ColumnFormatting.Time)
                  {
                     ShowErrorOnTextBox(textBox, errorIndicator, Properties.Resources.Filter_Message_InvalidTime);
                  }
                  else if (_colFormatting == ColumnFormatting.Date)
                  {
                     ShowErrorOnTextBox(textBox, errorIndicator, Properties.Resources.Filter_Message_InvalidDate);
                  }
                  else
                  {
                     ShowErrorOnTextBox(textBox, errorIndicator, Properties.Resources.Filter_Message_InvalidDateTime);
                  }
                  return false;
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Handles errors found in the filter dialog, displaying an error message for the user
      /// </summary>
      /// <param name="textBox">The text box containing the error</param>
      /// <param name="errorIndicator">An image that should be displayed with the text box</param>
      /// <param name="errorMessage">The error message to display to the user</param>
      private void ShowErrorOnTextBox(TextBox textBox, Image errorIndicator, string errorMessage)
      {
         errorIndicator.Visibility = Visibility.Visible;
         errorIndicator.ToolTip = errorMessage;
         textBox.Focus();
         textBox.SelectAll();
      }

      /// <summary>
      /// Checks if the second criteria field is either enabled and has a value
      /// </summary>
      private bool IsSecondConditionUsed()
      {
         // Yes/no columns never use a second condition. Index 0 of the second list is the
         // placeholder.
         return (_colType != SortItem.ColumnType.LogicalColumn && cbOperators2.SelectedIndex > 0);
      }

      /// <summary>
      /// Validte the Numeric Value
      /// </summary>
      /// <param name="sExpr">The text to vaidate</param>
      private static bool IsNumberOnly(string sExpr)
      {
         try
         {
            Convert.ToDouble(sExpr);
         }
         catch (Exception)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Validte the DateTime Value
      /// </summary>
      /// <param name="sExpr">The text to vaidate</param>
      private bool IsDateTime(string sExpr)
      {
         return _sortFilterController.IsValidDateTime(sExpr, _colFormatting);
      }

      /// <summary>
      /// Raises the PropertyChanged event
      /// </summary>
      /// <param name="name">Property name</param>
      private void OnPropertyChanged(string name)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
      #endregion

      #region INotifyPropertyChanged Members
      /// <summary>
      /// PropertyChanged event
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;
      #endregion

      #region Control Event Handlers

      /// <summary>
      /// Handles the selection change in the first operator combo box
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void FirstOperatorSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // This guards against the handler running before the named controls are assigned.
         if (txtValue != null && cbOperators != null)
            SetTextBoxVisibility(cbOperators, txtValue, errorFlag);
      }

      /// <summary>
      /// Handles the selection change in the second operator combo box
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void SecondOperatorSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (txtValue2 != null && cbOperators2 != null)
         {
            // The placeholder disables the second box and hides its flag, so a stale error cannot
            // keep Apply disabled.
            txtValue2.IsEnabled = cbOperators2.SelectedIndex > 0;
            if (!txtValue2.IsEnabled)
            {
               errorFlag2.Visibility = Visibility.Hidden;
            }
            SetTextBoxVisibility(cbOperators2, txtValue2, errorFlag2);
         }
      }

      /// <summary>
      /// Set the values for the textbox visibility based on the selected operator in the combobox
      /// </summary>
      /// <param name="comboBox">An items in the comboBox</param>
      /// <param name="textBox">The field value</param>
      /// <param name="errorIndicator">An icon that indicates there are errors in the data being entered in the text box</param>
      private void SetTextBoxVisibility(ComboBox comboBox, TextBox textBox, Image errorIndicator)
      {
         if (comboBox == null || textBox == null)
            return;

         ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;

         if (item == null || item.Tag == null || !(item.Tag is string))
            return;

         // Content is compared because Is Empty shares the " = " tag with Equals.
         bool isEmpty = item.Content.Equals(Properties.Resources.Filter_Operator_IsEmpty);
         textBox.Visibility = (_colType == SortItem.ColumnType.LogicalColumn || isEmpty)
                                 ? Visibility.Hidden
                                 : Visibility.Visible;

         // IsVisible is also false before the window is shown, so during construction the flag is
         // always hidden here.
         if (textBox.IsVisible == false)
         {
            errorIndicator.Visibility = Visibility.Hidden;
         }
      }

      /// <summary>
      /// Gets the format string for the operator selected in the combobox
      /// </summary>
      /// <param name="comboBox">An items in the comboBox</param>
      private string GetFormatStringForSelectedOperator(ComboBox comboBox)
      {
         if (comboBox != null)
         {
            ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
            if (item != null)
            {
               // A null result means that no value is formatted. Callers then write an empty
               // quoted string (Is Empty) or skip the wildcard check. Any other selected item
               // falls through to the no-wildcard format.
               if (item.Content.Equals(Properties.Resources.Filter_Operator_BeginsWith))
               {
                  return ExpressionForBeginsWith;
               }
               if (item.Content.Equals(Properties.Resources.Filter_Operator_Contains))
               {
                  return ExpressionForContains;
               }
               if (item.Content.Equals(Properties.Resources.Filter_Operator_DoesNotContain))
               {
                  return ExpressionForDoesNotContain;
               }
               if (item.Content.Equals(Properties.Resources.Filter_Operator_EndsWith))
               {
                  return ExpressionForEndsWith;
               }
               if (item.Content.Equals(Properties.Resources.Filter_Operator_IsEmpty))
               {
                  return null;
               }
               return ExpressionForStringNoWildcard;
            }
         }
         return null;
      }

      /// <summary>
      /// Primary Value changed, which hides the error flag
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void PrimaryTextChanged(object sender, TextChangedEventArgs e)
      {
         // Hiding the flag lets OkCommandCanExecute enable Apply again.
         errorFlag.Visibility = Visibility.Hidden;
      }

      /// <summary>
      /// Secondary Value changed, which hides the error flag
      /// </summary>
      /// <param name="sender">Object raising the event</param>
      /// <param name="e">Event parameters</param>
      private void SecondaryTextChanged(object sender, TextChangedEventArgs e)
      {
         errorFlag2.Visibility = Visibility.Hidden;
      }

      #endregion
   }
}
