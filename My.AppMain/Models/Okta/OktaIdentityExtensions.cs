/*
 * Turns the current authentication state's claims into app user objects. ToLoggedInUser builds the
 * signed-in user and an impersonated user side by side from two sets of claim types;
 * ToPolicyHolder then picks which of the two the app should act for, and ToAppRoles reads only the
 * role flags. Each async overload fetches the authentication state from the provider and delegates
 * to its ClaimsPrincipal overload. Missing claims become null fields or false flags rather than
 * errors.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace My.AppMain.Models.Okta;
public static class OktaIdentityExtensions
{
    /// <summary>
    /// When the provider yields a null state, returns an OktaLoggedInUser whose two users are both
    /// null.
    /// </summary>
    public static async Task<IOktaLoggedInUser> ToLoggedInUser(this AuthenticationStateProvider AuthenticationStateProvider)
    {
        AuthenticationState? AuthState = await AuthenticationStateProvider?.GetAuthenticationStateAsync();
        if (AuthState == null)
        {
            return new OktaLoggedInUser();
        }
        return ToLoggedInUser(AuthState.User);
    }

    /// <summary>
    /// An unauthenticated principal gets an OktaLoggedInUser with null LoggedInUser and
    /// ImpersonatedUser, so callers must check them before use.
    /// </summary>
    public static IOktaLoggedInUser ToLoggedInUser(this ClaimsPrincipal claimsPrincipal)
    {
        if (!claimsPrincipal.Identity.IsAuthenticated)
        {
            return new OktaLoggedInUser();
        }
        // For each field the first claim of its type wins and an absent claim yields null. The
        // impersonated user is always built, even with no impersonation claims, and its Exists is
        // then false; its roles are fixed to policyholder only, whatever the principal holds.
        return new OktaLoggedInUser()
        {
            LoggedInUser = new AppUser()
            {
                OktaUserId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.UserId)?.FirstOrDefault()?.Value,
                UserName = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.UserName)?.FirstOrDefault()?.Value,
                FirstName = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.FirstName)?.FirstOrDefault()?.Value,
                LastName = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.LastName)?.FirstOrDefault()?.Value,
                Company = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.Company)?.FirstOrDefault()?.Value,
                IngeniumId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.IngeniumId)?.FirstOrDefault()?.Value,
                NORRIVANClientId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.NorrivanClientId)?.FirstOrDefault()?.Value,
                IsJaltabex = ClaimValueIsTrue(claimsPrincipal, ClaimName.JaltabexIND),
                PortalStatus = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.PortalStatus)?.FirstOrDefault()?.Value,
                CymeTiaId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.CymeTiaId)?.FirstOrDefault()?.Value,
                IsImpersonated = false,
                DistinctPolicyholder = ClaimValueIsTrue(claimsPrincipal, ClaimName.GroupPolicyHolder),
                DistinctCustomerService = ClaimValueIsTrue(claimsPrincipal, ClaimName.GroupCustomerService),
                DistinctApplicationAdmin = ClaimValueIsTrue(claimsPrincipal, ClaimName.GroupApplicationAdmin),
            },
            ImpersonatedUser = new AppUser()
            {
                OktaUserId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedOktaUserId)?.FirstOrDefault()?.Value,
                UserName = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedUserName)?.FirstOrDefault()?.Value,
                FirstName = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedFirstName)?.FirstOrDefault()?.Value,
                LastName = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedLastName)?.FirstOrDefault()?.Value,
                Company = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedCompany)?.FirstOrDefault()?.Value,
                IngeniumId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedIngeniumId)?.FirstOrDefault()?.Value,
                NORRIVANClientId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedNorrivanClientId)?.FirstOrDefault()?.Value,
                IsJaltabex = ClaimValueIsTrue(claimsPrincipal, ClaimName.ImpersonatedJaltabex),
                PortalStatus = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedPortalStatus)?.FirstOrDefault()?.Value,
                CymeTiaId = claimsPrincipal.Claims.Where(p => p.Type == ClaimName.ImpersonatedCymeTiaId)?.FirstOrDefault()?.Value,
                IsImpersonated = true,
                DistinctPolicyholder = true,
                DistinctCustomerService = false,
                DistinctApplicationAdmin = false,
            },
        };
    }

    /// <summary>
    /// Returns an empty AppUser, whose Exists is false, when the state is null.
    /// </summary>
    public static async Task<IAppUser> ToPolicyHolder(this AuthenticationStateProvider AuthenticationStateProvider)
    {
        AuthenticationState? AuthState = await AuthenticationStateProvider?.GetAuthenticationStateAsync();

        if (AuthState == null)
        {
            return new AppUser();
        }
        return ToPolicyHolder(AuthState.User);
    }

    /// <summary>
    /// Returns the user the app should act for: the impersonated user or the signed-in one.
    /// </summary>
    public static IAppUser ToPolicyHolder(this ClaimsPrincipal claimsPrincipal)
    {
        if (!claimsPrincipal.Identity.IsAuthenticated)
        {
            return new AppUser();
        }
        IOktaLoggedInUser LoggedInUser = claimsPrincipal.ToLoggedInUser();
        // InRoleCustomerService is also true for admins. Example: an admin whose claims include an
        // ImpersonatedOktaUserId gets the impersonated user, while a plain policyholder with the
        // same claims still gets their own user.
        if (LoggedInUser.LoggedInUser.InRoleCustomerService)
        {
            return LoggedInUser.ImpersonatedUser.Exists ? LoggedInUser.ImpersonatedUser : LoggedInUser.LoggedInUser;
         }
        else
        {
            return LoggedInUser.LoggedInUser;
        }
    }
    /// <summary>
    /// Reads only the three group flags and does not check IsAuthenticated; a principal without
    /// these claims gets all three false.
    /// </summary>
    public static AppRoles ToAppRoles(this ClaimsPrincipal claimsPrincipal)
    {
        return new AppRoles()
        {
            DistinctPolicyholder = ClaimValueIsTrue(claimsPrincipal, ClaimName.GroupPolicyHolder),
            DistinctCustomerService = ClaimValueIsTrue(claimsPrincipal, ClaimName.GroupCustomerService),
            DistinctApplicationAdmin = ClaimValueIsTrue(claimsPrincipal, ClaimName.GroupApplicationAdmin),
        };
    }
    /// <summary>
    /// Only the first matching claim counts and it is compared after ToLower, so True and TRUE
    /// pass, while 1, yes or a missing claim give false.
    /// </summary>
    private static bool ClaimValueIsTrue(ClaimsPrincipal claimsPrincipal, string claimName)
    {
        bool bReturn = false;
        string? sValue = claimsPrincipal.Claims.Where(p => p.Type == claimName)?.FirstOrDefault()?.Value?.ToLower();
        if (sValue == "true")
        {
            bReturn = true;
        }
        return bReturn;
    }
}
