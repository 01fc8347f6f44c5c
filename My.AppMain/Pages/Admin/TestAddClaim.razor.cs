/*
 * Renders the /AddClaim test page: a PageGnome header and one button whose click runs AddClaim,
 * which this page inherits from TestAddClaimBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;

namespace My.AppMain.Pages.Admin;

[Route("/AddClaim")]
public class TestAddClaim : TestAddClaimBase
{
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<PageGnome>(0);
    builder.AddComponentParameter(1, "PageTitle", "Add Claim");
    builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "Claims")));
    builder.AddAttribute(4, "Description", (RenderFragment)(description => description.AddContent(5, "Test adding a new claim on the fly")));
    builder.CloseComponent();
    builder.AddMarkupContent(6, "\n\n");

    builder.OpenElement(7, "button");
    builder.AddAttribute(8, "class", "btn btn-primary");
    // The AddClaim method group is wrapped with this page as the receiver, so this page is the
    // component notified when the handler runs.
    builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddClaim));
    builder.AddContent(10, "Add Claim");
    builder.CloseElement();
  }
}
