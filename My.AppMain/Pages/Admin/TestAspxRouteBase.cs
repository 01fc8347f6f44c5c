/*
 * Keeps the current URL's query string for the page, refreshed each time parameters are set.
 */
using Microsoft.AspNetCore.Components;
using System.Net.NetworkInformation;


namespace My.AppMain.Pages.Admin;

public class TestAspxRouteBase: ComponentBase
{
	#region Injects
	[Inject]
	protected NavigationManager? NavigationManager { get; set; }
    #endregion

    protected string queryString = string.Empty;

    protected override void OnParametersSet()
    {
        var url = new Uri(NavigationManager!.Uri);
        queryString = url.Query;
        // Uri.Query starts with "?", so "?id=5" becomes "id=5".
        queryString = queryString.Replace("?", "");
        base.OnParametersSet();
    }
}
