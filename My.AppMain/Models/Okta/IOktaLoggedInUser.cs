/*
 * Pairs the logged-in user with an optional impersonated user that may be null.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace My.AppMain.Models.Okta
{
    public interface IOktaLoggedInUser
    {
        IAppUser LoggedInUser { get; set; }
        IAppUser? ImpersonatedUser { get; set; }
    }
}
