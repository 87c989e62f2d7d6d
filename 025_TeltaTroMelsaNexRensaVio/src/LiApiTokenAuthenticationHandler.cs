/*
 * Bearer-token authentication shared by subclasses that supply the token and the credential-store
 * key. GetCredentials wraps the token from GetAccessToken in a LiApiTokenNetworkCredential.
 * SetAuthentication adds an Authorization header and a fresh transaction id to each outgoing
 * request. The header token is looked up on each call from the default CredentialManager entry for
 * BaseUri and AuthType.
 */
using System;
using System.Net;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.RensaVio
{
	public abstract class LiApiTokenAuthenticationHandler : IAuthenticationHandler
	{
		public virtual AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials)
		{
			try
			{
				// A cancelled token fetch surfaces as OperationCanceledException and becomes
				// UserCancelled; any other exception propagates to the caller.
				credentials = new LiApiTokenNetworkCredential(GetAccessToken(parentWindow));
				return AuthenticationReturnCode.Success;
			}
			catch (OperationCanceledException)
			{
				// The access token was not retrieved
				return AuthenticationReturnCode.UserCancelled;
			}
		}

		public virtual void SetAuthentication(HttpWebRequest request)
		{
			// Requests whose scheme or authority differ from BaseUri, compared case-insensitively,
			// are rejected before any header is added, so the token goes only to the configured
			// server.
			if (string.Compare(LiApiUris.BaseUri.Authority, request.Address.Authority, StringComparison.InvariantCultureIgnoreCase) != 0 ||
					string.Compare(LiApiUris.BaseUri.Scheme, request.Address.Scheme, StringComparison.InvariantCultureIgnoreCase) != 0)
			{
				throw new LiApiException(Properties.Resources.LiApiException_Wrong_Server);
			}

			request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + _cachedCredential?.AccessToken);
			// X-PB-TransactionID is sent in the form of 8-4-4-4-12
			request.Headers.Add("X-PB-TransactionID", Guid.NewGuid().ToString());
		}

		/// <summary>
		/// Evaluated on every access; null when no entry exists or the stored entry is not a token
		/// credential.
		/// </summary>
		private LiApiTokenNetworkCredential _cachedCredential => CredentialManager.DefaultCredentialManager.Credentials.GetCredential(LiApiUris.BaseUri, AuthType) as LiApiTokenNetworkCredential;

		public abstract string AuthType { get; }

		protected abstract string GetAccessToken(IntPtr parentWindow);
	}
}
