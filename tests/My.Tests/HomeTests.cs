/*
 * Checks the signed-out home page through the routed App: its sign-in and notice text, and that
 * every link it makes to the public-site host, plus the contact-us address, is answered by the
 * in-process backend, while an API path the backend doesn't serve still returns 404.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace My.Tests;

public class HomeTests : IClassFixture<Portal>
{
    private readonly Portal portal;

    public HomeTests(Portal portal) => this.portal = portal;

    [Fact]
    public void RouterShowsTheHomePageSignedOut()
    {
        using var ctx = portal.Context();
        // App is rendered before navigating so the router picks up the change to "/".
        var app = ctx.Render<My.Norrivan.App>();
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/");

        app.WaitForAssertion(() =>
        {
            Assert.Contains("Log in to your Norrivan account", app.Markup);
            Assert.Contains("Don't have an account yet?", app.Markup);
            Assert.Contains("Our offices will be closed", app.Markup);
        });
    }

    [Fact]
    public async Task LinksToThePublicSiteLandOnItsPagesAndAnUnservedApiCallStays404()
    {
        using var ctx = portal.Context();
        var app = ctx.Render<My.Norrivan.App>();
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/");
        app.WaitForAssertion(() => Assert.Contains("Start a claim", app.Markup));

        // Collects each anchor pointing at the public-site host as an absolute Uri; at least one
        // must be the claim page and there must be more than ten.
        var links = app.FindAll("a[href^='http://localhost:5100/']").Select(a => new Uri(a.GetAttribute("href")!)).ToList();
        Assert.Contains(links, l => l.AbsolutePath == "/start-a-claim");
        Assert.True(links.Count > 10);
        var site = portal.Api.CreateClient();
        foreach (var link in links.Append(new Uri("http://localhost:5100/let-us-help/contact-us/")))
        {
            Assert.Contains($"<h1 id=\"page\">{link.AbsolutePath}</h1>", await site.GetStringAsync(link.PathAndQuery));
        }
        Assert.Equal(System.Net.HttpStatusCode.NotFound, (await site.GetAsync("/api/public/v1/NoSuchCall")).StatusCode);
    }
}
