using System;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.RensaVio.Ogc
{
	/// <summary>
	/// The access tokens of OGC API servers, cached in the default credential manager under the
	/// server's token URL.
	/// </summary>
	public static class OgcApiTokenAuthenticationHandler
	{
		private const string _authType = @"OgcApiToken";

		/// <summary>Removes the token cached for a token URL, so the next request asks for a new one.</summary>
		public static void ClearCachedCredentials(Uri tokenUrl)
		{
			CredentialManager.DefaultCredentialManager.Credentials.Remove(tokenUrl, _authType);
		}
	}
}
