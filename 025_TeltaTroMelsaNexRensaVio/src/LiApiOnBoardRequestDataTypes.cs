/*
 * Data contracts for the onboarding call. OnBoardRequest gathers the provisioning type, product,
 * contacts (with nested credentials, recovery question and address), plan ids and product-specific
 * name/value pairs. OnBoardResponse returns the created users, the subscription with its platform
 * credentials, the payment account credit lines and debug timings. No DataMember here sets a Name,
 * so each field name is its own wire key, which is why the names mix lower, camel and capitalised
 * case; renaming any field changes the serialized key.
 */
using System;
using System.Runtime.Serialization;

#pragma warning disable CS0618 // Type or member is obsolete
namespace TeltaTro.MelsaNex.RensaVio
{
    [DataContract]
    public class OnBoardRequest
    {
        [DataMember]
        public string provisioningType;
        [DataMember]
        public string productId;
        [DataMember]
        public Contacts[] contacts;
        [DataMember]
        public string enterpriseScope;
        /// <summary>
        /// Nullable int, so leaving it unset keeps it null rather than zero.
        /// </summary>
        [DataMember]
        public int? contractTermInMonths; // Optional
        [DataMember]
        public string[] pbPlanIds;
        [DataMember]
        public ProductSpecificData[] productSpecificData;
        /// <summary>
        /// These four fields are typed as plain strings, whereas the change-subscription request
        /// types its payment info as an array of objects.
        /// </summary>
        [DataMember]
        public string creditParameters;
        [DataMember]
        public string paymentInfo;
        [DataMember]
        public string supplementalFields;
        [DataMember]
        public string provisioningParams;
        [DataMember]
        public string country;
    }

    [DataContract(Name = "contacts")]
    public class Contacts
    {
        [DataMember]
        public string role;
        [DataMember]
        public string email;
        [DataMember]
        public string firstName;
        [DataMember]
        public string lastName;
        [DataMember]
        public string middleInitial;
        [DataMember]
        public string title;
        [DataMember]
        public string displayName;
        /// <summary>
        /// The DataMember sits on this property, not on the backing field, so both assignment in
        /// code and deserialization pass through the setter, which replaces every hyphen with an
        /// underscore: "en-US" becomes "en_US", and null stays null.
        /// </summary>
        [DataMember]
        public string locale
        {
            get
            {
                return _locale;
            }
            set
            {
                _locale = value?.Replace('-', '_');
            }
        }
        private string _locale;
        [DataMember]
        public string companyName;
        [DataMember]
        public string companyName2;
        [DataMember]
        public string phone;
        [DataMember]
        public Credentials credentials;
        [DataMember]
        public ContactAddress contactAddress;
    }

    [DataContract(Name = "contactAddress")]
    public class ContactAddress
    {
        [DataMember]
        public string addressLine1;
        [DataMember]
        public string addressLine2;
        [DataMember]
        public string city;
        [DataMember]
        public string stateOrProvince;
        [DataMember]
        public string country;
        [DataMember]
        public string postalCode;
    }

    [DataContract(Name = "productSpecificData")]
    public class ProductSpecificData
    {
        [DataMember]
        public string name;
        [DataMember]
        public string value;
    }

    [DataContract(Name = "credentials")]
    public class Credentials
    {
        [DataMember]
        public string password;
        /// <summary>
        /// The field name recovery_question, underscore included, is the serialized key.
        /// </summary>
        [DataMember]
        public RecoveryQuestion recovery_question;
    }

    [DataContract(Name = "recovery_question")]
    public class RecoveryQuestion
    {
        [DataMember]
        public string question;
        [DataMember]
        public string answer;
    }

    [DataContract]
    public class OnBoardResponse
    {
        [DataMember]
        public string processId;
        [DataMember]
        public UserInfo[] userInfo;
        [DataMember]
        public string shipToBpn;
        [DataMember]
        public Subscription subscription;
        /// <summary>
        /// The type and field name, with their repeated letters, form the wire key, so changing the
        /// spelling changes the key the value binds to.
        /// </summary>
        [DataMember]
        public PbPaymentAcccountInfo pbPaymentAcccountInfo;
        [DataMember]
        public DebugInfo debugInfo;
        /// <summary>
        /// Nullable ints, so absent durations stay null; the nested DebugInfo holds its durations
        /// as strings instead.
        /// </summary>
        [DataMember]
        public int? durationInMs; 
        [DataMember]
        public int? workFlowDurationInMs; 
    }

    [DataContract(Name = "userInfo")]
    public class UserInfo
    {
        [DataMember]
        public string idpAccountId;
        [DataMember]
        public string userId;
        [DataMember]
        public string username;
    }

    [DataContract(Name = "apimPlatformCredentials")]
    public class ApimPlatformCredentials
    {
        [DataMember]
        public string clientId;
        [DataMember]
        public string secret;
    }

    [DataContract(Name = "subscription")]
    public class Subscription
    {
        [DataMember]
        public string subscriptionId;
        [DataMember]
        public string productId;
        [DataMember]
        public ApimPlatformCredentials apimPlatformCredentials;
    }

    [DataContract(Name = "pbPaymentAcccountInfo")]
    public class PbPaymentAcccountInfo
    {
        [DataMember]
        public string paymentKey;
        [DataMember]
        public int? availableSecuredCreditline;
        [DataMember]
        public int? availableUnsecuredCreditline;
        [DataMember]
        public int? fullSecuredCreditline;
        [DataMember]
        public int? fullUnsecuredCreditline;
    }

    [DataContract(Name = "debugInfo")]
    public class DebugInfo
    {
        [DataMember]
        public string processId;
        [DataMember]
        public string totalDurationMs;
        [DataMember]
        public string workFlowDurationMS;
        /// <summary>
        /// The capitalised member name is its key, "ProcessInformation", unlike the camel-case keys
        /// around it.
        /// </summary>
        [DataMember]
        public ProcessInformation[] ProcessInformation;
    }

    [DataContract(Name = "ProcessInformation")]
    public class ProcessInformation
    {
        [DataMember]
        public string id;
        [DataMember]
        public string name;
        [DataMember]
        public string durationInMs;
        [DataMember]
        public TaskInformation[] taskInformation;
    }

    [DataContract(Name = "taskInformation")]
    public class TaskInformation
    {
        [DataMember]
        public string name;
        /// <summary>
        /// A plain bool, so a task whose response lacks success reads as false;
        /// LiApiTaskInformation in the change-subscription types uses bool? for the same key.
        /// </summary>
        [DataMember]
        public bool success;
        [DataMember]
        public string statusCode;
        [DataMember]
        public string taskDurationMs;
    }
}
