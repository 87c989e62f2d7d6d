/*
 * Token handler that gets its token from LiApiAuthenticationHandler.GetAccessToken and is stored
 * under its own auth type, separate from the key credential's entry.
 */
using System;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.RensaVio
{
	/// <summary>
	/// Token authentication handler plus additional header that LiApi needs.
	/// </summary>
	public class LiApiUserTokenAuthenticationHandler : LiApiTokenAuthenticationHandler
	{
		private const string _authType = @"LiApiToken";
		
		protected override string GetAccessToken(IntPtr parentWindow)
		{
			return LiApiAuthenticationHandler.GetAccessToken(parentWindow);
		}

		public override string AuthType => _authType;

		/// <summary>
		/// Called from LiApiUserAuthenticationHandler.ClearCachedCredentials, so the token entry is
		/// removed whenever the key entry is.
		/// </summary>
		public static void ClearCachedCredentials()
		{
			CredentialManager.DefaultCredentialManager.Credentials.Remove(LiApiUris.BaseUri, _authType);
		}
	}
}
