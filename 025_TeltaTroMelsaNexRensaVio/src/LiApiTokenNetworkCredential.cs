/*
 * Network credential that keeps an access token in the UserName slot, with a null password.
 */
using System.Net;

namespace TeltaTro.MelsaNex.RensaVio
{
	public class LiApiTokenNetworkCredential : NetworkCredential
	{
		public string AccessToken
		{
			get
			{
				return UserName;
			}
			set
			{
				UserName = value;
			}
		}

		public LiApiTokenNetworkCredential(string accessToken) : base(accessToken, (string)null)
		{
		}
	}
}
