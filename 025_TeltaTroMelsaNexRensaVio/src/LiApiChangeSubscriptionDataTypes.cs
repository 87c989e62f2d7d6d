/*
 * JSON data contracts for changing a subscription. The request carries a provisioning type, plan
 * ids, an optional contract term and payment entries; each payment entry nests card details and a
 * billing address. The response carries a process id, a success flag and debug timings, nested as
 * debug info, then process information, then task information. Each DataMember Name gives the
 * exact JSON key, so renaming a C# field leaves the wire format unchanged, while editing a Name
 * changes it.
 */
using System;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

#pragma warning disable CS0618 // Type or member is obsolete
namespace TeltaTro.MelsaNex.RensaVio
{
    [DataContract]
    public class LiApiChangeSubscriptionRequest
    {
        [DataMember(Name = "provisioningType")]
        public string ProvisioningType;

        [DataMember(Name = "pbPlanIds")]
        public string[] PbPlanIds;

        /// <summary>
        /// An array, so one request can carry several payment entries, each of which may hold card
        /// details in CcInfo.
        /// </summary>
        [DataMember(Name = "paymentInfo")]
        public LiApiPaymentInfo[] PaymentInfo;

        /// <summary>
        /// Nullable so a request can leave the contract term unset instead of carrying zero.
        /// </summary>
        [DataMember(Name = "contractTermInMonths")]
        public int? ContractTermInMonths;

    }

    [DataContract]
    public class LiApiPaymentInfo
    {
        [DataMember(Name = "paymentType")]
        public string PaymentType;

        [DataMember(Name = "paymentKey")]
        public string PaymentKey;

        [DataMember(Name = "ccInfo")]
        public LiApiCcInfo CcInfo;
    }

    [DataContract]
    public class LiApiCcInfo
    {
        [DataMember(Name = "paymentCardType")]
        public string PaymentCardType;

        [DataMember(Name = "paymentAccountNumber")]
        public string PaymentAccountNumber;

        [DataMember(Name = "paymentExpirationDate")]
        public string PaymentExpirationDate;

        [DataMember(Name = "ccAddress")]
        public LiApiCcAddress CcAddress;
    }

    [DataContract]
    public class LiApiCcAddress
    {
        [DataMember(Name = "addressLine1")]
        public string AddressLine1;

        [DataMember(Name = "addressLine2")]
        public string AddressLine2;

        [DataMember(Name = "city")]
        public string City;

        [DataMember(Name = "stateOrProvince")]
        public string StateOrProvince;

        [DataMember(Name = "country")]
        public string Country;

        [DataMember(Name = "postalCode")]
        public string PostalCode;
    }

    [DataContract]
    public class LiApiSubscriptionChangeResponse
    {
        [DataMember(Name = "processId")]
        public string ProcessId;

        /// <summary>
        /// Nullable bool: if the response has no success key the field stays null, which is
        /// distinct from an explicit false.
        /// </summary>
        [DataMember(Name = "success")]
        public bool? Success;

        [DataMember(Name = "debugInfo")]
        public LiApiDebugInfo[] DebugInfo;
        
    }

    [DataContract]
    public class LiApiDebugInfo
    {
        [DataMember(Name = "processId")]
        public string ProcessId;

        /// <summary>
        /// Durations arrive as strings rather than numbers, so any arithmetic on them needs parsing
        /// first; these keys end in upper-case MS while the C# names do not.
        /// </summary>
        [DataMember(Name = "totalDurationMS")]
        public string TotalDurationMs;

        [DataMember(Name = "workFlowDurationMS")]
        public string WorkFlowDurationMs;

        [DataMember(Name = "processInformations")]
        public LiApiProcessInformation[] ProcessInformations;
    }

    [DataContract]
    public class LiApiProcessInformation
    {
        [DataMember(Name = "id")]
        public string Id;

        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "durationInMs")]
        public string DurationInMs;

        [DataMember(Name = "taskInformation")]
        public LiApiTaskInformation[] TaskInformation;
    }

    [DataContract]
    public class LiApiTaskInformation
    {
        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "success")]
        public bool? Success;

        [DataMember(Name = "statusCode")]
        public string StatusCode;

        [DataMember(Name = "taskDurationMs")]
        public string TaskDurationMs;
    }
}
