/*
 * Loads the current authentication state and, if the user is signed in, builds the Okta user from
 * its claims. Message records which check decided the result: state null, user null, signed in or
 * not signed in.
 */
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Models.Okta;
using System.Security.Claims;

namespace My.AppMain.Pages
{
    public class UserClaimsBase : ComponentBase
    {
        protected string? Message { get; set; }
        /// <summary>
        /// Keeps this default instance when the user is not signed in.
        /// </summary>
        protected IOktaLoggedInUser OktaUser { get; set; } = new OktaLoggedInUser();

        [CascadingParameter]
        public Task<AuthenticationState> AuthState { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            AuthenticationState authState = await AuthState;

            if (this.IsAuthenticated(authState) == true)
            {
                OktaUser = authState.User.ToLoggedInUser();
            }
        }

        /// <summary>
        /// Checks are made in order: state, user, identity. Message is set on every path, and the
        /// result is true only for an authenticated identity.
        /// </summary>
        private bool IsAuthenticated(AuthenticationState authenticationState)
        {
            bool isAuth = false;

            if (authenticationState == null)
            {
                Message = $"AuthenticationStateProvider is null";
            }
            else
            {
                ClaimsPrincipal? user = authenticationState.User;

                if (user == null)
                {
                    Message = $"authState.User is null";
                }
                else if (user.Identity!.IsAuthenticated)
                {
                    isAuth = true;
                    Message = $"user.Identity.IsAuthenticated is true";
                }
                else
                {
                    Message = $"user.Identity.IsAuthenticated is false";
                }
            }

            return isAuth;
        }
    }
}
