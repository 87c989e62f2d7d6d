using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Interop;
using System.Linq;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Interaction logic for SortDialog.xaml
    /// </summary>
    public partial class SortDialog : WpfModalDialog, INotifyPropertyChanged
    {
        private readonly ISortFilterController _sortFilterController;
        private readonly FilterItems _filteredItems;
        private readonly bool _hasEditsPending;
        /// <summary>
        /// Built afresh in the constructor from the sortedItems passed in, so it holds only those
        /// choices.
        /// </summary>
        public SortDialogSavedSession LastSortDialogSavedSession { get; set; }

        /// <summary>
        /// An instance of the SortItemRowCollection class.
        /// </summary>
        public static SortItemRowCollection SortItemRowCollection { get; set; }

        /// <summary>
        /// An instance of the Ok RoutedCommand.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();
        /// <summary>
        /// An instance of the Cancel RoutedCommand.
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();


        /// <summary>
        /// Initializes a new instance of the SortDialog class.
        /// </summary>
        /// <param name="sortFilterController"></param>
        /// <param name="sortedItems"></param>
        /// <param name="filteredItems"></param>
        /// <param name="hasEditsPending"></param>
        public SortDialog(ISortFilterController sortFilterController, SortItemRowCollection sortedItems, FilterItems filteredItems, bool hasEditsPending) 
            : base(sortFilterController)
        {
            _sortFilterController = sortFilterController; 
            // Saved items are restored by position, item n going to row n, so there must be no
            // more of them than the five rows.
            LastSortDialogSavedSession = new SortDialogSavedSession();
            if (sortedItems != null)
            {
                foreach (SortItem sortItem in sortedItems.SortItems)
                {
                    // SortItem.SortColumn is never null because its setter substitutes an empty
                    // column, so Name can be read directly.
                    LastSortDialogSavedSession.AddSavedSortItem(sortItem.SortColumn.Name, sortItem.ColumnSortOrder.SortOrderType);
                }
            }
            _filteredItems = filteredItems;
            _hasEditsPending = hasEditsPending;
            // Named elements such as dataGrid and btnOk are null until this call, so all setup
            // below must follow it.
            InitializeComponent();
            
            
            // Set the Background and foreground colors to the window.
            this.Background = SystemColors.ControlBrush;
            this.dataGrid.RowBackground = SystemColors.ControlBrush;

            var style = new Style(typeof(DataGridCell));
            style.Setters.Add(new Setter(BackgroundProperty, SystemColors.ControlBrush));
            style.Setters.Add(new Setter(ForegroundProperty, SystemColors.ControlTextBrush));
            this.dataGrid.CellStyle = style;

            // Set text for L10N purposes.
            this.Title = string.Format(teldalin.Properties.Resources.Sort_Button_Title, _sortFilterController.TableAlias);
            this.btnOk.Content = teldalin.Properties.Resources.Sort_Button_OK;
            this.btnCancel.Content = teldalin.Properties.Resources.Sort_Button_Cancel;
            this.btnHelp.Content = teldalin.Properties.Resources.Sort_Button_Help;

            // Indices follow the XAML column order. Column 0 holds the priority label and gets no
            // header.
            this.dataGrid.Columns[1].Header = teldalin.Properties.Resources.Sort_Column_Column;
            this.dataGrid.Columns[2].Header = teldalin.Properties.Resources.Sort_Column_Order;

            // Create sort items row collection
            InitializeSortItemsRowCollection();

            // Assign model to item source.
            this.dataGrid.ItemsSource = SortItemRowCollection.SortItems;
            // The collection, not a row, is the DataContext so that the column combo box can bind
            // to DataContext.Columns through its DataGrid ancestor.
            this.dataGrid.DataContext = SortItemRowCollection;

            // The OK button stays disabled until OkCommandCanExecute finds a row with a chosen
            // column.
            this.CommandBindings.Add(new CommandBinding(OkCommand, OkCommandExecuted, OkCommandCanExecute));
            btnOk.Command = OkCommand;
            this.CommandBindings.Add(new CommandBinding(CancelCommand, CancelCommandExecuted, CancelCommandCanExecute));
            btnCancel.Command = CancelCommand;
        }

        //Help Check
        private void HelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _sortFilterController.ShowSortHelp();
            e.Handled = true;
        }

        /// <summary>
        /// Can Execute Command for the Ok command.
        /// </summary>
        private static void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reads the static collection, so it reflects the most recently constructed dialog.
            e.CanExecute = false;

            // if no valid sort column chosen then don't allow ok
            if (SortItemRowCollection.SortItems.Any(sortItem => sortItem.HasValidSortColumn))
            {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Execute Command for the Ok command.
        /// Sets the result of the dialog and calls an Close to hide it.
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // When the controller returns false, the dialog stays open with the user's choices
            // intact.
            if (!_sortFilterController.GenerateAndRunCommand(SortItemRowCollection, _filteredItems, QueryType.Sort, true))
            {
                return;
            }
                    
            DialogResult = true;
            this.Close();
            e.Handled = true;
        }

        private bool RestoreLastSession()
        {
            bool restoredSession = false;
            if (LastSortDialogSavedSession != null)
            {
                for (int index = 0; index < LastSortDialogSavedSession.SavedSortItems.Count; index++)
                {
                    // An unknown saved name gives null from FindColumn, which the SortColumn
                    // setter turns into an empty column, leaving the row blank.
                    SortItemRowCollection.SortItems[index].SortColumn =
                        SortItemRowCollection.FindColumn(LastSortDialogSavedSession.SavedSortItems[index].ColumnName);
                    // Must follow the column assignment, because a change of column type rebuilds
                    // SortOrders and the order has to be picked from the new collection.
                    SortItemRowCollection.SortItems[index].ColumnSortOrder =
                        SortDialogSavedSession.FindSortOrder(SortItemRowCollection.SortItems[index].SortOrders,
                            LastSortDialogSavedSession.SavedSortItems[index].SortOrderType);
                }
                // True whenever a session object exists, even an empty one.
                restoredSession = true;
            }
            return restoredSession;
        }

        private void InitializeSortItemsRowCollection()
        {
            var listColumns = _sortFilterController.Columns;

            // Initialize the SortItemRowCollection instance.
            SortItemRowCollection = new SortItemRowCollection(listColumns);

            // Runs after the collection is built because it writes into its five rows.
            RestoreLastSession();
        }
        /// <summary>
        /// Can Execute Command for the Cancel command.
        /// </summary>
        private static void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Execute Command for the Cancel command.
        /// </summary>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// PropetyChanged Handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies when a property has changed.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
