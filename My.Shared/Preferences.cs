// Paperless, privacy, reminder and communication preferences, and e-delivery (DocuSign) DTOs.

using My.Shared.Infrastructure;

namespace My.Shared.Models
{
    /// <summary>
    /// One client processing option, identified by OptionCode ("EBIL" paperless billing, "EBRN"
    /// paperless reminder, "PRIV" privacy).
    /// </summary>
    public class ClientProcessingOption
    {
        public string ClientId { get; set; }
        public bool OptedIn { get; set; }
        public string OptedValue { get; set; }
        public string OptionCode { get; set; }
    }

    /// <summary>
    /// A communication (alert) preference; the request and the result of GetAllCommunicationOptions.
    /// </summary>
    public class CommunicationProcessingOption
    {
        public string ClientId { get; set; }
        public string UserId { get; set; }
        public CommunicationTypeEnum CommunicationType { get; set; }
        public string CommunicationTypeValue { get; set; }
        public CommunicationChannelEnum CommunicationChannel { get; set; }
        public CommunicationOptInEnum OptIn { get; set; }
        public bool CommunicationOptedIn { get; set; }
        public List<CommunicationChannelProcessing> CommunicationChannels { get; set; }
    }
}

namespace My.Shared.Infrastructure
{
    /// <summary>The opt-in choice for one channel of a CommunicationProcessingOption.</summary>
    public class CommunicationChannelProcessing
    {
        public CommunicationChannelEnum CommunicationChannel { get; set; }
        public CommunicationOptInEnum OptIn { get; set; }
    }

    public enum CommunicationChannelEnum
    {
        Sms
    }

    /// <summary>OptOut comes first so that an unset value (default) never reads as opted in.</summary>
    public enum CommunicationOptInEnum
    {
        OptOut,
        OptIn
    }

    public enum CommunicationTypeEnum
    {
        Alert
    }

    /// <summary>The policy-accept (decline) choice sent to SaveAcceptPolicyChoice.</summary>
    public class EdeliveryClientProcessingOption
    {
        public string PolicyId { get; set; }
        /// <summary>True when the policy is accepted; false with the decline reason code in OptedValue.</summary>
        public bool OptedIn { get; set; }
        public string OptedValue { get; set; }
        public string DeclineReason { get; set; }
    }

    /// <summary>The client's pending e-delivery state (returned by EDelivery, cached).</summary>
    public class EDeliveryDetails
    {
        public bool HasPendingEdelivery { get; set; }
        public bool HasEdeliveryEDEL { get; set; }
        public bool HasEdeliveryEFT { get; set; }
        public string PolicyID { get; set; }
        public string EnvelopeID { get; set; }
    }

    /// <summary>The embedded-signing request sent to SignatureURL.</summary>
    public class EDeliveryView
    {
        public string PolicyID { get; set; }
        public string EnvelopeID { get; set; }
        public string PolicyStatus { get; set; }
        public string Drawer { get; set; }
        public string AfterSignatureURL { get; set; }
    }

    public class DocuSignOption
    {
    }
}
