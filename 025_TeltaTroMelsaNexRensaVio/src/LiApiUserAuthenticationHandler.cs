/*
 * Interactive sign-in for the API key and secret credential. GetCredentials shows a modal sign-up
 * dialog owned by the caller's window and, on confirmation, hands back the credential held in the
 * static LiApiUserInfo. LiApiUserDetails validates that user's email and credential with the admin
 * service on first read and keeps the result until it is reset. CacheCredentials replaces the
 * stored key credential in the default CredentialManager. ClearCachedCredentials removes both the
 * key entry and the token handler's entry together.
 */
using System;
using System.Windows.Interop;
using TeltaTro.MelsaNex.micm;
using TeltaTro.Windows.Application;
using System.Net;
using TeltaTro.MelsaNex.RensaVio.Dialogs;

namespace TeltaTro.MelsaNex.RensaVio
{
	public class LiApiUserAuthenticationHandler : LiApiAuthenticationHandler
	{
		/// <summary>
		/// Shared user state; GetCredentials reads its credential to build the dialog, so it must
		/// be assigned before sign-in.
		/// </summary>
		public static ILiApiUserInfo LiApiUserInfo;

		private static LiApiUserInfo _liApiUserDetails;
		public static LiApiUserInfo LiApiUserDetails
		{
			get
			{
				// A null result from ValidateAccount is not kept, so the next read validates
				// again; assigning null through the setter also forces a new validation.
				return _liApiUserDetails ?? (_liApiUserDetails = LiApiAdminRequests.ValidateAccount(LiApiUserInfo.Email, LiApiUserInfo.Credential));
			}
			set
			{
				_liApiUserDetails = value;
			}
		}

		private const string _authType = @"LiApi";
		
		public override AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials)
		{
			AuthenticationReturnCode result = AuthenticationReturnCode.FailedToRetrieve;

			// The flag is true when no API key is stored yet.
			var dlg = new LiApiSignUpDialog(string.IsNullOrEmpty(LiApiUserInfo.Credential.ApiKey));
			// Setting Owner through the interop helper parents the WPF dialog to the native window
			// handle.
			var helper = new WindowInteropHelper(dlg) {Owner = parentWindow};
			dlg.ShowDialog();
			// A null DialogResult leaves FailedToRetrieve; true gives Success and false gives
			// UserCancelled.
			if (dlg.DialogResult != null)
			{
				if (dlg.DialogResult.Value)
				{
					if (LiApiUserInfo != null)
					{
						credentials = LiApiUserInfo.Credential;
					}
					result = AuthenticationReturnCode.Success;
				}
				else
				{
					// The login window could be cancelled
					result = AuthenticationReturnCode.UserCancelled;
				}
			}
			return result;
		}

		public override string AuthType => _authType;

		protected override LiApiNetworkCredential _credential => CredentialManager.DefaultCredentialManager.Credentials.GetCredential(LiApiUris.BaseUri, AuthType) as LiApiNetworkCredential;

		public static void CacheCredentials(LiApiNetworkCredential credentials)
		{
			// Credentials lacking a user name or password are ignored, and the existing stored
			// entry is kept.
			if (!string.IsNullOrEmpty(credentials?.UserName) && !string.IsNullOrEmpty(credentials.Password))
			{
				// Clearing first removes any earlier key entry and the token entry, so the new
				// keys are not stored alongside an older token.
				ClearCachedCredentials();
				CredentialManager.DefaultCredentialManager.Credentials.Add(LiApiUris.BaseUri, _authType, credentials);
			}
		}

		public static void ClearCachedCredentials()
		{
			CredentialManager.DefaultCredentialManager.Credentials.Remove(LiApiUris.BaseUri, _authType);
			LiApiUserTokenAuthenticationHandler.ClearCachedCredentials();
		}
	}
}
