/*
 * Builds the page shell directly with a render tree builder: a skip link and banner messages come
 * first, then a full-height flex column that holds the header, main and footer. Each of those
 * three parts is emitted twice. One copy sits in an AuthorizeView that shows it to signed-out
 * visitors, and the other in one that shows it only to users meeting the policyholder policy, so a
 * signed-out visitor gets the first of each pair and a policyholder the second. The signed-in
 * copies add the timed-out modal and the left nav, and both main copies share RenderMain, so the
 * routed Body renders in one place.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using My.AppMain.Components;

namespace My.Norrivan.Shared;

public class MainLayout : MainLayoutBase
{
    /// <summary>
    /// AuthorizeView resolves the policy by this exact string, so it has to match the name the
    /// authorization policy is registered under.
    /// </summary>
    private const string PolicyholderPolicy = "Policyholder";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SkipLink>(0);
        builder.CloseComponent();
        // The single-space markup separators only keep whitespace text nodes between siblings and
        // carry no logic.
        builder.AddMarkupContent(1, " ");
        builder.OpenComponent<BannerMessages>(2);
        builder.CloseComponent();
        builder.AddMarkupContent(3, " ");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex flex-column vh-100 position-relative");

        // Sequences 6 to 11 are distinct per call, so the diff can match each AuthorizeView to its
        // own slot across renders, and each helper opens a region so its inner numbering restarts
        // at 0. Inside the div the order is header, main, footer, with the signed-out copy of each
        // pair first. An authenticated user who fails the policyholder policy matches neither view
        // of a pair, so none of the pairs renders for them.
        AddNotAuthorizedView(builder, 6, RenderLoggedOutHeader);
        AddPolicyholderView(builder, 7, RenderLoggedInHeader);
        AddNotAuthorizedView(builder, 8, RenderMain);
        AddPolicyholderView(builder, 9, RenderLoggedInMain);
        AddNotAuthorizedView(builder, 10, RenderLoggedOutFooter);
        AddPolicyholderView(builder, 11, RenderFooter);

        builder.CloseElement();
    }

    /// <summary>
    /// Fills only the NotAuthorized slot of an AuthorizeView that has no policy or roles. That slot
    /// shows when the user is not authenticated under the default policy. The fragment ignores its
    /// AuthenticationState argument and returns the same content every time.
    /// </summary>
    private static void AddNotAuthorizedView(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddComponentParameter(1, nameof(AuthorizeView.NotAuthorized), (RenderFragment<AuthenticationState>)(_ => content));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Has the same shape as AddNotAuthorizedView but sets Policy and fills the Authorized slot, so
    /// content appears only when the user satisfies the policyholder policy. No NotAuthorized slot
    /// is given, so a user who fails the policy gets nothing from this view.
    /// </summary>
    private static void AddPolicyholderView(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddComponentParameter(1, nameof(AuthorizeView.Policy), PolicyholderPolicy);
        builder.AddComponentParameter(2, nameof(AuthorizeView.Authorized), (RenderFragment<AuthenticationState>)(_ => content));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderLoggedOutHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "role", "form");
        builder.AddAttribute(2, "class", "login-logout-bar-display login-logout-bar justify-content-end pt-1 pb1");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex align-items-baseline mx-2 my-1");
        builder.OpenComponent<OktaLoginLogout>(5);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(6, " ");
        builder.OpenElement(7, "header");
        builder.AddAttribute(8, "role", "banner");
        builder.OpenComponent<OneNav>(9);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderLoggedInHeader(RenderTreeBuilder builder)
    {
        // AppState is read during rendering, so the modal appears or disappears only when this
        // layout re-renders after IsTimedOut changes.
        if (AppState.IsTimedOut)
        {
            builder.OpenComponent<TimedOutModal>(0);
            builder.CloseComponent();
        }

        builder.OpenComponent<LoggedInTopNav>(1);
        builder.CloseComponent();
    }

    private void RenderMain(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "main");
        builder.AddAttribute(1, "id", "main");
        builder.AddAttribute(2, "class", "d-flex flex-grow-1 justify-content-center mb-4");
        builder.AddAttribute(3, "role", "main");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "mainContent w-100");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "w-100");
        builder.AddAttribute(8, "id", "formsFrame");
        // Body is the routed page content handed to the layout. Both the signed-out and the
        // signed-in main place it here, inside the formsFrame div.
        builder.AddContent(9, Body);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Signed in, the left nav stands beside the page content.
    /// </summary>
    private void RenderLoggedInMain(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-grow-1");
        builder.OpenElement(2, "nav");
        builder.AddAttribute(3, "class", "leftnav border-end px-2 py-3");
        builder.AddAttribute(4, "aria-label", "Account menu");
        builder.OpenComponent<LeftNav>(5);
        builder.CloseComponent();
        builder.CloseElement();
        // The region lets RenderMain reuse sequences 0 to 9 without clashing with this method's
        // own 0 to 5.
        builder.OpenRegion(6);
        RenderMain(builder);
        builder.CloseRegion();
        builder.CloseElement();
    }

    private void RenderLoggedOutFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "loggedOutFooter");
        // Inside this region RenderFooter's numbering starts again at 0. The signed-out footer is
        // the shared footer wrapped in an extra div that carries the loggedOutFooter class.
        builder.OpenRegion(2);
        RenderFooter(builder);
        builder.CloseRegion();
        builder.CloseElement();
    }

    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "footer");
        builder.AddAttribute(1, "role", "contentinfo");
        builder.OpenComponent<OneNavFooter>(2);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
