// Stand-in for the location web API's sign-in and billing service that 025 RensaVio calls: client-credential
// tokens, users, subscriptions, usage, plan change and sign-up. Plain http on 127.0.0.1; accounts live in memory.
// Every account is on the standard (unpaid) plan unless a caller's own sign-up or plan change asks for another.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace LiApiServer
{
    public class LiApiStandIn : IDisposable
    {
        public const string StandardPlan = "MIPro_Standard", PremiumPlan = "MIPro_Premium";
        private const string Api = "/saase2e/services/v2/";

        public class Account
        {
            public string Email, FirstName, LastName, Company, UserId, SubscriptionId, ClientId, Secret, Plan;
            public int CreditsUsed;
            /// <summary>
            /// PeriodStart is fixed when the account is made, and CreditsUsed is never reset. So,
            /// unlike the monthly quota period that the replies announce, usage in this stub keeps
            /// counting across months for as long as the server runs.
            /// </summary>
            public DateTime PeriodStart = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1, 0, 0, 0, DateTimeKind.Utc);
            public int Quota => Plan == PremiumPlan ? 10000 : 1000;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        private readonly string _adminKey, _adminSecret;
        // token -> account, or null for the admin
        private readonly Dictionary<string, Account> _tokens = new Dictionary<string, Account>();
        private readonly object _lock = new object();

        public List<Account> Accounts { get; } = new List<Account>();
        /// <summary>"status METHOD path" of each request, in order.</summary>
        public List<string> Log { get; } = new List<string>();
        public Uri BaseUri { get; }

        public LiApiStandIn(string adminKey, string adminSecret, int port = 0)
        {
            _adminKey = adminKey;
            _adminSecret = adminSecret;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUri = new Uri($"http://127.0.0.1:{port}");
            _listener.Prefixes.Add(BaseUri.ToString());
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Close();

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                var request = context.Request;
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                int status;
                object reply;
                lock (_lock)
                {
                    try { (status, reply) = Handle(request, body); }
                    catch (Exception e) { status = 400; reply = Errors("SAAS-ERR-400", e.Message); }
                    Log.Add($"{status} {request.HttpMethod} {request.Url.AbsolutePath}");
                }
                var bytes = Encoding.UTF8.GetBytes(_json.Serialize(reply));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static readonly (int, object) NotFound = (404, Errors("404", "Not found")),
            Forbidden = (403, Errors("403", "Not allowed for this token"));

        private static object Errors(string code, string description) =>
            new { errors = new[] { new { errorCode = code, errorDescription = description } } };

        private (int, object) Handle(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath;
            var auth = request.Headers["Authorization"] ?? "";
            if (path == "/oauth/token" && request.HttpMethod == "POST")
                return Token(auth, body);

            Account caller = null;
            if (!auth.StartsWith("Bearer ") || !_tokens.TryGetValue(auth.Substring(7), out caller))
                return (401, Errors("401", "Missing or invalid access token"));
            var isAdmin = caller == null;
            if (path.Contains("/geocode-service/") && !isAdmin && request.HttpMethod == "POST")
                return Geocode(caller);
            if (!path.StartsWith(Api)) return NotFound;
            var parts = path.Substring(Api.Length).Split('/');

            if (parts[0] == "users" && parts.Length == 2 && request.HttpMethod == "GET")
                return isAdmin ? User(Uri.UnescapeDataString(parts[1])) : Forbidden;
            if (parts[0] != "subscriptions") return NotFound;
            if (parts.Length == 1 && request.HttpMethod == "POST")
                return isAdmin ? SignUp(body) : Forbidden;

            var account = Accounts.FirstOrDefault(a => a.SubscriptionId == parts[1]);
            // a user token reaches only its own subscription
            if (account == null || !isAdmin && account != caller)
                return (404, Errors("SAAS-ERR-404", "Subscription not found"));
            var rest = string.Join("/", parts.Skip(2));
            if (rest == "apimPlatform/live/stats" && request.HttpMethod == "GET")
            {
                return (200, new
                {
                    quota = account.Quota, quotaPeriod = "MONTHLY", totalPointsUsed = account.CreditsUsed,
                    totalCallCount = account.CreditsUsed, fromDate = Ms(account.PeriodStart),
                    toDate = Ms(account.PeriodStart.AddMonths(1)), usageDetails = new object[0]
                });
            }
            if (rest == "apimPlatform" && request.HttpMethod == "GET")
            {
                return (200, new
                {
                    apimSubscriptions = new[]
                    {
                        new
                        {
                            productId = "MIPro", isSandboxSubscription = false, apimSubscriptionId = account.SubscriptionId,
                            startDate = Ms(account.PeriodStart), nextQuotaPeriodStartDate = Ms(account.PeriodStart.AddMonths(1)),
                            subscriptionState = "ACTIVE",
                            ratePlanDetail = new { quota = account.Quota, ratePlanId = account.Plan, ratePlanName = account.Plan },
                            credentials = new { clientId = account.ClientId, secret = account.Secret }
                        }
                    }
                });
            }
            if (!isAdmin) return Forbidden;
            if (rest == "" && request.HttpMethod == "GET")
            {
                return (200, new { subscriptionId = account.SubscriptionId, productId = "MIPro", status = "ACTIVE", plans = new[] { new { planId = account.Plan } } });
            }
            if (rest == "plans" && request.HttpMethod == "PUT")
            {
                var plan = (((IDictionary<string, object>)_json.DeserializeObject(body))["pbPlanIds"] as IList)?.OfType<string>().FirstOrDefault();
                if (plan != StandardPlan && plan != PremiumPlan)
                {
                    return (400, Errors("SAAS-ERR-400", "Unknown plan " + plan));
                }
                if (plan == account.Plan)
                {
                    return (400, Errors("SAAS-ERR-1011", "The subscription already has this plan"));
                }
                account.Plan = plan;
                return (200, new { processId = Guid.NewGuid().ToString(), success = true });
            }
            return NotFound;
        }

        private (int, object) Token(string auth, string body)
        {
            var refused = (401, Errors("401", "Invalid client credentials"));
            if (!auth.StartsWith("Basic ") || body != "grant_type=client_credentials") return refused;
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(new[] { ':' }, 2);
            Account account = null;
            if (!(pair[0] == _adminKey && pair[1] == _adminSecret))
            {
                account = Accounts.FirstOrDefault(a => a.ClientId == pair[0] && a.Secret == pair[1]);
                if (account == null) return refused;
            }
            var token = Guid.NewGuid().ToString("N");
            // The reply announces an expiry of 35999 seconds, but this stub never removes a token
            // from _tokens. Every token it issues therefore stays valid for as long as the server
            // runs.
            _tokens[token] = account;
            return (200, new { access_token = token, tokenType = "BearerToken", issuedAt = Ms(DateTime.UtcNow).ToString(), expiresIn = "35999", clientID = pair[0] });
        }

        private (int, object) User(string email)
        {
            var account = Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
            if (account == null) return (404, Errors("SAAS-ERR-404", "User not found"));
            return (200, new
            {
                user = new { userId = account.UserId, username = account.Email, firstName = account.FirstName, lastName = account.LastName, email = account.Email, administrator = false, status = "ACTIVE" },
                shipToBpns = new string[0], paymentKeys = new string[0],
                subscriptions = new[] { new { subscriptionId = account.SubscriptionId, productId = "MIPro", status = "ACTIVE", roles = new[] { "SubscriptionAdmin" }, plans = new[] { new { planId = account.Plan } } } }
            });
        }

        private (int, object) SignUp(string body)
        {
            var request = (IDictionary<string, object>)_json.DeserializeObject(body);
            var contact = (IDictionary<string, object>)((IList)request["contacts"])[0];
            var email = contact["email"] as string;
            var data = ((IList)request["productSpecificData"]).OfType<IDictionary<string, object>>().ToDictionary(d => (string)d["name"], d => d["value"] as string);
            if (string.IsNullOrEmpty(email) || !data.TryGetValue("SerialNumber", out var serial) || string.IsNullOrEmpty(serial))
            {
                return (400, Errors("SAAS-ERR-400", "The e-mail address and serial number are required"));
            }
            if (Accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
            {
                return (400, Errors("SAAS-ERR-510", "A user with this e-mail address already exists"));
            }
            var plan = ((IList)request["pbPlanIds"]).OfType<string>().FirstOrDefault() == PremiumPlan ? PremiumPlan : StandardPlan;
            var account = new Account
            {
                Email = email, FirstName = contact["firstName"] as string, LastName = contact["lastName"] as string,
                Company = contact["companyName"] as string, UserId = Guid.NewGuid().ToString(), SubscriptionId = Guid.NewGuid().ToString(),
                ClientId = Guid.NewGuid().ToString("N"), Secret = Guid.NewGuid().ToString("N").Substring(0, 16), Plan = plan
            };
            Accounts.Add(account);
            return (201, new
            {
                processId = Guid.NewGuid().ToString(),
                userInfo = new[] { new { userId = account.UserId, username = account.Email } },
                subscription = new { subscriptionId = account.SubscriptionId, productId = "MIPro", apimPlatformCredentials = new { clientId = account.ClientId, secret = account.Secret } }
            });
        }

        /// <summary>Each geocode call costs one credit; none is served past the quota. No candidates are given back.</summary>
        private (int, object) Geocode(Account account)
        {
            if (account.CreditsUsed >= account.Quota)
            {
                return (403, Errors("PB-APIM-ERR-0404", "The credits of this period are used up"));
            }
            account.CreditsUsed++;
            return (200, new { responses = new object[0] });
        }

        private static long Ms(DateTime utc) => (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

        /// <summary>LiApiServer [port adminKey adminSecret]: serves until Enter is pressed.</summary>
        public static void Main(string[] args)
        {
            using (var server = new LiApiStandIn(args.Length > 1 ? args[1] : "admin", args.Length > 2 ? args[2] : "admin-secret",
                       args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine($"Listening on {server.BaseUri} (set BASE_URL to it)");
                Console.ReadLine();
            }
        }
    }
}
