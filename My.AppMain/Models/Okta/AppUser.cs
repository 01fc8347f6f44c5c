/*
 * A user's profile fields taken from identity claims, plus the inherited role flags; the derived
 * properties treat an empty string like null.
 */
namespace My.AppMain.Models.Okta;
public class AppUser : AppRoles, IAppUser, IAppRoles
{
    public string? OktaUserId { get; set; }
    public string? UserName { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Company { get; set; }
    public string? NORRIVANClientId { get; set; }
    public string? IngeniumId { get; set; }
    public string? PortalStatus { get; set; }
    public string? CymeTiaId { get; set; }
    public bool IsJaltabex { get; set; }
    /// <summary>
    /// Falls back to Company when FirstName is null or empty, so it may itself be null.
    /// </summary>
    public string DisplayName { get { return !string.IsNullOrEmpty(FirstName)  ? FirstName : Company; } }
    /// <summary>
    /// A user counts as existing only when OktaUserId is set; ToPolicyHolder relies on this to
    /// detect impersonation.
    /// </summary>
    public bool Exists { get { return !string.IsNullOrEmpty(OktaUserId); } }
    public bool HasNORRIVANClientId { get { return !string.IsNullOrEmpty(NORRIVANClientId); } }
    public bool IsImpersonated { get; set; }
}
