using System.Windows;
using System.Windows.Input;

using TeltaTro.MelsaNex.Bing;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Interaction logic for BingKeyCredentialAuthentication.xaml 
    /// </summary>
    /// <remarks>
    /// This dialog is a replacement for the NetworkAuthenticationDialog. 
    /// It is necessary because the Bing tile layer uses the web protocol
    /// special to Bing, which does not use network credentials. 
    /// </remarks>
    public partial class BingKeyCredentialAuthentication
    {
        /// <summary>
        /// Each command is created on first access and then reused, so the bindings added in the
        /// constructor and the XAML bindings share one instance.
        /// </summary>
        private RoutedCommand _bingkeyOkCommand;
        private RoutedCommand _bingKeyHelpCommand;
        private RoutedCommand _bingKeyCancelCommand;

        /// <summary>
        /// Gets the key as entered by the user in this dialog. 
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// A command class for the "I Agree..." button
        /// </summary>
        public ICommand BingKeyOkCommand
        {
            get
            {
                return _bingkeyOkCommand ?? (_bingkeyOkCommand = new RoutedCommand());
            }
        }

        public ITsUtilityController UtilityController { get; protected set; }

        /// <summary>
        /// New up a BingKeyCredentialAuthentication
        /// </summary>
        /// <param name="tsUtilityController">
        /// The Utility controller can show help, given an alias.
        /// </param>
        public BingKeyCredentialAuthentication(ITsUtilityController tsUtilityController)
            : base(tsUtilityController)
        {
            // DataContext is set to the dialog itself so the XAML bindings to Key and the three
            // commands resolve against these properties.
            InitializeComponent();
            UtilityController = tsUtilityController;
            DataContext = this;
            // The CanExecute handlers registered here decide whether each button is enabled; WPF
            // re-queries them as the text changes.
            CommandBindings.Add(new CommandBinding(BingKeyOkCommand, BingKeyOkCommandExecuted, CanBingKeyOkCommandExecuted));
            CommandBindings.Add(new CommandBinding(BingKeyCancelCommand, BingKeyCancelCommandExecuted, CanBingKeyCancelCommandExecuted));
            CommandBindings.Add(new CommandBinding(BingKeyHelpCommand, BingKeyHelpCommandExecuted, CanBingKeyHelpCommandExecuted));

        }

        /// <summary>
        /// Executed for the Ok button...close with OK.
        /// </summary>
        private void BingKeyOkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // remove any leading and ending spaces from copy/pasted keys
            Key = Key.Trim();
            // Setting DialogResult to true is what tells the caller of ShowDialog that a key was
            // accepted.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Check for validity of the Ok (Agree) command.
        /// </summary>
        private void CanBingKeyOkCommandExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK stays disabled while the trimmed text matches the key already built into the
            // product, so the dialog only returns a different key.
            e.CanExecute = !BingInfo.IsMiBingKey(Key.Trim());
        }

        /// <summary>
        /// A command class for the "I Do Not Agree..." button
        /// </summary>
        public ICommand BingKeyCancelCommand
        {
            get
            {
                return _bingKeyCancelCommand ?? (_bingKeyCancelCommand = new RoutedCommand());
            }
        }

        /// <summary>
        /// Executed for the Not Ok button...close with Cancel
        /// </summary>
        private void BingKeyCancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // False tells the caller to keep the current key.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Check for validity of the Cancel command.
        /// </summary>
        private static void CanBingKeyCancelCommandExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// A command class for the Help button.
        /// </summary>
        public ICommand BingKeyHelpCommand
        {
            get
            {
                return _bingKeyHelpCommand ?? (_bingKeyHelpCommand = new RoutedCommand());
            }
        }

        /// <summary>
        /// Executed for the Help button.
        /// </summary>
        private void BingKeyHelpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UtilityController.ShowBingHelp();
        }

        /// <summary>
        /// Check for validity of the Help command. Always valid.
        /// </summary>
        private static void CanBingKeyHelpCommandExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Key Up method. It's used here to recognize a Help (F1) command.
        /// </summary>
        private void BingKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                // The press is marked handled so F1 does not also reach other handlers in the
                // window.
                e.Handled = true;
                UtilityController.ShowBingHelp();
            }
        }
    }
}
