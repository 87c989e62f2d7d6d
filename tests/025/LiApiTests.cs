/*
 * Runs LiApi sign-in, usage, plan and sign-up checks against the LiApiStandIn server on a loopback
 * port. Each xunit fact only names a public method of LiApiJobs, which Run invokes by reflection
 * inside a second AppDomain. That domain's config sets BASE_URL to the server's port. Start is
 * called once through the proxy; it creates the server and installs the admin and user info on the
 * authentication handlers. The server, User and signed-up accounts are static and shared by every
 * job. So each job signs up its own email address and takes its subscription from
 * Server.Accounts.Last() right afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using LiApiServer;
using TeltaTro.MelsaNex.micm;
using TeltaTro.MelsaNex.RensaVio;
using TeltaTro.MelsaNex.RensaVio.Properties;
using Xunit;

namespace Tests.RensaVio
{
    /// <summary>
    /// Sign-in, usage, plan and sign-up jobs of 025 against the stand-in in stubs/LiApiServer.
    /// </summary>
    public class LiApiTests
    {
        /// <summary>
        /// Static, so the domain, the port and the server are set up once for all facts of the
        /// class.
        /// </summary>
        private static readonly LiApiJobs Jobs = LiApiJobs.InOwnDomain();

        [Fact] public void BearerCallFetchesTokenOn401AndRetries() => Jobs.Run(nameof(LiApiJobs.BearerCallFetchesTokenOn401AndRetries));
        [Fact] public void AccountShowsUserSubscriptionAndUsage() => Jobs.Run(nameof(LiApiJobs.AccountShowsUserSubscriptionAndUsage));
        [Fact] public void AnotherAccountsKeyIsRefusedAndTheOldKeyStays() => Jobs.Run(nameof(LiApiJobs.AnotherAccountsKeyIsRefusedAndTheOldKeyStays));
        [Fact] public void PlanChangeIsReadBack() => Jobs.Run(nameof(LiApiJobs.PlanChangeIsReadBack));
        [Fact] public void SignUpCreatesAStandardAccountOnce() => Jobs.Run(nameof(LiApiJobs.SignUpCreatesAStandardAccountOnce));
        [Fact] public void TokenGoesOnlyToTheConfiguredServer() => Jobs.Run(nameof(LiApiJobs.TokenGoesOnlyToTheConfiguredServer));
    }

    /// <summary>
    /// The test bodies, run in an AppDomain of their own: LiApiUris reads BASE_URL once from the .config, so that
    /// domain gets a .config that points it at the stand-in's free port, as the host's .config would.
    /// </summary>
    public class LiApiJobs : MarshalByRefObject
    {
        private class HostUser : ILiApiUserInfo
        {
            /// <summary>
            /// Setting Credential also caches it in LiApiUserAuthenticationHandler, so the handler
            /// holds the same key as User.
            /// </summary>
            private LiApiNetworkCredential _credential;
            public LiApiNetworkCredential Credential
            {
                get => _credential;
                set { _credential = value; LiApiUserAuthenticationHandler.CacheCredentials(value); }
            }
            public string Email { get; set; }
            public bool IsPremiumAccount => false;
            public string LicenseSerialNumber => "SN-025";
            public string LicenseAccessCode => "AC-025";
            public string LicenseErrorMessage => "no licence";
        }

        private class AdminInfo : ILiApiAdminInfo
        {
            public LiApiNetworkCredential AdminCredential { get; } = new LiApiNetworkCredential("admin-key", "admin-secret");
        }

        private static LiApiStandIn Server;
        private static readonly HostUser User = new HostUser();

        internal static LiApiJobs InOwnDomain()
        {
            // Listening on port 0 lets the system pick a free port, and stopping the listener
            // frees that port for the server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LiApi.config");
            File.WriteAllText(config, $"<configuration><appSettings><add key=\"BASE_URL\" value=\"http://127.0.0.1:{port}\"/></appSettings></configuration>");
            var domain = AppDomain.CreateDomain("LiApi", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            // The returned object is a proxy; calls on it, Start included, run in the new domain
            // and set that domain's statics.
            var jobs = (LiApiJobs)domain.CreateInstanceAndUnwrap(typeof(LiApiJobs).Assembly.FullName, typeof(LiApiJobs).FullName);
            jobs.Start(port);
            return jobs;
        }

        /// <summary>
        /// A null lease keeps the remoting proxy alive for the whole run instead of letting it
        /// expire between facts.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        /// <summary>Runs one job; its failure comes back as text, as xunit's exceptions do not cross domains.</summary>
        public void Run(string job)
        {
            // GetMethod finds only public methods, so each job must stay public; Invoke wraps a
            // failed assertion in TargetInvocationException.
            try { GetType().GetMethod(job).Invoke(this, null); }
            catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
        }

        public void Start(int port)
        {
            Server = new LiApiStandIn("admin-key", "admin-secret", port);
            LiApiAdminAuthenticationHandler.LiApiAdminInfo = new AdminInfo();
            LiApiUserAuthenticationHandler.LiApiUserInfo = User;
        }

        private static LiApiNetworkCredential SignUp(string email)
        {
            // The UI culture is fixed so that the resource texts compared below come from one
            // culture.
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            var response = LiApiAdminRequests.GetOnBoardResponse(new Contacts { email = email, firstName = "Ann", lastName = "Lee" },
                "SN-025", "AC-025", LiApiSubscriptionPlans.PlanId.Standard);
            // The new account's client id and secret become the user credential.
            return new LiApiNetworkCredential(response.subscription.apimPlatformCredentials.clientId,
                response.subscription.apimPlatformCredentials.secret);
        }

        public void BearerCallFetchesTokenOn401AndRetries()
        {
            var credential = SignUp("token@example.com");
            var subscriptionId = Server.Accounts.Last().SubscriptionId;
            User.Credential = credential;
            // Clearing the log leaves only the requests this job makes.
            Server.Log.Clear();

            LiApiAdminRequests.GetSubscriptionInfo(IntPtr.Zero, subscriptionId);

            var stats = $"GET /saase2e/services/v2/subscriptions/{subscriptionId}/apimPlatform/live/stats";
            // The first stats call has no token and gets 401. The client then fetches a token and
            // repeats the call, which succeeds.
            Assert.Equal(new[] { "401 " + stats, "200 POST /oauth/token", "200 " + stats }, Server.Log.Take(3));
            Assert.True(LiApiAuthenticationHandler.ValidateCredentials(credential));
            // Validation accepts the account's secret and rejects a wrong one for the same key.
            Assert.False(LiApiAuthenticationHandler.ValidateCredentials(new LiApiNetworkCredential(credential.ApiKey, "wrong")));
        }

        public void AccountShowsUserSubscriptionAndUsage()
        {
            var credential = SignUp("usage@example.com");
            var user = LiApiAdminRequests.ValidateAccount("usage@example.com", credential);
            // Makes three geocode requests through the default credential manager, and each
            // response is disposed.
            for (var i = 0; i < 3; i++)
                CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero,
                    new LiApiGeocodeRequestFactory(new Dictionary<string, string> { { "mainAddressLine", "1 Main St" } }), true).Dispose();

            var info = user.RefreshSubscriptionInfo(IntPtr.Zero);

            Assert.Equal("Ann", user.FirstName);
            Assert.Equal(Server.Accounts.Last().SubscriptionId, user.SubscriptionId(IntPtr.Zero));
            Assert.Equal(LiApiSubscriptionPlans.PlanId.Standard, info.PlanType);
            // The Standard plan's quota is 1000 credits; the three requests used 3, leaving 997.
            Assert.Equal(1000, info.CreditQuota);
            Assert.Equal(3, info.CreditsUsed);
            Assert.Equal(997, info.CreditsRemaining);
            Assert.True(info.TimeUntilNextQuotaPeriod > TimeSpan.Zero);
        }

        public void AnotherAccountsKeyIsRefusedAndTheOldKeyStays()
        {
            var own = SignUp("own@example.com");
            var other = SignUp("other@example.com");
            User.Credential = own;

            // Validating one account's email with another account's key fails, and the key already
            // set on User stays.
            Assert.Throws<LiApiSubscriptionInfoException>(() => LiApiAdminRequests.ValidateAccount("own@example.com", other));
            Assert.Equal(own.ApiKey, User.Credential.ApiKey);
            // An unknown email fails with the resource text for an email that is not found.
            var unknown = Assert.Throws<LiApiUserInfoException>(() => LiApiAdminRequests.GetUserInfo("nobody@example.com"));
            Assert.Equal(Resources.LiApi_Email_Not_Found, unknown.Message);
        }

        public void PlanChangeIsReadBack()
        {
            var credential = SignUp("plan@example.com");
            var subscriptionId = Server.Accounts.Last().SubscriptionId;

            LiApiAdminRequests.ChangeSubscriptionPlan(subscriptionId, LiApiSubscriptionPlans.PremiumPlanId);
            // the service answers SAAS-ERR-1011 when the plan is already set, which counts as done
            LiApiAdminRequests.ChangeSubscriptionPlan(subscriptionId, LiApiSubscriptionPlans.PremiumPlanId);

            // The plan reads back as MIPro_Premium and maps to PlanId.Premium.
            Assert.Equal("MIPro_Premium", LiApiAdminRequests.GetSubscriptionPlan(subscriptionId).Plans[0].PlanId);
            Assert.Equal(LiApiSubscriptionPlans.PlanId.Premium,
                LiApiAdminRequests.ValidateAccount("plan@example.com", credential).SubscriptionInfo(IntPtr.Zero).PlanType);
            // An unknown plan name fails with SAAS-ERR-400.
            var error = Assert.Throws<LiApiSubscriptionUpgradeException>(() => LiApiAdminRequests.ChangeSubscriptionPlan(subscriptionId, "MIPro_Gold"));
            Assert.True(error.ContainsErrorCode("SAAS-ERR-400"));
        }

        public void SignUpCreatesAStandardAccountOnce()
        {
            var credential = SignUp("new@example.com");
            Assert.Equal(LiApiSubscriptionPlans.PlanId.Standard,
                LiApiAdminRequests.ValidateAccount("new@example.com", credential).SubscriptionInfo(IntPtr.Zero).PlanType);

            // Signing up the same email twice fails with SAAS-ERR-510 and a message that starts
            // with the already-exists text.
            var twice = Assert.Throws<LiApiOnBoardException>(() => SignUp("new@example.com"));
            Assert.True(twice.ContainsErrorCode("SAAS-ERR-510"));
            Assert.StartsWith(Resources.LiApi_OnBoard_Already_Exists_Message, twice.Message);
            // An empty serial number fails with the text of HostUser.LicenseErrorMessage.
            var noLicence = Assert.Throws<LiApiException>(() => LiApiAdminRequests.GetOnBoardResponse(new Contacts(), "", "AC", LiApiSubscriptionPlans.PlanId.Premium));
            Assert.Equal("no licence", noLicence.Message);
        }

        public void TokenGoesOnlyToTheConfiguredServer()
        {
            // A user-token request for a host other than the configured BASE_URL is refused when
            // the request is created.
            var factory = new GenericRequestFactory(new Uri("http://localhost:1/x"), new LiApiUserTokenAuthenticationHandler());
            Assert.Throws<LiApiException>(() => factory.CreateHttpWebRequest());
        }
    }
}
