/*
 * Decides whether the signed-in account's subscription should move to the premium plan. If it
 * should, the code requests the change and reports the outcome in a message box.
 * ChangeSubscriptionPlan is the entry point and asks NeedToUpgradeSubscription. That check first
 * requires HasCredentials to find an API key, secret and email on the shared LiApiUserInfo, then
 * reads or refreshes subscription details from LiApiUserAuthenticationHandler.LiApiUserDetails. An
 * upgrade is wanted only when the current plan is Standard while the account is flagged as
 * premium. Any failure during the check yields false, so no change request is sent, while failures
 * during the change itself are shown to the user.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TeltaTro.MelsaNex.RensaVio.Properties;
using TeltaTro.Tasks;
using TeltaTro.UserProgramming.Library;
using TeltaTro.Windows.Application;

namespace TeltaTro.MelsaNex.RensaVio
{
	public class LiApiSubscriptionPlans
	{
		#region Public Enum Planids

		/// <summary>
		/// Plan categories compared against subscriptionInfo.PlanType; only Standard can lead to an
		/// upgrade.
		/// </summary>
		public enum PlanId
		{
			Standard,
			Premium,
			Other
		}

		#endregion

		#region Public chatacters variable

		public const string StandardPlanId = "MIPro_Standard";
		/// <summary>
		/// The premium identifier is the target plan passed to the admin change request.
		/// </summary>
		public const string PremiumPlanId = "MIPro_Premium";
		public const string ProductId = "MIPro";

		#endregion

		[SuppressMessage("ReSharper", "UnusedParameter.Local")]
		private static bool NeedToUpgradeSubscription(bool useExistingInfo, out LiApiSubscriptionInfo subscriptionInfo)
		{
			// Assigned first so the out parameter is set on every return path, including the early
			// false returns.
			subscriptionInfo = null;

			// Always return false if has no credential info
			if (!HasCredentials)
				return false;

			try
			{
				// Reading LiApiUserDetails runs ValidateAccount when nothing is cached yet, so
				// this check can reach the server.
				if (LiApiUserAuthenticationHandler.LiApiUserDetails == null)
				{
					return false;
				}
				else
				{
					// useExistingInfo = false => try to refresh user info
					subscriptionInfo = useExistingInfo
						? LiApiUserAuthenticationHandler.LiApiUserDetails.SubscriptionInfo(IntPtr.Zero)
						: LiApiUserAuthenticationHandler.LiApiUserDetails.RefreshSubscriptionInfo(IntPtr.Zero);

					// Example: plan Standard with IsPremiumAccount true returns true; Premium or
					// Other plans, or a non-premium account, fall through to false.
					if ((subscriptionInfo.PlanType == PlanId.Standard) && LiApiUserAuthenticationHandler.LiApiUserInfo.IsPremiumAccount)
					{
						return true;
					}
				}
			}
			catch (Exception)
			{
				// Errors from validation or the subscription lookup are absorbed here, so callers
				// see "no upgrade" rather than an exception.
				return false;
			}


			return false;
		}

		public static bool ChangeSubscriptionPlan(bool useExistingInfo = false)
		{
			try
			{
				LiApiSubscriptionInfo subscriptionInfo;
				if (NeedToUpgradeSubscription(useExistingInfo, out subscriptionInfo))
				{
					// The subscription id comes from the info filled in by the check; the success
					// box appears only if this request returns without throwing.
					LiApiAdminRequests.ChangeSubscriptionPlan(subscriptionInfo.SubscriptionId, LiApiSubscriptionPlans.PremiumPlanId);
					System.Windows.MessageBox.Show(Resources.LiApi_Subscription_Upgrade_Successful, Resources.LiApi_Subscription_Upgraded, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
					
					return true;
				}
			}
			catch (LiApiSubscriptionUpgradeException ex)
			{
				// For the upgrade exception the detail text comes from its inner exception; any
				// other exception uses its own message.
				System.Windows.MessageBox.Show(string.Format(Resources.LiApi_Subscription_Upgrade_Error, ex.InnerException.Message), Resources.LiApi_Subscription_Upgraded, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(string.Format(Resources.LiApi_Subscription_Upgrade_Error, ex.Message), Resources.LiApi_Subscription_Upgraded, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
			}
			
			return false; 
		}

		/// <summary>
		/// All three values must be non-empty; any one missing makes this false.
		/// </summary>
		public static bool HasCredentials => !string.IsNullOrEmpty(LiApiUserAuthenticationHandler.LiApiUserInfo.Credential.ApiKey)
		                                     && !string.IsNullOrEmpty(LiApiUserAuthenticationHandler.LiApiUserInfo.Credential.Secret)
		                                     && !string.IsNullOrEmpty(LiApiUserAuthenticationHandler.LiApiUserInfo.Email);
	}
}
