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
        var app = ctx.Render<My.Norrivan.App>();
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/");

        app.WaitForAssertion(() =>
        {
            Assert.Contains("Log in to your Norrivan account", app.Markup);
            Assert.Contains("Don't have an account yet?", app.Markup);
            Assert.Contains("Our offices will be closed", app.Markup);
        });
    }
}
