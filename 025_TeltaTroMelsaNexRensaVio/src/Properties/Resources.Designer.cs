using System.Globalization;
using System.Resources;

namespace TeltaTro.MelsaNex.RensaVio.Properties
{
    /// <summary>
    /// Strings of Resources.resx. Public, because the DataAnnotations messages are looked up by property name.
    /// </summary>
    public class Resources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("TeltaTro.MelsaNex.RensaVio.Properties.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string LiApiException_Connection_Failed_Message => ResourceManager.GetString("LiApiException_Connection_Failed_Message", Culture);
        public static string LiApiException_Timeout_Message => ResourceManager.GetString("LiApiException_Timeout_Message", Culture);
        public static string LiApiException_Wrong_Server => ResourceManager.GetString("LiApiException_Wrong_Server", Culture);
        public static string LiApi_Bad_Credentials => ResourceManager.GetString("LiApi_Bad_Credentials", Culture);
        public static string LiApi_Change_Subscription_Error => ResourceManager.GetString("LiApi_Change_Subscription_Error", Culture);
        public static string LiApi_Credentials_And_Email_Dont_Match => ResourceManager.GetString("LiApi_Credentials_And_Email_Dont_Match", Culture);
        public static string LiApi_Dialog_SignIn_Title => ResourceManager.GetString("LiApi_Dialog_SignIn_Title", Culture);
        public static string LiApi_Dialog_SignUp_Title => ResourceManager.GetString("LiApi_Dialog_SignUp_Title", Culture);
        public static string LiApi_Email_Not_Found => ResourceManager.GetString("LiApi_Email_Not_Found", Culture);
        public static string LiApi_Forbidden_Message => ResourceManager.GetString("LiApi_Forbidden_Message", Culture);
        public static string LiApi_Forbidden_Message_No_Info => ResourceManager.GetString("LiApi_Forbidden_Message_No_Info", Culture);
        public static string LiApi_OnBoard_Accept_Message => ResourceManager.GetString("LiApi_OnBoard_Accept_Message", Culture);
        public static string LiApi_OnBoard_Already_Exists_Message => ResourceManager.GetString("LiApi_OnBoard_Already_Exists_Message", Culture);
        public static string LiApi_OnBoard_Failed_Message => ResourceManager.GetString("LiApi_OnBoard_Failed_Message", Culture);
        public static string LiApi_OnBoard_Success_Message => ResourceManager.GetString("LiApi_OnBoard_Success_Message", Culture);
        public static string LiApi_OnBoard_Unavailable_Message => ResourceManager.GetString("LiApi_OnBoard_Unavailable_Message", Culture);
        public static string LiApi_OnBoard_Unknown_Message => ResourceManager.GetString("LiApi_OnBoard_Unknown_Message", Culture);
        public static string LiApi_Subscription_Upgrade_Error => ResourceManager.GetString("LiApi_Subscription_Upgrade_Error", Culture);
        public static string LiApi_Subscription_Upgrade_Successful => ResourceManager.GetString("LiApi_Subscription_Upgrade_Successful", Culture);
        public static string LiApi_Subscription_Upgraded => ResourceManager.GetString("LiApi_Subscription_Upgraded", Culture);
        public static string LiApi_Unknown_Subscription_Info_Error => ResourceManager.GetString("LiApi_Unknown_Subscription_Info_Error", Culture);
        public static string LiApi_Unknown_Subscription_Plan_Error => ResourceManager.GetString("LiApi_Unknown_Subscription_Plan_Error", Culture);
        public static string LiApi_Unknown_User_Info_Error => ResourceManager.GetString("LiApi_Unknown_User_Info_Error", Culture);
        public static string LiApi_Dialog_FirstName_Error_Message => ResourceManager.GetString("LiApi_Dialog_FirstName_Error_Message", Culture);
        public static string LiApiDialog_LastName_Required_Message => ResourceManager.GetString("LiApiDialog_LastName_Required_Message", Culture);
        public static string LiApiDialog_EmailAddress_Required_Message => ResourceManager.GetString("LiApiDialog_EmailAddress_Required_Message", Culture);
        public static string LiApiDialog_ConfirmEmail_Required_Message => ResourceManager.GetString("LiApiDialog_ConfirmEmail_Required_Message", Culture);
        public static string LiApiDialog_InvalidEmail_Message => ResourceManager.GetString("LiApiDialog_InvalidEmail_Message", Culture);
        public static string LiApiDialog_Email_Mismatch_Message => ResourceManager.GetString("LiApiDialog_Email_Mismatch_Message", Culture);
        public static string LiApiDialog_CredentialEmail_Required_Message => ResourceManager.GetString("LiApiDialog_CredentialEmail_Required_Message", Culture);
        public static string LiApiDialog_CredentialEmail_Emai_Valid_Message => ResourceManager.GetString("LiApiDialog_CredentialEmail_Emai_Valid_Message", Culture);
        public static string LiApiDialog_ApiKey_Required_Message => ResourceManager.GetString("LiApiDialog_ApiKey_Required_Message", Culture);
        public static string LiApiDialog_Secret_Required_Message => ResourceManager.GetString("LiApiDialog_Secret_Required_Message", Culture);
    }
}
