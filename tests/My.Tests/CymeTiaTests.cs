using System.Net;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using My.Shared.Infrastructure;

namespace My.Tests;

public class CymeTiaTests : IClassFixture<Portal>
{
    private readonly Portal portal;

    public CymeTiaTests(Portal portal) => this.portal = portal;

    /// <summary>
    /// Signs the user in, builds a bUnit context for that session, renders the App root and only
    /// then navigates, so the router handles the path as in-app navigation. The caller owns the
    /// returned context and disposes it.
    /// </summary>
    private async Task<(BunitContext ctx, IRenderedComponent<My.Norrivan.App> app)> Open(string user, string path)
    {
        var ctx = portal.Context(await portal.SignIn(user));
        var app = ctx.Render<My.Norrivan.App>();
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(path);
        return (ctx, app);
    }

    /// <summary>Signs in at the CymeTia stand-in the way LSConnectModal's link sends the browser, and returns the code it hands back.</summary>
    private async Task<string> CymeTiaCode(string email)
    {
        // Redirects are not followed, so the 302 itself comes back and its Location header can be
        // read instead of being fetched.
        var client = portal.Api.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        var answer = await client.PostAsync("/cymetia/oauth/authorize", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["client_id"] = "norrivan-portal", ["response_type"] = "code", ["scope"] = "openid profile",
            ["redirect_uri"] = "http://localhost:5000/cymetia-connection", ["email"] = email, ["password"] = "Password1!",
        }));
        // A successful sign-in answers with a redirect to redirect_uri carrying the code in its
        // query; the password is fixed, so the account given must accept "Password1!".
        Assert.Equal(HttpStatusCode.Redirect, answer.StatusCode);
        return System.Web.HttpUtility.ParseQueryString(answer.Headers.Location!.Query)["code"];
    }

    /// <summary>
    /// Matches on a substring of the text and takes the first button in document order; First
    /// throws when none matches, which WaitForAssertion turns into a retry.
    /// </summary>
    private static IElement Button(IRenderedComponent<My.Norrivan.App> app, string text) =>
        app.FindAll("button").First(b => b.TextContent.Contains(text));

    /// <summary>Clicks once the element is there and the renders started by the last action have settled.</summary>
    private static void Click(IRenderedComponent<My.Norrivan.App> app, Func<IElement> find) =>
        app.WaitForAssertion(() => find().Click(), TimeSpan.FromSeconds(5));

    /// <summary>
    /// Finds the field, then submits its enclosing form, so validation and the form's submit
    /// handler run as they would from a button.
    /// </summary>
    private static void Submit(IRenderedComponent<My.Norrivan.App> app, string fieldSelector) =>
        app.WaitForAssertion(() => app.Find(fieldSelector).Closest("form").Submit(), TimeSpan.FromSeconds(5));

    /// <summary>
    /// Retried like Click, for fields that only appear after a dialog or re-render.
    /// </summary>
    private static void Change(IRenderedComponent<My.Norrivan.App> app, string selector, string value) =>
        app.WaitForAssertion(() => app.Find(selector).Change(value), TimeSpan.FromSeconds(5));

    [Fact]
    public async Task ConnectingLinksTheAccountsAndTheNavShowsTheCymeTiaMenu()
    {
        var code = await CymeTiaCode("mary.jones@example.com");
        var (ctx, app) = await Open("mjones", "/cymetia-connection?code=" + code);
        using var _ = ctx;
        // Before the exchange completes, the nav has no vault link.
        Assert.DoesNotContain("href=\"my-digital-vault\"", app.Markup);

        // Waits up to 10 seconds for the whole link: the page message, the sign-in's CymeTiaId, a
        // backend row tying ct-10020001 to client C1002, and the vault link in the nav.
        app.WaitForAssertion(() =>
        {
            Assert.Contains("Accounts Connected", app.Markup);
            Assert.Equal("ct-10020001", portal.Store.FindUser("mjones").CymeTiaId);
            Assert.Contains(portal.Store.Data.LsUsers, r => r.CymeTiaId == "ct-10020001" && r.NorrivanClientId == "C1002");
            Assert.Contains("href=\"my-digital-vault\"", app.Markup);
        }, TimeSpan.FromSeconds(10));

        // A later render keeps the page as it is and does not link the accounts again.
        lock (portal.Store.Gate) portal.Store.Data.LsUsers.RemoveAll(r => r.CymeTiaId == "ct-10020001");
        // The row is removed, then a render is forced; the one-second sleep gives any second link
        // time to happen, so the row still being absent proves the code was not exchanged again.
        app.InvokeAsync(() => app.FindComponent<My.AppMain.Pages.CymeTiaConnection>().Render()).Wait();
        Thread.Sleep(1000);
        Assert.Contains("Accounts Connected", app.Markup);
        Assert.DoesNotContain(portal.Store.Data.LsUsers, r => r.CymeTiaId == "ct-10020001");
    }

    [Fact]
    public async Task AnAccountAlreadyConnectedIsNotLinkedAgain()
    {
        // A user who already has a CymeTia id.
        var (ctx, app) = await Open("jsmith", "/cymetia-connection?code=unused");
        // The using block disposes the first context before ctx is reassigned for the second case.
        using (ctx) app.WaitForAssertion(() => Assert.Contains("Failed to Connect Account", app.Markup), TimeSpan.FromSeconds(10));

        // A CymeTia account that is linked to another client.
        var code = await CymeTiaCode("john.smith@example.com");
        (ctx, app) = await Open("acmeco", "/cymetia-connection?code=" + code);
        using (ctx) app.WaitForAssertion(() => Assert.Contains("Failed to Connect Account", app.Markup), TimeSpan.FromSeconds(10));
        // The failed attempt leaves acmeco without a CymeTia id.
        Assert.Equal("", portal.Store.FindUser("acmeco").CymeTiaId);
    }

    [Fact]
    public async Task ACodeTheExchangeRefusesShowsThePageError()
    {
        var (ctx, app) = await Open("acmeco", "/cymetia-connection?code=bogus");
        using var _ = ctx;
        app.WaitForAssertion(() => Assert.Contains("Sorry, there was a system error. Please try again later.", app.Markup), TimeSpan.FromSeconds(10));
        Assert.Equal("", portal.Store.FindUser("acmeco").CymeTiaId);
    }

    [Fact]
    public async Task VaultFolderAndFileFromAddToDelete()
    {
        var (ctx, app) = await Open("jsmith", "/my-digital-vault");
        using var _ = ctx;
        // Either the folder list or the empty-vault message counts as loaded, so the wait does not
        // depend on what the vault holds.
        app.WaitForAssertion(() => Assert.Matches("FOLDERS|Your Digital Vault is empty", app.Markup), TimeSpan.FromSeconds(10));

        // Add a folder; an empty name is refused by the form.
        Click(app, () => app.Find("button[aria-label='Create new folder']"));
        // Submitting with an empty name shows the validation message and creates nothing.
        Submit(app, "#FolderName");
        Assert.Contains("Name is required.", app.Markup);
        Change(app, "#FolderName", "Taxes 2026");
        Submit(app, "#FolderName");
        app.WaitForAssertion(() => Assert.Contains("aria-label=\"Open folder Taxes 2026\"", app.Markup), TimeSpan.FromSeconds(10));
        // The store entry is read to learn the folder's Id, which the upload and the folder
        // address use.
        var folder = portal.Store.Data.VaultItems.Single(v => v.Item.Name == "Taxes 2026").Item;

        // Upload a file into it.
        Click(app, () => app.Find("div[aria-label='Open folder Taxes 2026']"));
        Click(app, () => app.Find("button[aria-label='Add new file']"));
        // 5000 bytes repeating 0 to 250, so a byte-for-byte compare catches truncation or
        // reordering, not just a wrong length.
        var bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray();
        app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(bytes, "return.pdf"));
        app.WaitForAssertion(() => Assert.Contains("return.pdf", app.Markup), TimeSpan.FromSeconds(10));
        var file = portal.Store.Data.VaultItems.Single(v => v.Item.Name == "return.pdf");
        // The upload lands inside the open folder and is stored with exactly the uploaded bytes.
        Assert.Equal(folder.Id, file.Item.ParentItemId);
        Assert.Equal(bytes, file.Content);

        // Open the folder by its address.
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/my-digital-vault/" + folder.Id);
        // Opening by /my-digital-vault/{id} shows the breadcrumb for that folder.
        app.WaitForAssertion(() => Assert.Contains("aria-label=\"Navigate to folder Taxes 2026\"", app.Markup), TimeSpan.FromSeconds(10));

        // Edit the file's details.
        Click(app, () => app.Find("button[aria-label='View Details for return.pdf']"));
        Change(app, "#FileName", "Tax return 2026.pdf");
        Submit(app, "#FileName");
        // file.Item is the store's own object, so the rename is seen on it directly.
        app.WaitForAssertion(() => Assert.Equal("Tax return 2026.pdf", file.Item.Name));

        // Download it: the browser gets the same bytes.
        var save = ctx.JSInterop.SetupModule("./_content/My.AppMain/js/FileDownload.js").SetupVoid("saveAsFile", _ => true);
        Click(app, () => app.Find("button[aria-label='Download Tax return 2026.pdf']"));
        // Click returns before the download call reaches JS, so this spins up to 5 seconds for it.
        Assert.True(SpinWait.SpinUntil(() => save.Invocations.Any(), 5000));
        var call = save.Invocations.Single();
        Assert.Equal("Tax return 2026.pdf", call.Arguments[0]);
        var downloaded = new MemoryStream();
        // The stream is copied before SetVoidResult completes the pending JS call, so the
        // component's await has not returned while it is read.
        await ((Microsoft.JSInterop.DotNetStreamReference)call.Arguments[1]).Stream.CopyToAsync(downloaded);
        save.SetVoidResult();
        Assert.Equal(bytes, downloaded.ToArray());

        // Share it with a new person, change and revoke that share.
        Click(app, () => app.Find("button[aria-label='Share Tax return 2026.pdf']"));
        Click(app, () => Button(app, "Add new person"));
        Change(app, "#FirstName", "Paul");
        Change(app, "#EmailAddress", "paul.smith@example.com");
        Change(app, "#RelationshipType", "CHILD");
        Submit(app, "#EmailAddress");
        app.WaitForAssertion(() => Assert.Contains("aria-label=\"Remove paul.smith@example.com\"", app.Markup), TimeSpan.FromSeconds(5));
        // Exactly one share exists for the file, and a new share defaults to EVENT.
        var share = portal.Store.Data.VaultShares.Single(s => s.ItemExternalId == file.Item.ExternalId);
        Assert.Equal(ItemShareTypes.EVENT, share.ShareType);

        Change(app, "select[aria-label='When paul.smith@example.com gets access']", "IMMEDIATE");
        // Changing the select updates that same share object to IMMEDIATE.
        app.WaitForAssertion(() => Assert.Equal(ItemShareTypes.IMMEDIATE, share.ShareType));

        Click(app, () => app.Find("button[aria-label='Remove paul.smith@example.com']"));
        Click(app, () => Button(app, "Remove"));
        app.WaitForAssertion(() => Assert.Contains("Not shared with anyone yet.", app.Markup));
        // Removal needs the confirm click; afterward the store holds no share for the file.
        Assert.DoesNotContain(portal.Store.Data.VaultShares, s => s.ItemExternalId == file.Item.ExternalId);

        // Adding the same person again is refused.
        Click(app, () => Button(app, "Add new person"));
        Change(app, "#EmailAddress", "paul.smith@example.com");
        Change(app, "#RelationshipType", "CHILD");
        Submit(app, "#EmailAddress");
        // The same e-mail address is refused with a message, dismissed by the button whose text is
        // exactly OK.
        app.WaitForAssertion(() => Assert.Contains("You have already added this person.", app.Markup));
        Click(app, () => app.FindAll("button").First(b => b.TextContent == "OK"));

        // Delete it.
        Click(app, () => app.FindAll("button[aria-label='Delete Tax return 2026.pdf']").First());
        // Confirms the delete; the folder then reads as empty and no store item keeps the file's
        // external id.
        Click(app, () => app.FindAll(".modal-footer button.btn-danger").Last());
        app.WaitForAssertion(() => Assert.Contains("This folder is empty", app.Markup), TimeSpan.FromSeconds(10));
        Assert.DoesNotContain(portal.Store.Data.VaultItems, v => v.Item.ExternalId == file.Item.ExternalId);

        // An empty file is added like any other.
        Click(app, () => app.Find("button[aria-label='Add new file']"));
        // A zero-byte upload is stored with empty content.
        app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([], "empty.txt"));
        app.WaitForAssertion(() => Assert.Contains("empty.txt", app.Markup), TimeSpan.FromSeconds(10));
        Assert.Empty(portal.Store.Data.VaultItems.Single(v => v.Item.Name == "empty.txt").Content);
    }

    [Fact]
    public async Task EditingAFolderRenamesItAndDeletingItTakesItsFilesAlong()
    {
        var (ctx, app) = await Open("jsmith", "/my-digital-vault");
        using var _ = ctx;
        // The seeded folder with Id 1 is held to watch the rename on the store object.
        var entry = portal.Store.Data.VaultItems.First(v => v.Item.Id == 1);

        Click(app, () => app.Find("a[aria-label='Edit Insurance']"));
        Change(app, "#EditFolderName", "Insurance papers");
        Submit(app, "#EditFolderName");
        app.WaitForAssertion(() => Assert.Equal("Insurance papers", entry.Item.Name));

        Click(app, () => Button(app, "Delete folder"));
        Click(app, () => app.FindAll(".modal-footer button.btn-danger").Last());
        // Deleting the folder removes it and every item whose parent is Id 1.
        app.WaitForAssertion(() => Assert.DoesNotContain(portal.Store.Data.VaultItems, v => v.Item.Id == 1 || v.Item.ParentItemId == 1));
    }

    [Fact]
    public async Task EstatePlanningRecordsConsentAndHandsOverToEstateGuru()
    {
        var (ctx, app) = await Open("jsmith", "/estate-planning");
        using var _ = ctx;
        // The window "open" call is stubbed and completed up front, so each invocation is recorded
        // and returns at once.
        var open = ctx.JSInterop.SetupVoid("open", _ => true);
        open.SetVoidResult();
        Click(app, () => Button(app, "Click here to proceed"));

        // Without the tick nothing is saved or opened.
        Click(app, () => app.Find("button[aria-label='Authorize Estate Guru']"));
        // Without the consent tick, nothing is opened and the backend row for ct-10010001 stays
        // unauthorized.
        Assert.Empty(open.Invocations);
        Assert.False(portal.Store.Data.LsUsers.Single(r => r.CymeTiaId == "ct-10010001").IsEGAuthorized);

        Click(app, () => app.Find("#estateGuruAuthorize"));
        Click(app, () => app.Find("button[aria-label='Authorize Estate Guru']"));
        app.WaitForAssertion(() => Assert.Single(open.Invocations));
        // Once consent is saved, the Estate Guru start address on the API host is opened, and the
        // row's IsEGAuthorized turns true.
        Assert.Equal("http://localhost:5100/estateguru/oauth2/init?use=norrivan", open.Invocations.Single().Arguments[0]);
        Assert.True(portal.Store.Data.LsUsers.Single(r => r.CymeTiaId == "ct-10010001").IsEGAuthorized);
    }
}
