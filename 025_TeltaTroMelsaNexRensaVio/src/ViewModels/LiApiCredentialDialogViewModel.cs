/*
 * Backs a dialog where a user enters an email, API key and secret. Each setter trims the input,
 * raises a change notification and validates that one property against its data-annotation
 * attributes, with messages taken from the resource file. SaveCredentials runs full validation,
 * checks the account through LiApiAdminRequests and, when the shared static
 * LiApiUserAuthenticationHandler.LiApiUserInfo exists, writes the credential, email and returned
 * details into it. A LiApiException is shown to the user through the bindable ErrorMessage and a
 * red ErrorMessageColor.
 */
using TeltaTro.MelsaNex.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.RensaVio.ViewModels
{
    public class LiApiCredentialDialogViewModel : ModelValidation
    {

        #region Member Variables
        private string _email;
        private string _apiKey;
        private string _secret;
        private string _errorMessage = null;
        private SolidColorBrush _errorMessageColor;
        #endregion Member Variables

        public LiApiCredentialDialogViewModel()
        {
            // Set here so that any message shown later is red from the start.
            ErrorMessageColor = new SolidColorBrush(Colors.Red);
        }

        #region Binding Properties


        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_CredentialEmail_Required_Message")]
        [EmailAddress(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_CredentialEmail_Emai_Valid_Message")]
        public string CredentialEmail
        {
            get
            {
                return this._email;
            }
            set
            {
                if (this._email != value)
                {
                    this._email = value.Trim();
                    this.OnPropertyChanged("CredentialEmail");
                    // The trimmed value is validated, so surrounding spaces never cause an
                    // EmailAddress failure.
                    this.ValidateProperty(this._email, "CredentialEmail");
                }
            }
        }

        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_ApiKey_Required_Message")]
        public string ApiKey
        {
            get
            {
                return this._apiKey;
            }
            set
            {
                if (this._apiKey != value)
                {
                    this._apiKey = value.Trim();
                    this.OnPropertyChanged("ApiKey");
                    this.ValidateProperty(this._apiKey, "ApiKey");
                }
            }
        }

        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "LiApiDialog_Secret_Required_Message")]
        public string Secret
        {
            get
            {
                return this._secret;
            }
            set
            {
                if (this._secret != value)
                {
                    this._secret = value.Trim();
                    this.OnPropertyChanged("Secret");
                    this.ValidateProperty(this._secret, "Secret");
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this._errorMessage;
            }
            set
            {
                if (this._errorMessage != value)
                {
                    this._errorMessage = value;
                    this.OnPropertyChanged("ErrorMessage");
                }
            }
        }

        public SolidColorBrush ErrorMessageColor
        {
            get
            {
                return this._errorMessageColor;
            }
            set
            {
                if (!object.Equals(this._errorMessageColor, value))
                {
                    this._errorMessageColor = value;
                    this.OnPropertyChanged("ErrorMessageColor");
                }
            }
        }

        #endregion Binding Properties

        #region Methods
        /// <summary>
        /// Returns true only when validation passes and the account check raises no LiApiException.
        /// </summary>
        public bool SaveCredentials()
        {
            try
            {
                // The credential is built before validation runs, so it is created even when the
                // method returns false.
                LiApiNetworkCredential liApiNetworkCredential = new LiApiNetworkCredential(ApiKey, Secret);
                Validate();
                if (IsValid)
                {
                    // The account is checked only after the fields pass validation, so empty or
                    // badly formed input never reaches the request.
                    var LiApiUserDetails = LiApiAdminRequests.ValidateAccount(CredentialEmail, liApiNetworkCredential);

                    // When no user info exists, the method still returns true and the returned
                    // details are not stored.
                    if (LiApiUserAuthenticationHandler.LiApiUserInfo != null)
                    {
                        LiApiUserAuthenticationHandler.LiApiUserInfo.Credential = liApiNetworkCredential;
                        LiApiUserAuthenticationHandler.LiApiUserInfo.Email = CredentialEmail;
                        LiApiUserAuthenticationHandler.LiApiUserDetails = LiApiUserDetails;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (LiApiException liEx)
            {
                ErrorMessage = liEx.Message;
                ErrorMessageColor = new SolidColorBrush(Colors.Red);
                return false;
            }
        }
        #endregion Methods
    }
}
