/*
 * Wraps the user details returned by the service and resolves, on first demand, which of the
 * user's subscriptions to use. GetSubscriptionInfo picks a candidate, and TrySubscriptionId
 * queries it and on success stores both the id and the info. The public accessors start that
 * search only while nothing is cached. Once an id is stored, RefreshSubscriptionInfo re-queries
 * only that id.
 */
using System;
using System.Linq;
using TeltaTro.MelsaNex.RensaVio.Properties;
using System.Runtime.Serialization;
using TeltaTro.MelsaNex.micm;
using TeltaTro.Windows.Application;

namespace TeltaTro.MelsaNex.RensaVio
{
	/// <summary>
	/// Representation of the LiApiUserInfo with the subscription information resolved
	/// </summary>
	public class LiApiUserInfo
	{
		/// <summary>
		/// Holds the last LiApiSubscriptionInfoException caught by TrySubscriptionId, so
		/// GetSubscriptionInfo can rethrow the real cause when nothing succeeds; it is never
		/// cleared.
		/// </summary>
		private Exception _lastException;
		private string    _subscriptionId;
		private LiApiSubscriptionInfo _subscriptionInfo;

		internal LiApiUserInfo(LiApiUserInfoDetails userInfo)
		{
			if (userInfo == null)
			{
				throw new LiApiUserInfoException(Resources.LiApi_Unknown_User_Info_Error);
			}
			Details = userInfo;

		}

		/// <summary>
		/// With one subscription, only that one is tried. With several, the first whose ProductId
		/// equals LiApiSubscriptionPlans.ProductId is tried alone and the loop stops either way. If
		/// that try fails or nothing matches, Any tries every subscription in order and stops at
		/// the first success, so the matching one can be queried twice.
		/// </summary>
		private void GetSubscriptionInfo(IntPtr parentWindow)
		{
			bool allTried = false;
			if (Details.Subscriptions.Length == 1)
			{
				if (TrySubscriptionId(parentWindow, Details.Subscriptions[0].SubscriptionId))
				{
					allTried = true;
				}
			}
			else
			{
				foreach (var subscription in Details.Subscriptions)
				{
					if (subscription.ProductId.Equals(LiApiSubscriptionPlans.ProductId))
					{
						if (!TrySubscriptionId(parentWindow, subscription.SubscriptionId))
						{
							// Serious error, do not try any other account
							break;
						}
						else
						{
							allTried = true;
							break;
						}
					}
				}

				if (!allTried)
				{
					allTried = Details.Subscriptions.Any(subscription => TrySubscriptionId(parentWindow, subscription.SubscriptionId));
				}
			}

			// When no attempt succeeded, _subscriptionId stays null, so the next accessor call
			// repeats the whole search.
			if (!allTried)
			{
				if (_lastException == null)
				{
					throw new LiApiSubscriptionInfoException(Resources.LiApi_Unknown_Subscription_Info_Error);
				}
				else
				{
					throw _lastException;
				}
			}
		}

		/// <summary>
		/// Only LiApiSubscriptionInfoException counts as a failed try; any other exception from the
		/// request leaves the search at once.
		/// </summary>
		private bool TrySubscriptionId(IntPtr parentWindow, string subscriptionId)
		{
			bool success = false;
			try
			{
				// The id is stored only after the request returns, so a failed request leaves both
				// cached fields as they were.
				_subscriptionInfo = LiApiAdminRequests.GetSubscriptionInfo(parentWindow, subscriptionId);
				_subscriptionId = subscriptionId;
				success = true;
			}
			catch (LiApiSubscriptionInfoException siex)
			{
				_lastException = siex;
			}
			return success;
		}

		/// <summary>
		/// Before an id is chosen this runs the full search; afterwards it queries the stored id
		/// directly, and errors from that query are not caught here.
		/// </summary>
		public LiApiSubscriptionInfo RefreshSubscriptionInfo(IntPtr parentWindow)
		{
			if (_subscriptionId == null)
			{
				GetSubscriptionInfo(parentWindow);
			}
			else
			{
				_subscriptionInfo = LiApiAdminRequests.GetSubscriptionInfo(parentWindow, _subscriptionId);
			}
			return _subscriptionInfo;
		}

		public LiApiUserInfoDetails Details { get; }

		public string FirstName => Details.User.FirstName;
		public string LastName => Details.User.LastName;
		public string Email => Details.User.Email;

		public string SubscriptionId(IntPtr parentWindow)
		{
			if (_subscriptionId == null)
			{
				GetSubscriptionInfo(parentWindow);
			}
			return _subscriptionId;
		}

		/// <summary>
		/// Checks the cached info rather than the id; TrySubscriptionId sets both together.
		/// </summary>
		public LiApiSubscriptionInfo SubscriptionInfo(IntPtr parentWindow)
		{
			if (_subscriptionInfo == null)
			{
				GetSubscriptionInfo(parentWindow);
			}
			return _subscriptionInfo;
		}
	}

	[DataContract]
	public class LiApiUserInfoDetails
	{
		[DataMember(Name = "user")]          public LiApiUserDetails           User;
		[DataMember(Name = "shipToBpns")]    public string[]                   ShipToBpns;
		[DataMember(Name = "paymentKeys")]   public string[]                   PaymentKeys;
		[DataMember(Name = "subscriptions")] public LiApiUserSubscriptionInfo[] Subscriptions;
	}

	[DataContract]
	public class LiApiUserDetails
	{
		[DataMember(Name = "userId")]            public string UserId;
		[DataMember(Name = "username")]          public string UserName;
		[DataMember(Name = "firstName")]         public string FirstName;
		[DataMember(Name = "lastName")]          public string LastName;
		[DataMember(Name = "displayName")]       public string DisplayName;
		[DataMember(Name = "email")]             public string Email;
		[DataMember(Name = "title")]             public string Title;
		[DataMember(Name = "locale")]            public string Locale;
		[DataMember(Name = "idpName")]           public string IdpName;
		[DataMember(Name = "apimPlatformUserId")]public string ApimPlatformUserId;
		[DataMember(Name = "administrator")]     public bool? Administrator;
		[DataMember(Name = "status")]            public string Status;
		[DataMember(Name = "enterpriseId")]      public string EnterpriseId;
		[DataMember(Name = "enterpriseScope")]   public string EnterpriseScope;
	}

	[DataContract]
	public class LiApiUserSubscriptionInfo
	{
		[DataMember(Name = "subscriptionId")]  public string SubscriptionId;
		[DataMember(Name = "apimPlatformSubscriptionId")]  public string ApimPlatformSubscriptionId;
		[DataMember(Name = "apimPlatformSandboxSubscriptionId")]  public string ApimPlatformSandboxSubscriptionId;
		[DataMember(Name = "shipToBpn")]       public string ShipToBpn;
		[DataMember(Name = "paymentKey")]      public string PaymentKey;
		[DataMember(Name = "productId")]       public string ProductId;
		[DataMember(Name = "status")]          public string Status;
		[DataMember(Name = "membershipStatus")]public string MembershipStatus;
		[DataMember(Name = "roles")]           public string[] Roles;
		[DataMember(Name = "plans")]           public LiApiUserPlanInfo[] Plans;
	}

	[DataContract]
	public class LiApiUserPlanInfo
	{
		[DataMember(Name = "planId")]         public string PlanId;
	}
}
