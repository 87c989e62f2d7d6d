/*
 * Backs a sign-up dialog that collects name, company, email with confirmation, and postal address
 * fields. Each setter trims the input and raises a change notification. Only the name, company and
 * email properties are also validated, using data-annotation rules whose messages come from the
 * resource file. RequestNewLiApiAccount validates everything, then sends a contact built from the
 * name, company and email to LiApiAdminRequests.GetOnBoardResponse. The license serial, access
 * code and plan come from the shared static LiApiUserAuthenticationHandler.LiApiUserInfo. Failures
 * are reported through the bindable ErrorMessage and ErrorMessageColor.
 */
using TeltaTro.MelsaNex.Validation;

using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.RensaVio.ViewModels
{

    public class LiApiSignUpDialogViewModel : ModelValidation
    {
        #region Member Variables
        private string _firstName;
        private string _lastName;
        private string _company;
        private string _emailAddress;
        private string _confirmEmailAddress;
        private string _streetAddress;
        private string _addressLine2;
        private string _state;
        private string _city;
        private string _zipCode;
        private string _country;
        private string _errorMessage = null;
        private SolidColorBrush _errorMessageColor;
        #endregion Member Variables

        #region Constructor
        public LiApiSignUpDialogViewModel()
        {
            // Set in the constructor so that the first error message shown is red.
            ErrorMessageColor = new SolidColorBrush(Colors.Red);
        }
        #endregion Constructor

        #region Binding Properties


        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApi_Dialog_FirstName_Error_Message")]
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                // Compares the raw value with the stored trimmed one, as in the other setters;
                // Trim needs a non-null value.
                if (_firstName != value)
                {
                    _firstName = value.Trim();
                    OnPropertyChanged("FirstName");
                    ValidateProperty(_firstName, "FirstName");
                }
            }
        }



        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_LastName_Required_Message")]
        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value.Trim();
                    OnPropertyChanged("LastName");
                    ValidateProperty(_lastName, "LastName");
                }
            }
        }



        /// <summary>
        /// Company carries no validation attributes, yet its setter still calls ValidateProperty
        /// like the required fields do.
        /// </summary>
        public string Company
        {
            get { return _company; }
            set
            {
                if (_company != value)
                {
                    _company = value.Trim();
                    OnPropertyChanged("Company");
                    ValidateProperty(_company, "Company");
                }
            }
        }

        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_EmailAddress_Required_Message")]
        [EmailAddress(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_InvalidEmail_Message")]
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                if (_emailAddress != value)
                {
                    _emailAddress = value.Trim();
                    OnPropertyChanged("EmailAddress");
                    ValidateProperty(_emailAddress, "EmailAddress");
                    // The confirmation is validated again here because its Match rule names
                    // EmailAddress. Changing the first field can make a stored confirmation match
                    // or stop matching without the confirmation itself changing.
                    ValidateProperty(_confirmEmailAddress, "ConfirmEmailAddress");
                }
            }
        }

        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_ConfirmEmail_Required_Message")]
        [EmailAddress(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_InvalidEmail_Message")]
        [Match("EmailAddress", ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_Email_Mismatch_Message")]
        public string ConfirmEmailAddress
        {
            get { return _confirmEmailAddress; }
            set
            {
                if (_confirmEmailAddress != value)
                {
                    _confirmEmailAddress = value.Trim();
                    OnPropertyChanged("ConfirmEmailAddress");
                    ValidateProperty(_confirmEmailAddress, "ConfirmEmailAddress");
                }
            }
        }

        /// <summary>
        /// The address properties are never validated, and none of them go into the contact that
        /// RequestNewLiApiAccount sends.
        /// </summary>
        public string StreetAddress
        {
            get { return _streetAddress; }
            set
            {
                if (_streetAddress != value)
                {
                    _streetAddress = value.Trim();
                    OnPropertyChanged("StreetAddress");
                }
            }
        }

        public string AddressLine2
        {
            get { return _addressLine2; }
            set
            {
                if (_addressLine2 != value)
                {
                    _addressLine2 = value.Trim();
                    OnPropertyChanged("AddressLine2");
                }
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value.Trim();
                    OnPropertyChanged("State");
                }
            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                if (_city != value)
                {
                    _city = value.Trim();
                    OnPropertyChanged("City");
                }
            }
        }

        public string ZipCode
        {
            get { return _zipCode; }
            set
            {
                if (_zipCode != value)
                {
                    _zipCode = value.Trim();
                    OnPropertyChanged("ZipCode");
                }
            }
        }

        public string Country
        {
            get { return _country; }
            set
            {
                if (_country != value)
                {
                    _country = value.Trim();
                    OnPropertyChanged("Country");
                }
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        public SolidColorBrush ErrorMessageColor
        {
            get { return _errorMessageColor; }
            set
            {
                if (!Object.Equals(_errorMessageColor, value))
                {
                    _errorMessageColor = value;
                    OnPropertyChanged("ErrorMessageColor");
                }
            }
        }

        #endregion Binding Properties

        #region Methods
        /// <summary>
        /// Returns true only when validation passes and the whole try block completes. The contact
        /// built here carries just the first name, last name, company and email.
        /// </summary>
        public bool RequestNewLiApiAccount()
        {
            bool returnValue = false;
            // Full validation runs first, so no request is made while any rule fails, for example
            // an unconfirmed email.
            this.Validate();
            if (this.IsValid)
            {
                Contacts contact = new Contacts()
                {
                    firstName = FirstName,
                    lastName = LastName,
                    companyName = Company,
                    email = EmailAddress
                };

                try
                {
                    // The plan id is 1 only when IsPremiumAccount is exactly true and 0 when it is
                    // false or null. A null LiApiUserInfo throws here and is handled by the
                    // general catch.
                    var result = LiApiAdminRequests.GetOnBoardResponse(contact, LiApiUserAuthenticationHandler.LiApiUserInfo.LicenseSerialNumber, LiApiUserAuthenticationHandler.LiApiUserInfo.LicenseAccessCode, (LiApiSubscriptionPlans.PlanId)(LiApiUserAuthenticationHandler.LiApiUserInfo.IsPremiumAccount == true ? 1 : 0));
                    // A missing ShowSignUpSuccessDialog setting counts as "false". Text that
                    // Convert.ToBoolean cannot parse throws, and the general catch handles that
                    // too.
                    bool showSignUpSuccessDialog = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["ShowSignUpSuccessDialog"] ?? "false");
                    // When enabled, the box shows the new user name, the API key taken from
                    // clientId, the secret and the subscription id.
                    if (showSignUpSuccessDialog)
                        System.Windows.MessageBox.Show($"User Name: {result.userInfo[0].username}{Environment.NewLine}API Key: {result.subscription.apimPlatformCredentials.clientId}{Environment.NewLine}Secret: {result.subscription.apimPlatformCredentials.secret}{Environment.NewLine}SubscriptionId: {result.subscription.subscriptionId}", "Account Created", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    returnValue = true;
                }
                catch (LiApiException ex)
                {
                    ErrorMessage = ex.Message;
                    ErrorMessageColor = new SolidColorBrush(Colors.Red);
                }
                catch
                {
                    ErrorMessage = Properties.Resources.LiApi_OnBoard_Unknown_Message;
                }
            }
            return returnValue;
        }
        #endregion Methods
    }
}
