/*
 * Describes a user by Okta id, user name, first and last names, company, several external ids and
 * portal status. It adds Jaltabex and impersonation flags and inherits every role flag from
 * IAppRoles.
 */
namespace My.AppMain.Models.Okta
{
    public interface IAppUser : IAppRoles
    {
        string OktaUserId { get; set; }
        string UserName { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Company { get; set; }
        string NORRIVANClientId { get; set; }
        string IngeniumId { get; set; }
        string PortalStatus { get; set; }
        string CymeTiaId { get; set; }
        bool IsJaltabex { get; set; }
        /// <summary>
        /// DisplayName, Exists and HasNORRIVANClientId are read-only and come from the other fields.
        /// </summary>
        string DisplayName { get; }
        bool Exists { get; }
        bool HasNORRIVANClientId { get; }
        bool IsImpersonated { get; set; }
    }
}
