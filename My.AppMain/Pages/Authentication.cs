/*
 * Serves the /authentication/{action} route by rendering a RemoteAuthenticatorView for the routed
 * action, with its login and logout success callbacks wired to the inherited OnLoggedIn and
 * OnLoggedOut handlers.
 */
using System;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

using My.AppMain;

namespace My.AppMain.Pages
{
    [Route("/authentication/{action}")]
    public class Authentication : AuthenticationBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When the inherited HandsOnReturnURL flag is set, returning before any component
            // opens leaves this render empty.
            if (HandsOnReturnURL)
            {
                return;
            }
            // The sequence numbers are fixed literals so Blazor's diffing matches each frame
            // across renders.
            builder.OpenComponent<RemoteAuthenticatorView>(0);
            builder.AddComponentParameter(1, "Action", action);
            builder.AddComponentParameter(2, "OnLogInSucceeded", EventCallback.Factory.Create<RemoteAuthenticationState>(this, OnLoggedIn));
            builder.AddComponentParameter(3, "OnLogOutSucceeded", EventCallback.Factory.Create<RemoteAuthenticationState>(this, OnLoggedOut));
            builder.CloseComponent();
        }
    }
}
