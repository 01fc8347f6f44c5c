/*
 * Central list of the claim type strings that OktaIdentityExtensions matches against a principal's
 * claims; each property returns a fixed literal, and the lookups compare it case-sensitively.
 */
namespace My.AppMain.Models.Okta;
public static class ClaimName
{
    public static string UserId { get { return "sub"; } }
    public static string UserName { get { return "preferred_username"; } }
    public static string FirstName { get { return "given_name"; } }
    public static string LastName { get { return "family_name"; } }
    public static string Company { get { return "company"; } }
    public static string IngeniumId { get { return "ingeniumId"; } }
    public static string NorrivanClientId { get { return "norrivanClientId"; } }
    /// <summary>
    /// Its value, like those of the three Group entries, is read as a boolean by ClaimValueIsTrue.
    /// </summary>
    public static string JaltabexIND { get { return "jaltabexIND"; } }
    public static string PortalStatus { get { return "portalStatus"; } }
    public static string CymeTiaId { get { return "cymeTiaId"; } }
    public static string Groups { get { return "groups"; } }
    /// <summary>
    /// The roles are read as separate claim types, one per role, whose value must read true.
    /// </summary>
    public static string GroupPolicyHolder { get { return "GroupPolicyholder"; } }
    public static string GroupCustomerService { get { return "GroupCustomerService"; } }
    public static string GroupApplicationAdmin { get { return "GroupApplicationAdmin"; } }
    /// <summary>
    /// The impersonation claims carry the target user's data alongside the signed-in user's own
    /// claims.
    /// </summary>
    public static string ImpersonatedOktaUserId { get { return "ImpersonatedOktaUserId"; } }
    public static string ImpersonatedUserName { get { return "ImpersonatedUserName"; } }
    public static string ImpersonatedFirstName { get { return "ImpersonatedFirstName"; } }
    public static string ImpersonatedLastName { get { return "ImpersonatedLastName"; } }
    public static string ImpersonatedCompany { get { return "ImpersonatedCompany"; } }
    public static string ImpersonatedIngeniumId { get { return "ImpersonatedIngeniumId"; } }
    /// <summary>
    /// The property name and the claim string differ here and for the portal status entry below, so
    /// match on the string.
    /// </summary>
    public static string ImpersonatedNorrivanClientId { get { return "ImpersonatedClientId"; } }
    public static string ImpersonatedJaltabex { get { return "ImpersonatedJaltabex"; } }
    public static string ImpersonatedPortalStatus { get { return "ImpersonatedStatus"; } }
    public static string ImpersonatedCymeTiaId { get { return "ImpersonatedCymeTiaId"; } }
}
