/*
 * Static wrappers for the on-boarding, user and subscription calls. Each one builds a request
 * factory, hands it to CredentialManager.DefaultCredentialManager.MakeRequest, checks the status
 * code, deserializes the JSON body and turns failures into LiApiException subtypes. On-boarding,
 * user lookup and plan lookup or change authenticate with an admin token. The two
 * subscription-info calls use a user token. ValidateAccount temporarily swaps the shared user
 * credential held by LiApiUserAuthenticationHandler.LiApiUserInfo.
 */
using System;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization.Json;
using TeltaTro.MelsaNex.micm;
using TeltaTro.MelsaNex.RensaVio.Properties;

namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>
    /// Wrapper for admin-related requests.
    /// </summary>
    public class LiApiAdminRequests
    {
        /// <summary>
        /// Post an on-boarding request for the provided contact, serial, and license using the admin API end point.
        /// </summary>
        /// <param name="contactInfo">Contact information.</param>
        /// <param name="serialNumber">Serial number.</param>
        /// <param name="licenseNumber">License number.</param>
        /// <param name="planId">Plan Id.</param>
        public static OnBoardResponse GetOnBoardResponse(Contacts contactInfo, string serialNumber, string licenseNumber, 
            LiApiSubscriptionPlans.PlanId planId)
        {
            // Checked before contactInfo is touched. The message comes from the shared static user
            // info, so that object must already exist.
            if (string.IsNullOrEmpty(serialNumber) || string.IsNullOrEmpty(licenseNumber))
            {
                throw new LiApiException(LiApiUserAuthenticationHandler.LiApiUserInfo.LicenseErrorMessage);
            }

            // The caller's Contacts object is modified in place. A null contactInfo throws
            // NullReferenceException here, outside the try, so it is not wrapped.
            contactInfo.role = "SubscriptionAdmin";
            // Specific UI culture en-US gives "en" + "_US" = "en_US"; neutral culture "fr" gives
            // "fr". The neutral check is needed because RegionInfo cannot be built from a neutral
            // culture's LCID.
            var localeCountry = CultureInfo.CurrentUICulture.IsNeutralCulture ? "" :
                "_" + new RegionInfo(CultureInfo.CurrentUICulture.LCID).TwoLetterISORegionName;
            contactInfo.locale = $"{CultureInfo.CurrentUICulture.TwoLetterISOLanguageName}{localeCountry}";
            contactInfo.displayName = $"{contactInfo.firstName} {contactInfo.lastName}";

            // Any plan other than Premium, including unknown enum values, is sent as
            // "MIPro_Standard".
            var request = new OnBoardRequest
            {
                provisioningType = "OEM",
                productId = "MIPro",
                contacts = new [] { contactInfo },
                pbPlanIds = new []
                {
                    planId == LiApiSubscriptionPlans.PlanId.Premium
                        ? "MIPro_Premium"
                        : "MIPro_Standard"
                },
                productSpecificData = new []
                {
                    new ProductSpecificData {name = "SerialNumber", value = serialNumber},
                    new ProductSpecificData {name = "LicenseNumber", value = licenseNumber},
                },
                country = RegionInfo.CurrentRegion.TwoLetterISORegionName
            };
            OnBoardResponse jsonResponse;
            try
            {
                using (var webResponse = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero,
                new LiApiAdminRequestFactory(request), true))
                {
                    // Only 201 Created counts as success. 202 Accepted and any other status throw,
                    // passing the response so that its JSON error list is parsed into the
                    // exception.
                    if (webResponse.StatusCode == HttpStatusCode.Created)
                    {
                        // success
                        jsonResponse = JsonRequestFactory.GetJsonResponse<OnBoardResponse>(webResponse);
                    }
                    else if (webResponse.StatusCode == HttpStatusCode.Accepted)
                    {
                        throw new LiApiException(Resources.LiApi_OnBoard_Accept_Message, webResponse);
                    }
                    else
                    {
                        throw new LiApiException(Resources.LiApi_OnBoard_Unknown_Message, webResponse);
                    }
                }
            }
            catch (LiApiException)
            {
                // Rethrows the exceptions raised just above unchanged, so the generic catch below
                // does not replace them.
                throw;
            }
            catch (WebException webException)
            {
                 // Non-success HTTP replies and connection failures arrive here as WebException.
                 throw new LiApiOnBoardException(webException);   
            }
            catch
            {
                // Everything else, such as a deserialization failure, becomes a generic message,
                // and the original exception is not kept as inner.
                throw new LiApiException(Resources.LiApi_OnBoard_Unknown_Message);
            }

            return jsonResponse;
        }

        /// <summary>
        /// Looks up a user's details with an admin token. It returns a non-null LiApiUserInfo or
        /// throws.
        /// </summary>
        public static LiApiUserInfo GetUserInfo(string userId, bool validateSubscription = false)
        {
            LiApiUserInfo result = null;
            try
            {
                if (string.IsNullOrEmpty(userId))
                {
                    // This is thrown inside the try, so the catch-all below rewraps it as
                    // LiApiException with the unknown-user-info message.
                    throw new ArgumentException(nameof(userId));
                }
                var request = new GenericRequestFactory(LiApiUris.UserInfoUri(userId), new LiApiAdminTokenAuthenticationHandler());
                using (var webResponse = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero,
                    request, true))
                {
                    // A non-200 success status or an empty body leaves result null, which is
                    // reported after the try.
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        var userInfo =
                            JsonRequestFactory.GetJsonResponse<LiApiUserInfoDetails>(webResponse);
                        if (userInfo != null)
                        {
                            result = new LiApiUserInfo(userInfo);
                        }
                    }
                }
            }
            catch (WebException webexception)
            {
                // 404 means no user for that id. It is the only status given its own exception
                // type; all others become LiApiException.
                if ((webexception.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new LiApiUserInfoException(Resources.LiApi_Email_Not_Found);
                }
                throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, webexception);
            }
            catch (Exception exception)
            {
                throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, exception);
            }
            // Reached when the call succeeded but produced no user data.
            if (result == null)
            {
                throw new LiApiUserInfoException(Resources.LiApi_Unknown_User_Info_Error);
            }
            // This runs outside the try, so any exception from the subscription lookup propagates
            // unwrapped. Its result is discarded, so the call serves only to let such a failure
            // surface.
            if (validateSubscription)
            {
                result.SubscriptionInfo(IntPtr.Zero);
            }
            return result;
        }

        /// <summary>
        /// Needs two requests in sequence, both with a user token: statistics first, then
        /// subscription details. Both must return 200 with a body before a LiApiSubscriptionInfo is
        /// built.
        /// </summary>
        public static LiApiSubscriptionInfo GetSubscriptionInfo(IntPtr parentWindow, string subscriptionId)
        {
            LiApiSubscriptionInfo liApiSubscriptionInfo;
            LiApiSubscriptionStatistics stats = null;
            LiApiSubscriptions subs = null;
            try
            {
                if (string.IsNullOrEmpty(subscriptionId))
                {
                    // Caught by the last catch and rewrapped as LiApiException with the
                    // unknown-subscription-info message.
                    throw new ArgumentException(nameof(subscriptionId));
                }
                var request = new GenericRequestFactory(LiApiUris.SubscriptionStatsUri(subscriptionId), new LiApiUserTokenAuthenticationHandler());
                using (var webResponse = CredentialManager.DefaultCredentialManager.MakeRequest(parentWindow,
                    request, true))
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        stats =
                            JsonRequestFactory.GetJsonResponse<LiApiSubscriptionStatistics>(webResponse);
                    }
                }

                // A non-200 success status or an empty body stops here, before the second request
                // is sent.
                if (stats == null)
                {
                    throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
                }

                var subsRequest = new GenericRequestFactory(LiApiUris.SubscriptionInfoUri(subscriptionId), new LiApiUserTokenAuthenticationHandler());
                using (var webResponse = CredentialManager.DefaultCredentialManager.MakeRequest(parentWindow,
                    subsRequest, true))
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        subs =
                            JsonRequestFactory.GetJsonResponse<LiApiSubscriptions>(webResponse);
                    }
                }
                if (subs == null)
                {
                    throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
                }
                liApiSubscriptionInfo = new LiApiSubscriptionInfo(subscriptionId, stats, subs);
            }
            catch (LiApiException)
            {
                // Keeps the two "no data" exceptions thrown above from being rewrapped by the
                // catch-all.
                throw;
            }
            catch (WebException webException)
            {
                var response = webException.Response as HttpWebResponse;
                // 401 maps to bad credentials and 404 maps to a credentials/email mismatch. Any
                // other status, or no response at all, becomes a generic LiApiException.
                if (response?.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new LiApiBadCredentialsException(Resources.LiApi_Bad_Credentials);
                }
                if (response?.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new LiApiSubscriptionInfoException(Resources.LiApi_Credentials_And_Email_Dont_Match);
                }
                throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error, webException);
            }
            catch (Exception exception)
            {
                throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error, exception);
            }

            return liApiSubscriptionInfo;
        }

        /// <summary>
        /// Reads the plan of a subscription with an admin token. It returns non-null or throws,
        /// mapping 404 the same way as GetSubscriptionInfo.
        /// </summary>
        public static LiApiSubscriptionPlanInfo GetSubscriptionPlan(string subscriptionId)
        {
            LiApiSubscriptionPlanInfo result = null;
            try
            {
                if (string.IsNullOrEmpty(subscriptionId))
                {
                    throw new ArgumentException(nameof(subscriptionId));
                }
                var request = new GenericRequestFactory(LiApiUris.SubscriptionPlanUri(subscriptionId), new LiApiAdminTokenAuthenticationHandler());
                using (var webResponse = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero,
                    request, true))
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        result =
                            JsonRequestFactory.GetJsonResponse<LiApiSubscriptionPlanInfo>(webResponse);
                    }
                }
            }
            catch (WebException webexception)
            {
                if ((webexception.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new LiApiSubscriptionInfoException(Resources.LiApi_Credentials_And_Email_Dont_Match);
                }
                throw new LiApiException(Resources.LiApi_Unknown_Subscription_Plan_Error, webexception);
            }
            catch (Exception exception)
            {
                throw new LiApiException(Resources.LiApi_Unknown_Subscription_Plan_Error, exception);
            }
            // A success status other than 200, or an empty body, is reported as a
            // LiApiSubscriptionInfoException.
            if (result == null)
            {
                throw new LiApiSubscriptionInfoException(Resources.LiApi_Unknown_Subscription_Plan_Error);
            }

            return result;
        }

        /// <summary>
        /// Sends a PUT that replaces the subscription's plans with the single given plan id.
        /// </summary>
        public static void ChangeSubscriptionPlan(string subscriptionId, string plan)
        {
            try
            {
                if (string.IsNullOrEmpty(subscriptionId))
                {
                    throw new ArgumentException(nameof(subscriptionId));
                }
                if (string.IsNullOrEmpty(plan))
                {
                    throw new ArgumentException(nameof(plan));
                }

                var request = new LiApiChangeSubscriptionRequest
                {
                    ProvisioningType = "OEM",
                    PbPlanIds = new [] { plan }
                };
                var factory = new JsonRequestFactory(LiApiUris.ChangeSubscriptionUri(subscriptionId), request, new LiApiAdminTokenAuthenticationHandler(), "PUT");

                using (var webResponse = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero,
                    factory, true))
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        var response =
                            JsonRequestFactory.GetJsonResponse<LiApiSubscriptionChangeResponse>(webResponse);
                        // Only an explicit Success of false fails. A null Success, or a success
                        // status other than 200, returns normally. A null response throws
                        // NullReferenceException, which the catch-all turns into
                        // LiApiSubscriptionUpgradeException. The LiApiException thrown here is
                        // rewrapped the same way.
                        if (response.Success != null && !response.Success.Value)
                        {
                            throw new LiApiException(Resources.LiApi_Change_Subscription_Error);
                        }
                    }
                }
            }
            catch (WebException webexception)
            {
                // Will generate a SAAS-ERR-1011 exception if the older plan upgrades after updating
                var liApiException = new LiApiSubscriptionUpgradeException(Resources.LiApi_Change_Subscription_Error, webexception);
                // The wrapper is built first so that its parsed error list can be searched. When
                // the code is present, the exception is dropped and the method returns as if it
                // had succeeded.
                if (!liApiException.ContainsErrorCode("SAAS-ERR-1011"))
                {
                    throw liApiException;
                }
            }
            catch (Exception exception)
            {
                throw new LiApiSubscriptionUpgradeException(Resources.LiApi_Change_Subscription_Error, exception);
            }
        }


        /// <summary>
        /// Checks three things in order: that the email names a known user, that the credentials
        /// can obtain a token, and that the subscription lookup succeeds while those credentials
        /// are the shared user credential.
        /// </summary>
        public static LiApiUserInfo ValidateAccount(string email, LiApiNetworkCredential credentials)
        {
            LiApiUserInfo userInfo;
            // Saved so that the previous shared credential can be restored if the subscription
            // lookup fails.
            var credCache = LiApiUserAuthenticationHandler.LiApiUserInfo.Credential;
            var changeCreds = false;
            try
            {
                userInfo = GetUserInfo(email);
                if (LiApiAuthenticationHandler.ValidateCredentials(credentials))
                {
                    // Installs the candidate credentials in the static user info that other
                    // requests share.
                    LiApiUserAuthenticationHandler.LiApiUserInfo.Credential = credentials;
                    changeCreds = true;
                    var unused = userInfo.SubscriptionId(IntPtr.Zero);
                    // Reset only after the lookup succeeds. On success the new credentials stay
                    // installed; if the lookup throws, the finally block restores credCache.
                    changeCreds = false;
                }
                else
                {
                    // ValidateCredentials returns false only for a 401. Other failures already
                    // threw LiApiException, so the shared credential is unchanged on every path
                    // that reaches here.
                    throw new LiApiBadCredentialsException(Resources.LiApi_Bad_Credentials);
                }
            }
            finally
            {
                if (changeCreds)
                {
                    LiApiUserAuthenticationHandler.LiApiUserInfo.Credential = credCache;
                }
            }

            return userInfo;
        }

    }
}
