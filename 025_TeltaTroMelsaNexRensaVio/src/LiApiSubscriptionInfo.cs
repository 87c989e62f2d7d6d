/*
 * Data contracts for subscription usage statistics, for subscription details with rate plan,
 * credentials and attributes, and for subscription plan lists. LiApiSubscriptionInfo joins a
 * subscription id, its statistics and its details into one object. Its constructor validates its
 * inputs and, for the MIPro product, makes an extra plan request to classify PlanType; any failure
 * there is rethrown as one LiApiException. The getters derive credit counts and quota-period dates
 * from the stored data on each read, and throw when a needed value is missing rather than
 * returning defaults.
 */
using TeltaTro.MelsaNex.RensaVio.Properties;
using System;
using System.Runtime.Serialization;

#pragma warning disable CS0618 // Type or member is obsolete
namespace TeltaTro.MelsaNex.RensaVio
{
    [DataContract]
    public class LiApiSubscriptionStatistics
    {
        [DataMember(Name = "quota")]
        public int? Quota;

        [DataMember(Name = "quotaPeriod")]
        public string QuotaPeriod;

        [DataMember(Name = "totalPointsUsed")]
        public int? TotalPointsUsed;

        [DataMember(Name = "totalCallCount")]
        public int? TotalCallCount;

        [DataMember(Name = "fromDate")]
        public long? FromDate;

        [DataMember(Name = "toDate")]
        public long? ToDate;

        [DataMember(Name = "usageDetails")]
        public LiApiSubscriptionUsageDetails[] UsageDetails;
    }

    [DataContract]
    public class LiApiSubscriptionUsageDetails
    {
        [DataMember(Name = "productName")]
        public string ProductName;

        [DataMember(Name = "productId")]
        public string ProductId;

        [DataMember(Name = "billableUsage")]
        public int? BillableUsage;

        [DataMember(Name = "pointsUsage")]
        public int? PointsUsage;
    }

    [DataContract]
    public class LiApiSubscriptions
    {
        [DataMember(Name = "apimSubscriptions")]
        public LiApiSubscriptionDetails[] Subscriptions;
    }

    [DataContract]
    public class LiApiSubscriptionDetails
    {
        [DataMember(Name = "productId")]
        public string ProductId;

        [DataMember(Name = "isSandboxSubscription")]
        public bool? IsSandboxSubscription;

        [DataMember(Name = "apimSubscriptionId")]
        public string ApimSubscriptionId;

        [DataMember(Name = "apimPackageId")]
        public string ApimPackageId;

        [DataMember(Name = "startDate")]
        public long? StartDate;

        [DataMember(Name = "endDate")]
        public long? EndDate;

        /// <summary>
        /// Read by GetDateTime as milliseconds since the Unix epoch in UTC; null makes
        /// NextQuotaPeriodStartDate and TimeUntilNextQuotaPeriod throw.
        /// </summary>
        [DataMember(Name = "nextQuotaPeriodStartDate")]
        public long? NextQuotaPeriodStartDate;

        [DataMember(Name = "subscriptionState")]
        public string SubscriptionState;

        [DataMember(Name = "ratePlanDetail")]
        public LiApiRatePlanDetails RatePlanDetails;

        [DataMember(Name = "credentials")]
        public LiApiSubscriptionCredentials Credentials;

        [DataMember(Name = "attributes")]
        public LiApiSubscriptionAttributes[] Attributes;
    }

    [DataContract]
    public class LiApiRatePlanDetails
    {
        [DataMember(Name = "quota")]
        public int? Quota;

        [DataMember(Name = "ratePlanId")]
        public string RatePlanId;

        [DataMember(Name = "ratePlanName")]
        public string RatePlanName;
    }

    [DataContract]
    public class LiApiSubscriptionCredentials
    {
        [DataMember(Name = "clientId")]
        public string ClientId;

        [DataMember(Name = "secret")]
        public string Secret;
    }

    [DataContract]
    public class LiApiSubscriptionAttributes
    {
        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "value")]
        public string Value;
    }

    [DataContract]
    public class LiApiSubscriptionPlanInfo
    {
        [DataMember(Name = "subscriptionId")]
        public string SubscriptionId;

        [DataMember(Name = "productId")]
        public string ProductId;

        [DataMember(Name = "status")]
        public string Status;

        [DataMember(Name = "plans")]
        public LiApiPlanInfo[] Plans;
    }

    [DataContract]
    public class LiApiPlanInfo
    {
        [DataMember(Name = "planId")]
        public string PlanId;
    }

    public class LiApiSubscriptionInfo
    {
        /// <summary>
        /// Every failure inside is caught and rethrown as a LiApiException with the generic
        /// subscription-info message and the original as inner exception. That includes the
        /// argument checks, a null or empty Subscriptions array read at index 0, and an error from
        /// the plan request.
        /// </summary>
        internal LiApiSubscriptionInfo(string subscriptionId, LiApiSubscriptionStatistics stats, LiApiSubscriptions details)
        {
            try
            {
                if (string.IsNullOrEmpty(subscriptionId))
                    throw new ArgumentException(string.Empty, nameof(subscriptionId));

                if (stats == null)
                    throw new ArgumentNullException(nameof(stats));

                if (details == null)
                    throw new ArgumentNullException(nameof(details));

                this.SubscriptionId = subscriptionId;
                this.Stats = stats;
                this.Details = details;
                // Other is the default and stays unless the product and the first plan id match
                // below.
                this.PlanType = LiApiSubscriptionPlans.PlanId.Other;

                // Only the first subscription entry is examined; any other product skips the extra
                // plan request.
                if (string.Equals(this.Details.Subscriptions[0].ProductId, "MIPro"))
                {
                    var spi = LiApiAdminRequests.GetSubscriptionPlan(subscriptionId);
                    // Only the first plan of the plan response decides the type; an id other than
                    // the two checked leaves PlanType as Other.
                    if (string.Equals(spi.Plans[0].PlanId, "MIPro_Standard"))
                    {
                        this.PlanType = LiApiSubscriptionPlans.PlanId.Standard;
                    }
                    else if (string.Equals(spi.Plans[0].PlanId, "MIPro_Premium"))
                    {
                        this.PlanType = LiApiSubscriptionPlans.PlanId.Premium;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error, ex);
            }
        }

        /// <summary>
        /// The number of API call credits the current subscription is limited to for the duration of the current period
        /// </summary>
        public int CreditQuota
        {
            get
            {
                // A null quota throws LiApiUserInfoException here, so callers catching by type
                // need that type for this getter.
                if (this.Stats.Quota == null)
                    throw new LiApiUserInfoException(Resources.LiApi_Unknown_Subscription_Info_Error);
                return this.Stats.Quota.Value;
            }
        }

        /// <summary>
        /// The number of API call credits that have been used in the current subscription period
        /// </summary>
        public int CreditsUsed
        {
            get
            {
                if (this.Stats.TotalPointsUsed == null)
                    throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
                return this.Stats.TotalPointsUsed.Value;
            }
        }

        /// <summary>
        /// The number of API call credits that the current subscription has remaining for the duration of the current period
        /// </summary>
        public int CreditsRemaining
        {
            get
            {
                // Both values are needed; if either is null the subtraction is not attempted.
                if (this.Stats.Quota == null || this.Stats.TotalPointsUsed == null)
                    throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
                // Example: a quota of 1000 with 250 points used gives 750; usage above quota, such
                // as 1200 used, gives -200.
                return (int)(this.Stats.Quota - this.Stats.TotalPointsUsed);
            }
        }

        /// <summary>
        /// The start date of the next subscription period
        /// </summary>
        public string NextQuotaPeriodStartDate
        {
            // Formats the first subscription's next period start through GetDate.
            get { return GetDate(Details.Subscriptions[0].NextQuotaPeriodStartDate); }
        }

        /// <summary>
        /// The amount of time remaining until the start of the next subscription period
        /// </summary>
        public TimeSpan TimeUntilNextQuotaPeriod
        {
            get
            {
                // Can be negative once the start date has passed; comparing with UtcNow matches
                // the UTC kind that GetDateTime produces.
                return GetDateTime(Details.Subscriptions[0].NextQuotaPeriodStartDate).Subtract(DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Uses the current culture's long date pattern, so the text differs by locale.
        /// </summary>
        private static string GetDate(long? utcDate)
        {
            return GetDateTime(utcDate).ToString("D", System.Globalization.CultureInfo.CurrentCulture);
        }

        private static DateTime GetDateTime(long? utcDate)
        {
            // Null means the service gave no date, so this throws instead of inventing one.
            if (utcDate == null) throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);

            // The epoch is built with unspecified kind, but only its tick count is used, so the
            // result's kind comes from the constructor below.
            var utcRef = new DateTime(1970, 1, 1);
            var ticks = utcRef.Ticks;

            // Each millisecond is 10,000 ticks, added to the epoch's tick count: a value of
            // 86,400,000 gives 864,000,000,000 ticks, one day after the epoch, marked as UTC.
            return new DateTime(utcDate.Value * 10000 + ticks, DateTimeKind.Utc);
        }

        /// <summary>
        /// The id of this API subscription
        /// </summary>
        public string SubscriptionId { get; private set; }

        /// <summary>
        /// Additional statistics about the API subscription
        /// </summary>
        public LiApiSubscriptionStatistics Stats { get; }

        /// <summary>
        /// Detailed subscription information
        /// </summary>
        public LiApiSubscriptions Details { get; }

        /// <summary>
        /// The subscription plan
        /// </summary>
        public LiApiSubscriptionPlans.PlanId PlanType { get;  }
    }
}
