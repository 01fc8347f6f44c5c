using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;

namespace My.AppMain.Pages.Admin
{
    /// <summary>
    /// An empty base class; the page's markup supplies all of its content.
    /// </summary>
    public partial class TestSlimLayoutBase: ComponentBase
    {
	}
}
