/*
 * Lets the user edit command settings loaded from commands.xml and writes only the changed fields
 * into the TeltaTroPro element of an MNU file. InitDialog must run first, after
 * _currentProcessAppDataPath is set. It deserializes commands.xml twice, into an edited list and a
 * baseline list held in static properties, which every dialog instance shares. Update compares the
 * two lists by index, serializes the differences, merges them into the MNU file after a one-time
 * backup, and moves the baseline forward. Restore copies that backup over the MNU file and resets
 * the baseline to commands.xml. A search box filters the shared list view by name, key gesture or
 * menu id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using TeltaTro.Commands;
using TeltaTro.MelsaNex.Samples.CommandEditor.Properties;
using TeltaTro.Types;

namespace TeltaTro.MelsaNex.Samples.CommandEditor
{
    public partial class CommandEditorDialog : Window, INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// File name of the command list, resolved against _currentProcessAppDataPath whenever it
        /// is read.
        /// </summary>
        private const string CommandsXmlFile = "commands.xml";
        internal const string MnuFile = "TELTATROPRO.MNU"; // Relative path of configuration File (mnu)
        private const string MnuBackupFile = "TELTATROPRO.MNU_BACKUP"; // Relative path of backup mnu file
        private bool _isAdvancedSectionEnabled;
        private readonly ITeltaTroPro _teltaTroApplication;
        /// <summary>
        /// Number of validation errors currently reported by the bound text boxes; the Update
        /// button is enabled only while this is zero.
        /// </summary>
        private int _errorCount = 0;
        /// <summary>
        /// Base folder for commands.xml and both MNU files. It is static so the static InitDialog
        /// and ReloadBackUpCommandsData can use it, and it must be set before either runs.
        /// </summary>
        internal static string _currentProcessAppDataPath;

        #endregion

        #region Public Properties

        /// <summary>
        /// The list the dialog edits. It is static, so edits live across dialog instances, and it
        /// is null if commands.xml could not be deserialized.
        /// </summary>
        public static List<TeltaTroProCommand> TeltaTroCommandsData { get; private set; }
        /// <summary>
        /// Baseline list paired with TeltaTroCommandsData by index; a command counts as modified
        /// when its fields differ from the entry at the same index here.
        /// </summary>
        public static List<TeltaTroProCommand> BackUpCommandsData { get; private set; }

        public bool IsAdvancedSectionEnabled
        {
            get { return _isAdvancedSectionEnabled; }
            // Raising PropertyChanged here lets bindings to this property refresh;
            // CallerMemberName fills in the property name.
            internal set { _isAdvancedSectionEnabled = value; OnPropertyChanged(); }
        }
        #endregion

        /// <summary>
        /// Initialize the dialog and load all the command icons
        /// </summary>
        /// <returns></returns>
        internal static bool InitDialog()
        {
            // The outer catch covers failures outside the deserialization blocks, for example
            // Path.Combine throwing when the base path is null, and reports them as false.
            try
            {
                string commandsXmlPath = Path.Combine(_currentProcessAppDataPath, CommandsXmlFile);
                if (File.Exists(commandsXmlPath))
                {
                    // The file is read twice, so the two lists hold separate objects; with one
                    // shared list, every edit would also change the baseline and no difference
                    // could be found.
                    using (XmlTextReader xmlReader = new XmlTextReader(commandsXmlPath))
                    {
                        // Turns off resolution of external resources referenced from the document
                        // while it is read.
                        xmlReader.XmlResolver = null;
                        // Deserialize commands into backup list
                        try
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<TeltaTroProCommand>));
                            BackUpCommandsData = (List<TeltaTroProCommand>)serializer.Deserialize(xmlReader);
                        }
                        catch (Exception)
                        {
                            // A failed deserialization leaves this list null, yet InitDialog still
                            // returns true; OnUpdateCommand then returns without doing anything.
                            BackUpCommandsData = null;
                        }
                    }
                    using (XmlTextReader xmlReader = new XmlTextReader(commandsXmlPath))
                    {
                        xmlReader.XmlResolver = null;
                        // Deserialize commands into List new
                        try
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<TeltaTroProCommand>));
                            TeltaTroCommandsData = (List<TeltaTroProCommand>)serializer.Deserialize(xmlReader);
                        }
                        catch (Exception)
                        {
                            TeltaTroCommandsData = null;
                        }
                    }
                }
                else
                {
                    // A missing commands.xml shows a message and returns false, and both lists
                    // keep whatever values they held before.
                    MessageBox.Show(string.Format(Properties.Resources.KeyGestureEditorDialog_Error_CommandXml, CommandsXmlFile, _currentProcessAppDataPath), "CommandEditor");
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;

        }

        public CommandEditorDialog(ITeltaTroPro proInterface)
        {
            RestoreCommand = new DelegateCommand(OnRestoreCommand);
            UpdateCommand = new DelegateCommand(OnUpdateCommand);
            ShowAdvancedCommand = new DelegateCommand(OnShowAdvCommand);
            // Because the lists are static, edits left unsaved by an earlier dialog would survive;
            // copying each baseline command into the edited one discards them. This happens only
            // when both lists exist and have the same length.
            if (BackUpCommandsData != null && TeltaTroCommandsData != null && BackUpCommandsData.Count == TeltaTroCommandsData.Count)
            {
                for (int i = 0; i < BackUpCommandsData.Count; i++)
                {
                    DeepCopyTeltaTroProCommand(TeltaTroCommandsData[i], BackUpCommandsData[i]);
                }
            }
            _teltaTroApplication = proInterface;
            // The command properties are set before InitializeComponent; they raise no change
            // notification, so a binding that reads them while the XAML loads finds them already
            // assigned.
            InitializeComponent();
        }

        /// <summary>
        /// Method to detect In-Valid values from the textboxes
        /// If any textboxes with invalid values is found, update button is disabled
        /// </summary>
        private void OnErrorEvent(object sender, RoutedEventArgs e)
        {
            // This handler receives the Validation.Error routed event, whose arguments are
            // ValidationErrorEventArgs.
            ValidationErrorEventArgs args = e as ValidationErrorEventArgs;
            if (args == null)
            {
                throw new Exception("Unexpected event args");
            }

            switch (args.Action)
            {
                case ValidationErrorEventAction.Added:
                    _errorCount++;
                    break;
                case ValidationErrorEventAction.Removed:
                    _errorCount--;
                    break;
                default:
                    throw new Exception("Unknown action");
            }

            // Example: two invalid boxes raise the count to 2; fixing one lowers it to 1, so the
            // button stays disabled until the second is fixed too.
            UpdateButton.IsEnabled = (_errorCount == 0);
        }

        /// <summary>
        ///  Returns the XmlDocument containing the commands which are modified by the user
        /// </summary>
        private XmlDocument GetDiffXml()
        {
            // Besides building the diff, this method moves the baseline forward for each changed
            // command when the MNU file exists. It returns null when nothing changed or the lists
            // cannot be paired.
            List<TeltaTroProCommand> backupCommandList = BackUpCommandsData;
            List<TeltaTroProCommand> newCommandList = TeltaTroCommandsData;
            List<TeltaTroProCommand> teltaTroProDiffNodes = new List<TeltaTroProCommand>();
            // The pairing is by position, so both lists must be in the same order; a count
            // mismatch produces no diff at all.
            if (backupCommandList != null && newCommandList != null && backupCommandList.Count == newCommandList.Count)
            {
                for (int i = 0; i < backupCommandList.Count; i++)
                {
                    if (!AreEqualTeltaTroProCommand(newCommandList[i], backupCommandList[i]))
                    {
                        // The baseline moves forward only when the MNU file exists; otherwise the
                        // change stays pending and appears again in the next diff. If writing the
                        // file then fails, the caller reloads the baseline from commands.xml.
                        teltaTroProDiffNodes.Add(GetDiffNode(newCommandList[i], backupCommandList[i]));
                        //After every update, update the backup with the latest value from the xml.
                        //Check if the mnu file is present, Update button basically updates the mnu file
                        if (File.Exists(Path.Combine(_currentProcessAppDataPath, MnuFile)))
                            DeepCopyTeltaTroProCommand(backupCommandList[i], newCommandList[i]);
                    }
                }
            }

            XmlDocument xmlDiffDoc = null;
            if (teltaTroProDiffNodes.Any())
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<TeltaTroProCommand>));
                    serializer.Serialize(memStream, teltaTroProDiffNodes);
                    // The stream is rewound so the reader starts at the beginning of the
                    // serialized list rather than at its end.
                    memStream.Position = 0;
                    XmlReader xmlReader = XmlReader.Create(memStream);

                    xmlDiffDoc = new XmlDocument();
                    xmlDiffDoc.Load(xmlReader);
                }
            }
            return xmlDiffDoc;
        }

        /// <summary>
        /// Compares nine display fields with !=; Name and MenuId are not compared, since they
        /// identify the command rather than describe it.
        /// </summary>
        private static bool AreEqualTeltaTroProCommand(TeltaTroProCommand node, TeltaTroProCommand compareTo)
        {
            if (node.DisplayText != compareTo.DisplayText
                || node.KeyGesture != compareTo.KeyGesture
                || node.LargeIcon != compareTo.LargeIcon
                || node.SmallIcon != compareTo.SmallIcon
                || node.MenuItemText != compareTo.MenuItemText
                || node.MenuItemToggleText != compareTo.MenuItemToggleText
                || node.ToolTipDescription != compareTo.ToolTipDescription
                || node.ToolTipDisabledText != compareTo.ToolTipDisabledText
                || node.ToolTipText != compareTo.ToolTipText
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Make a copy of xml commands data
        /// </summary>
        /// <param name="copyTo">destination of deep copying</param>
        /// <param name="copyFrom">source of deep copying</param>
        private static void DeepCopyTeltaTroProCommand(TeltaTroProCommand copyTo, TeltaTroProCommand copyFrom)
        {
            // Copies Name and MenuId along with the nine compared fields, so both the
            // constructor's reset and the baseline update leave matching entries.
            copyTo.Name = copyFrom.Name;
            copyTo.DisplayText = copyFrom.DisplayText;
            copyTo.KeyGesture = copyFrom.KeyGesture;
            copyTo.LargeIcon = copyFrom.LargeIcon;
            copyTo.MenuId = copyFrom.MenuId;
            copyTo.MenuItemText = copyFrom.MenuItemText;
            copyTo.MenuItemToggleText = copyFrom.MenuItemToggleText;
            copyTo.SmallIcon = copyFrom.SmallIcon;
            copyTo.ToolTipDescription = copyFrom.ToolTipDescription;
            copyTo.ToolTipDisabledText = copyFrom.ToolTipDisabledText;
            copyTo.ToolTipText = copyFrom.ToolTipText;
        }

        // Fill the difference between command and compareTo to the difference node, which can reflect back onto the compareTo node

        private static TeltaTroProCommand GetDiffNode(TeltaTroProCommand cmd, TeltaTroProCommand cmpTo)
        {
            // Changed fields carry the new value and unchanged ones are null; Name and MenuId are
            // always kept so the merge can find the entry. Icons are never placed in the diff.
            // Example: KeyGesture "Ctrl+K" against a baseline of "Ctrl+J" gives a node whose only
            // field apart from Name and MenuId is KeyGesture "Ctrl+K".
            TeltaTroProCommand diffCmd = new TeltaTroProCommand
            {
                Name = cmd.Name,
                MenuId = cmd.MenuId,
                KeyGesture = cmd.KeyGesture != cmpTo.KeyGesture ? cmd.KeyGesture : null,
                MenuItemText = cmd.MenuItemText != cmpTo.MenuItemText ? cmd.MenuItemText : null,
                MenuItemToggleText = cmd.MenuItemToggleText != cmpTo.MenuItemToggleText ? cmd.MenuItemToggleText : null,
                ToolTipDescription = cmd.ToolTipDescription != cmpTo.ToolTipDescription ? cmd.ToolTipDescription : null,
                ToolTipDisabledText = cmd.ToolTipDisabledText != cmpTo.ToolTipDisabledText ? cmd.ToolTipDisabledText : null,
                ToolTipText = cmd.ToolTipText != cmpTo.ToolTipText ? cmd.ToolTipText : null,
            };
            return diffCmd;
        }

        /// <summary>
        /// Handler for update command
        /// </summary>
        private void OnUpdateCommand(object param)
        {
            // Either list being null means commands.xml failed to load, so there is nothing to
            // compare.
            if (TeltaTroCommandsData == null || BackUpCommandsData == null)
            {
                return;
            }

            // Get the difference xml that contains the modified commands
            XmlDocument xmlDiffDoc = GetDiffXml();
            // Null means no command differs from the baseline, so the MNU file is left untouched.
            if (xmlDiffDoc != null)
            {
                string mnuReferenceFile = Path.Combine(_currentProcessAppDataPath, MnuFile);
                string mnuBackUpFile = Path.Combine(_currentProcessAppDataPath, MnuBackupFile);
                try
                {
                    //Check if mnu file is available
                    if (File.Exists(mnuReferenceFile))
                    {
                        //Create a backup copy of original mnu, if the backup is not exist.
                        if (!File.Exists(mnuBackUpFile))
                        {
                            // The backup is created only once, so it keeps the MNU file as it was
                            // before the first update; later updates never overwrite it, and
                            // Restore returns to that state.
                            File.Copy(mnuReferenceFile, mnuBackUpFile, true);
                        }
                        XmlDocument mnuReferenceXmlDoc = new XmlDocument();
                        mnuReferenceXmlDoc.XmlResolver = null;
                        // A malformed MNU file makes Load throw; the catch below then copies the
                        // backup back and reloads the baseline.
                        mnuReferenceXmlDoc.Load(mnuReferenceFile);
                        //Get the 'MnuReferenceFile' side Node, and pass it to merge method since this is never index order.
                        //Hence using Attribute matching and merging like that.
                        XmlNode teltaTroNode = null;
                        // Only top-level nodes are searched. The diff is merged into the
                        // TeltaTroPro element by matching attributes, because the MNU order does
                        // not match commands.xml.
                        foreach (XmlNode node in mnuReferenceXmlDoc.ChildNodes)
                        {
                            // If no top-level TeltaTroPro element exists, teltaTroNode stays null
                            // and is passed to the merge as null.
                            if (node.Name == "TeltaTroPro")
                                teltaTroNode = node;
                        }
                        XmlMerge.UpdateExistingElementsAndAttribsRecurse(xmlDiffDoc.ChildNodes, teltaTroNode);
                        // The whole document is written back over the MNU file, not only the
                        // merged nodes.
                        mnuReferenceXmlDoc.Save(mnuReferenceFile);

                        //Notification
                        if (_teltaTroApplication != null)
                        {
                            _teltaTroApplication.ShowNotification(new NotificationObject
                                {
                                    Type = NotificationType.Success,
                                    Title = "CommandEditor",
                                    Message = Properties.Resources.KeyGestureEditorDialog_Msg_Update_Success,
                                    TimeToShow = 4000,
                                    NotificationLocation = UpdateButton.GetScreenCoordinate()
                                });
                        }
                    }
                    else//if the blank mnu file is not present, display mnu copying messafge on above path
                    {
                        // The baseline was not moved forward in this case, because GetDiffXml
                        // checked the same file, so the edits remain pending for a later update.
                        MessageBox.Show(string.Format(Properties.Resources.KeyGestureEditorDialog_Error_MnuMissing, MnuFile, _currentProcessAppDataPath), "CommandEditor");
                    }
                    // Clearing the selection runs after both the success and the missing-file
                    // paths, but not after an exception.
                    ListViewCommand.UnselectAll();
                }
                catch (Exception ex)
                {
                    //if any thing  goes wrong, Copy the backup to original mnu file.
                    //This will overwrite the original file with errors.
                    if (File.Exists(mnuBackUpFile))
                    {
                        // After the file is restored, the baseline is reset to commands.xml, so
                        // every edit that differs from commands.xml counts as a change again.
                        File.Copy(mnuBackUpFile, mnuReferenceFile, true);
                    }
                    ReloadBackUpCommandsData();
                    MessageBox.Show(ex.Message, "CommandEditor");
                }
            }
        }

        /// <summary>
        /// Handler for restore command
        /// </summary>
        private void OnRestoreCommand(object param)
        {
            // Any failure during restore is swallowed; no message or notification is shown.
            try
            {
                // Restore backup mnu file, take a copy of backupfile by over writing 'TeltaTroPro.mnu' in the existing location

                string mnuReferenceFile = Path.Combine(_currentProcessAppDataPath, MnuFile);
                string mnuBackUpFile = Path.Combine(_currentProcessAppDataPath, MnuBackupFile);

                // Take copy ***
                if (File.Exists(mnuBackUpFile))
                {
                    // The backup file is kept, so restore can be run again. The baseline list is
                    // reset to commands.xml, so edits that the restore undid count as changes again.
                    File.Copy(mnuBackUpFile, mnuReferenceFile, true);
                    ReloadBackUpCommandsData();

                    if (_teltaTroApplication != null)
                    {
                        _teltaTroApplication.ShowNotification(new NotificationObject
                        {
                            Type = NotificationType.Success,
                            Title = "CommandEditor",
                            Message = Properties.Resources.KeyGestureEditorDialog_Msg_Restore_Success,
                            TimeToShow = 4000,
                            NotificationLocation = RestoreButton.GetScreenCoordinate()
                        });

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the baseline list to the values in commands.xml
        /// </summary>
        private static void ReloadBackUpCommandsData()
        {
            // Failures leave the baseline unchanged, without any message.
            try
            {
                List<TeltaTroProCommand> fileCommands;
                using (XmlTextReader xmlReader = new XmlTextReader(Path.Combine(_currentProcessAppDataPath, CommandsXmlFile)))
                {
                    xmlReader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(List<TeltaTroProCommand>));
                    fileCommands = (List<TeltaTroProCommand>)serializer.Deserialize(xmlReader);
                }
                // Values are copied into the existing baseline objects by index rather than
                // replacing the list, so the pairing with TeltaTroCommandsData stays intact; on a
                // count mismatch nothing changes.
                if (BackUpCommandsData != null && fileCommands != null && BackUpCommandsData.Count == fileCommands.Count)
                {
                    for (int i = 0; i < fileCommands.Count; i++)
                    {
                        DeepCopyTeltaTroProCommand(BackUpCommandsData[i], fileCommands[i]);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handler for show advanced command
        /// </summary>
        private void OnShowAdvCommand(object param)
        {
            // Each call toggles the state; a width of 0 hides the advanced columns and the fixed
            // widths show them again.
            IsAdvancedSectionEnabled = !IsAdvancedSectionEnabled;
            MenuItemTextGridViewColumn.Width = IsAdvancedSectionEnabled ? 200 : 0;
            MenuItemToggleTextGridViewColumn.Width = IsAdvancedSectionEnabled ? 200 : 0;
            ToolTipDescriptionGridViewColumn.Width = IsAdvancedSectionEnabled ? 300 : 0;
            ToolTipTextGridViewColumn.Width = IsAdvancedSectionEnabled ? 300 : 0;
            ToolTipDisabledTextGridViewColumn.Width = IsAdvancedSectionEnabled ? 300 : 0;
        }

        private void ListViewCommand_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ListViewCommand.ItemsSource != null)
            {
                // ItemsSource is the static TeltaTroCommandsData list. The filter is set on that
                // list's default view, which is shared by every binding to it.
                CollectionView collectionView = (CollectionView)CollectionViewSource.GetDefaultView(ListViewCommand.ItemsSource);
                if (collectionView != null)
                {
                    // The filter reads SearchTextBox when it is evaluated, so it must be re-run
                    // (see SearchTextBox_OnTextChanged) for new text to take effect.
                    collectionView.Filter = UserFilter;
                }
            }
        }

        /// <summary>
        /// Filter Get filtered based on text
        /// </summary>
        private bool UserFilter(object item)
        {
            try
            {
                // An empty search shows every item.
                if (string.IsNullOrEmpty(SearchTextBox.Text))
                {
                    return true;
                }

                TeltaTroProCommand command = item as TeltaTroProCommand;
                if (command != null)
                {
                    string cmdName = command.Name;
                    string keyGesture = command.KeyGesture;
                    // Formatting with the invariant culture keeps the digits of the menu id
                    // independent of the user's locale.
                    string menuId = command.MenuId.ToString(CultureInfo.InvariantCulture);

                    // Each field is a case-insensitive substring match, so "ctrl" matches a
                    // KeyGesture of "Ctrl+S". An exception here, such as from a null Name or
                    // KeyGesture, ends in the catch and the item is shown.
                    return ((cmdName.IndexOf(SearchTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0) ||
                        (keyGesture.IndexOf(SearchTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0) ||
                        (menuId.IndexOf(SearchTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0));
                }
            }
            catch
            {
            }
            // Items that are not commands, and items whose check threw, stay visible.
            return true;
        }

        /// <summary>
        /// Text Change event
        /// </summary>
        private void SearchTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (ListViewCommand.ItemsSource != null)
            {
                // Refresh runs UserFilter again over every item with the current search text.
                CollectionViewSource.GetDefaultView(ListViewCommand.ItemsSource).Refresh();
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means an unsubscribe between the null check and the call
            // cannot lead to invoking null.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region ICommand implementations
        /// <summary>
        /// These three commands are assigned once, in the constructor.
        /// </summary>
        public ICommand RestoreCommand { get; private set; }
        public ICommand UpdateCommand { get; private set; }
        public ICommand ShowAdvancedCommand { get; private set; }
        #endregion

        private void OnCloseSearch(object sender, RoutedEventArgs e)
        {
            // Clearing the text raises TextChanged, whose refresh then shows all items again.
            this.SearchTextBox.Text = null;
        }

    }
}
