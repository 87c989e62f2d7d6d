/*
 * Runs a WPF dialog that shows either a sign-up form or a credentials form in one window, each
 * grid bound to its own view model. SetFormVisibilty is the single switch between them: it sets
 * the grids, their action buttons and the title, and both links plus a successful sign-up go
 * through it. After a successful sign-up, the credentials form is prefilled with the entered
 * email. A successful credential save closes the dialog with DialogResult true.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using TeltaTro.MelsaNex.RensaVio.ViewModels;

namespace TeltaTro.MelsaNex.RensaVio.Dialogs
{
    /// <summary>
    /// Interaction logic for LiApiSignUpDialog.xaml
    /// </summary>
    public partial class LiApiSignUpDialog : Window
    {
        private Visibility _signUpFormVisibility;

        /// <summary>
        /// Chains to the parameterless constructor first, so the named elements exist before
        /// SetFormVisibilty touches them.
        /// </summary>
        public LiApiSignUpDialog(bool showSignUp) : this()
        {
            SetFormVisibilty(showSignUp);
        }

        public LiApiSignUpDialog()
        {
            InitializeComponent();
            DataContext = this;

            if (SignUpGrid != null)
            {
                // Each grid gets its own view model, so bindings inside it resolve there rather
                // than against the window.
                SignUpGrid.DataContext = new LiApiSignUpDialogViewModel();
            }

            if (CredentialsGrid != null)
            {
                CredentialsGrid.DataContext = new LiApiCredentialDialogViewModel();
            }
        }

        public void SetFormVisibilty(bool showSignUp)
        {
            // The credentials side always gets the opposite of this value, so exactly one form
            // shows.
            SignUpFormVisibility = showSignUp ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            if (SignUpGrid != null && SignUpButton != null)
            {
                // For example, showSignUp false collapses the sign-up grid and its button, shows
                // the credentials grid and OK, and sets the sign-in title.
                SignUpGrid.Visibility = SignUpButton.Visibility = SignUpFormVisibility;
            }

            if (CredentialsGrid != null && OkButton != null)
            {
                CredentialsGrid.Visibility = OkButton.Visibility = SignUpFormVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }

            if (BackgroundImage != null)
            {
                BackgroundImage.Title = showSignUp ? Properties.Resources.LiApi_Dialog_SignUp_Title : Properties.Resources.LiApi_Dialog_SignIn_Title;
            }
        }

        public Visibility SignUpFormVisibility
        {
            get { return _signUpFormVisibility; }
            set
            {
                // Notifies only on a real change; until the first call, the field holds Visible,
                // the enum default.
                if (_signUpFormVisibility != value)
                {
                    _signUpFormVisibility = value;
                    OnPropertyChanged();
                }
            }
        }

        private void CloseX_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns false to the
            // caller.
            DialogResult = false;
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons return early.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            DragMove();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            var dataContext = SignUpGrid.DataContext as LiApiSignUpDialogViewModel;

            // Null when the grid's data context is not the sign-up view model, so only an explicit
            // true moves on to the credentials form.
            var userRequestSucceeded = dataContext?.RequestNewLiApiAccount();
            if (userRequestSucceeded != null && (bool) userRequestSucceeded)
            {
                SetFormVisibilty(false);
                var viewModel = CredentialsGrid.DataContext as LiApiCredentialDialogViewModel;
                if (viewModel != null)
                {
                    // The new email is carried over, and the error message slot is reused to show
                    // a success text in black.
                    viewModel.CredentialEmail = dataContext.EmailAddress;
                    viewModel.ErrorMessage = Properties.Resources.LiApi_OnBoard_Success_Message;
                    viewModel.ErrorMessageColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
            }
            Cursor = Cursors.Arrow;

        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            var dataContext = CredentialsGrid.DataContext as LiApiCredentialDialogViewModel;

            var saveSucceeded = dataContext?.SaveCredentials();
            // Null and false both leave the dialog open for another try.
            if (saveSucceeded == true) // to prevent null reference stating that it might be non-nullable value
            {
                DialogResult = true;
            }

            Cursor = Cursors.Arrow;

        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Does nothing when no listener is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void LinkToSignUpDialogTextBlock_OnClick(object sender, RoutedEventArgs e)
        {
            // Switches back to the sign-up form without touching either view model's entered data.
            SetFormVisibilty(true);
        }

        private void LinkToLoginDialogTextBlock_OnClick(object sender, RoutedEventArgs e)
        {
            SetFormVisibilty(false);
        }
    }

}
