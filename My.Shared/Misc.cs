// Shared infrastructure: site banner, ImageRight note, Segment analytics payloads, the project
// (brand) enum, the raw API response and the string/enum extension methods.

using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Text;

namespace My.Shared.Models
{
    /// <summary>The site banner for a company code (GetMessages).</summary>
    public class Message
    {
        public string Text { get; set; }
        public string BannerClass { get; set; }
    }
}

namespace My.Shared.Infrastructure
{
    public class MobileAppDetail
    {
    }

    /// <summary>A note written to the policy's ImageRight drawer (WriteIRNote).</summary>
    public class IRNote
    {
        public string PolicyId { get; set; }
        public string Drawer { get; set; }
        public string NoteCode { get; set; }
        public string PolicyStatus { get; set; }
    }

    /// <summary>The traits sent with a Segment identify call.</summary>
    public class SegmentIdentifyData
    {
        public SegmentIdentifyData(string userName, string fullName, bool isJaltabex, string role, string portalStatus)
        {
            UserName = userName;
            FullName = fullName;
            IsJaltabex = isJaltabex;
            Role = role;
            PortalStatus = portalStatus;
        }

        public string UserName { get; set; }
        public string FullName { get; set; }
        public bool IsJaltabex { get; set; }
        public string Role { get; set; }
        public string PortalStatus { get; set; }
    }

    /// <summary>The properties sent with a Segment track call; every value is optional.</summary>
    public class SegmentTrackData
    {
        public SegmentTrackData(string clientId = null, string username = null, string policyID = null, string message = null)
        {
            ClientId = clientId;
            Username = username;
            PolicyID = policyID;
            Message = message;
        }

        public string ClientId { get; set; }
        public string Username { get; set; }
        public string PolicyID { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The site (brand) the app is built for; configuration names it (GlobalVariables:CurrentProject)
    /// and its name is also the company code of the banner messages.
    /// </summary>
    public enum WasmProject
    {
        NORRIVAN,
        MyNORRIVAN,
        MyPolicies,
        AppMain,
        Main,
        MY,
        MyCI,
        MyAgent,
        MyBeneficiary,
        MyCustomer,
        MyInsurance,
        AGENT,
        Advisor,
        Acuity,
        Classic,
        Crystal,
        GaldatraApp_CL_Jaltabex,
        GaldatraApp_Migrat,
        Illinois,
        Jaltabex,
        JaltabexPortal,
        LMI,
        Pacific,
        Primary,
        Secondary,
        QuadeTo,
        ShieldPublic,
        UIC
    }

    /// <summary>A raw API response, for callers that read the body themselves (files, images).</summary>
    public interface IAPIResponse
    {
        HttpResponseMessage HttpResponse { get; }
    }
}

namespace My.Shared.Extensions
{
    public static class Extensions
    {
        /// <summary>The UTF-8 bytes of the text, Base64 encoded.</summary>
        public static string EncodeToBase64(this string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        /// <summary>The [Display(Name = ...)] of an enum member, else the member's name.</summary>
        public static string GetDisplayName(this Enum value)
        {
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            return field?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? name;
        }
    }
}
