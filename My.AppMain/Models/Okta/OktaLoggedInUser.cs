/*
 * Pairs the signed-in user with the user being impersonated; OktaIdentityExtensions fills both.
 */
namespace My.AppMain.Models.Okta;
public class OktaLoggedInUser : IOktaLoggedInUser
{
    public IAppUser LoggedInUser { get; set; }
    public IAppUser ImpersonatedUser { get; set; }
}
