/*
 * Exposes global contact settings and turns newline-separated address text into markup with line
 * breaks.
 */
using Microsoft.AspNetCore.Components;

namespace My.AppMain.Pages;

public class ContactUsBase : ComponentBase
{
    [Inject] protected IGlobalVariables GlobalVariables { get; set; }

    protected MarkupString formatAddressToHtml(String literal)
    {
        return new MarkupString(literal.Replace("\n", "<br>"));
    }

}
