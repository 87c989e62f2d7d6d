using System;
using LiApiServer;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.RensaVio;
using Xunit;

namespace Tests.App006
{
    // Sign-in through the core's user preferences (InteropWebServices.LiApiPreferences) against stubs/LiApiServer.
    public class LiApiSignInTests
    {
        [Fact] public void SignInReadsTheUnpaidPlanAndSignsOut() => CoreDomain.Run(typeof(LiApiSignInJobs), nameof(LiApiSignInJobs.SignInReadsTheUnpaidPlanAndSignsOut));
    }

    public class LiApiSignInJobs
    {
        public void SignInReadsTheUnpaidPlanAndSignsOut()
        {
            using (var server = new LiApiStandIn(CoreDomain.AdminKey, CoreDomain.AdminSecret, CoreDomain.LiApiPort))
            {
                // The user's account, as the service already has it.
                server.Accounts.Add(new LiApiStandIn.Account
                {
                    Email = "ann@example.com", FirstName = "Ann", LastName = "Lee", UserId = Guid.NewGuid().ToString(),
                    SubscriptionId = Guid.NewGuid().ToString(), ClientId = "ann-key", Secret = "ann-secret", Plan = LiApiStandIn.StandardPlan,
                });

                // The core's start: once the preferences are read, the user's sign-in preferences
                // become 025's user info, and the user's saved key is cached.
                Module1.CredentialInitializePreferences();
                var user = Assert.IsType<InteropWebServices.LiApiPreferences>(LiApiUserAuthenticationHandler.LiApiUserInfo);
                user.Email = "ann@example.com";
                InteropWebServices.LiApiPreferences.ResetCachedCredentials(new LiApiNetworkCredential("ann-key", "ann-secret"));
                Assert.Equal("ann-key", user.Credential.ApiKey);

                var plan = LiApiUserAuthenticationHandler.LiApiUserDetails.SubscriptionInfo(IntPtr.Zero).PlanType;
                Assert.Equal(LiApiSubscriptionPlans.PlanId.Standard, plan);

                // Premium needs an activated product, and a sign-up the product's licence: refused.
                Assert.False(user.IsPremiumAccount);
                Assert.Throws<LiApiException>(() => LiApiAdminRequests.GetOnBoardResponse(new Contacts { email = "bob@example.com" },
                    user.LicenseSerialNumber, user.LicenseAccessCode, LiApiSubscriptionPlans.PlanId.Standard));
                Assert.Single(server.Accounts);

                LiApiUserAuthenticationHandler.ClearCachedCredentials();
                Assert.True(string.IsNullOrEmpty(user.Credential.ApiKey));
            }
        }
    }
}
