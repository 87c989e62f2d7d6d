using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq;
using System.ComponentModel;
using TeltaTro.MelsaNex.Controllers;
using Properties = teldalin.Properties;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateQueryDialog.xaml
    /// </summary>
    public partial class CreateQueryDialog : TeltaTro.MelsaNex.Base.WpfModalDialog, INotifyPropertyChanged
    {
        /// <summary>
        /// Static commands are shared by all dialogs. Each instance attaches its own handlers
        /// through CommandBindings.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        private readonly ISortFilterController _sortFilterController;

        /// <summary>
        /// Constructor used when displaying a browser window.
        /// </summary>
        public CreateQueryDialog(ISortFilterController sortFilterController, string browserTitle, string defaultQueryName,
                                            bool bMappable, List<string> mapCaptions, List<string> mapIdStrings, int activeMapIdx)
            : base(sortFilterController)
        {
            InitializeComponent();

            Background = SystemColors.ControlBrush;

            _sortFilterController = sortFilterController;

            // Setting ok and cancel commands.
            CommandBindings.Add(new CommandBinding(OkCommand, OkCommandExecuted, OkCommandCanExecute));
            btnOk.Command = OkCommand;

            CommandBindings.Add(new CommandBinding(CancelCommand, CancelCommandExecuted, CancelCommandCanExecute));
            btnCancel.Command = CancelCommand;

            Title = Properties.Resources.Create_Query_Dialog_Title;
            lblCreateNewQuery.Text = Properties.Resources.Create_Query_CreateNewQueryFrom;
            lblBrowserTitle.Text = browserTitle;

            lblNewQueryName.Content = Properties.Resources.Create_Query_NewQueryName;
            cboxOpenBrowser.Content = Properties.Resources.Create_Query_OpenNewBrowser;
            cboxAddLayer.Content =    Properties.Resources.Create_Query_AddMapLayer;
            rbExistingMap.Content =   Properties.Resources.Create_Query_ExistingMap;
            rbNewMap.Content =        Properties.Resources.Create_Query_NewMap;

            btnOk.Content = Properties.Resources.Sort_Button_OK;
            btnCancel.Content = Properties.Resources.Sort_Button_Cancel;
            btnHelp.Content = Properties.Resources.Sort_Button_Help;     

            // Only mappable results can be added as a map layer.
            cboxAddLayer.IsEnabled = bMappable;
            txtQueryName.Text = defaultQueryName;

            // The map list is filled only when both lists are given; otherwise it stays empty and
            // New map is chosen below.
            if (mapIdStrings != null && mapCaptions != null)
            {
                PopulateMapList(mapCaptions, mapIdStrings, activeMapIdx);
            }

            // Existing map is preferred whenever at least one map is listed.
            if (cbMapNames.Items.Count > 0)
            {
                rbExistingMap.IsChecked = true;
            }
            else
            {
                rbNewMap.IsChecked = true;
            }

            // Selecting the default name lets typing replace it at once.
            txtQueryName.SelectAll();
            txtQueryName.Focus();
        }

        #region Initialization methods
        private void PopulateMapList(List<string> mapCaptions, List<string> mapIds, int defaultMapIdx)
        {
            // Stops at the shorter list, e.g. 3 captions and 2 ids give 2 entries.
            for (int mapIdx = 0; mapIdx < mapCaptions.Count && mapIdx < mapIds.Count; mapIdx++)
            {
                cbMapNames.Items.Add(new ComboBoxItem() { Content = mapCaptions[mapIdx], Tag = mapIds[mapIdx] });
            }
            // A negative index leaves no map selected.
            if (defaultMapIdx >= 0)
            {
                cbMapNames.SelectedIndex = defaultMapIdx;
            }
        }
        #endregion Initialization methods


        #region Property Management
        // Create the OnPropertyChanged method to raise the event 
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion Property Management


        #region Event Handlers
        public event PropertyChangedEventHandler PropertyChanged;

        private void HelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _sortFilterController.ShowCreateQueryHelp();
            e.Handled = true;
        }

        private static void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
            e.Handled = true;
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is enabled only when the name has a non-whitespace character.
            e.CanExecute = txtQueryName.Text.Trim().Length > 0;
            e.Handled = true;
        }

        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {            
            if (!IsDialogValid())
            {
                return;
            }

            //
            // Get the inputs from the dialog
            //
            string queryName = txtQueryName.Text;
            // IsChecked is nullable; comparing to true treats null as unchecked.
            bool bOpenBrowser = cboxOpenBrowser.IsChecked == true; 


            string newMapName = null;
            string mapId = null;
            if (cboxAddLayer.IsChecked == true)
            {
                if (rbNewMap.IsChecked == true)
                {
                    // Each double quote is doubled, e.g. My "A" map becomes My ""A"" map.
                    newMapName = txtMapName.Text.Replace("\"", "\"\"");
                }
                else
                {
                    // With no selection, both mapId and newMapName stay null.
                    ComboBoxItem selectedMapItem = cbMapNames.SelectedItem as ComboBoxItem;
                    if (selectedMapItem != null)
                    {
                        mapId = selectedMapItem.Tag as string;
                    }
                }
            }

            // The dialog result is set and the window closed before the query is generated.
            DialogResult = true;
            Close();

            // This often invokes an asynchronous create query and so the Open browser must
            // come after the create query method call otherwise the new browser will be
            // created and then the create query will tell it to re-use its table potentially
            // before the old table has been closed and the result is the new query will not be
            // shown. To address this we will use an OpenView event post to the sort filter
            // controller and this will be fired during processing of the runQuery message.
            _sortFilterController.GenerateAndRunCreateQuery(queryName, bOpenBrowser, newMapName, mapId);

            e.Handled = true;
        }

        /// <summary>
        /// Automatically substitute missing or invalid query names with valid ones. 
        /// If there is a problem, notify the user with a popup and return false
        /// </summary>
        /// <returns></returns>
        private bool IsDialogValid()
        {
            // get the user specified name
            string proposedName = txtQueryName.Text.Trim();

            // automatically validate the proposed name replacing any missing or invalid names 
            // with valid alphanumeric identifiers
            string tableName = _sortFilterController.GetValidTableIdentifier(proposedName);

            // failing to get a valid name indicates a serious problem
            // highly unlikely because there is only one process accessing the temp directory
            if (tableName == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Create_Query_InvalidQueryName, Properties.Resources.Error_Message_Caption,
                         MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            // Written back before the in-use check so the conflicting name shown is the one
            // actually tested.
            if (tableName != proposedName)
            {
                txtQueryName.Text = tableName;
            }

            // Don't allow a name that matches the name of a currently open table.
            if (_sortFilterController.IsTableNameInUse(tableName))
            {
                txtQueryName.SelectAll();
                txtQueryName.Focus();

                System.Windows.MessageBox.Show(string.Format(Properties.Resources.Create_Query_QueryAlreadyExists, tableName), Properties.Resources.Error_Message_Caption,
                         MessageBoxButton.OK, MessageBoxImage.Warning);

                return false;
            }

            // Notify the user if their specified name required modification
            // reselct the invalid text so that the user can see the replacement name in place of the invalid one
            if (tableName != proposedName)
            {
                txtQueryName.SelectAll();
                txtQueryName.Focus();

                System.Windows.MessageBox.Show(Properties.Resources.Create_Query_QueryNameModified, Properties.Resources.Error_Message_Caption,
                     MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only non-empty text selects New map; clearing the text leaves the choice as it is.
        /// </summary>
        private void MapNameTextChanged(object sender, TextChangedEventArgs e)
        {
            // Automatically select the new map only radio button if text is changed
            if (txtMapName.Text.Length > 0)
            {
                rbNewMap.IsChecked = true;
            }
        }

        private void AddLayerCheckedChanged(object sender, RoutedEventArgs e)
        {
            // True when at least one existing map is listed.
            bool bExistingMapAvailable = cbMapNames.Items != null && cbMapNames.Items.Count > 0;

            if (cboxAddLayer.IsChecked == true)
            {
                rbNewMap.IsEnabled = true;
                txtMapName.IsEnabled = true;

                rbExistingMap.IsEnabled = bExistingMapAvailable;
                cbMapNames.IsEnabled = bExistingMapAvailable;

                // With no existing maps to pick, New map is the only valid choice.
                if (!bExistingMapAvailable)
                {
                    rbNewMap.IsChecked = true;
                }
            }
            else
            {
                // Unchecking disables the map controls but keeps which radio button is checked.
                rbNewMap.IsEnabled = false;
                txtMapName.IsEnabled = false;
                rbExistingMap.IsEnabled = false;
                cbMapNames.IsEnabled = false;
            }
        }
        #endregion Event Handlers
    }
}
