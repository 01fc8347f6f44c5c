/*
 * Loads feature flags through IAPIService when the page initializes, then lets an admin type a
 * flag name and see whether it is enabled.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Components;
using My.AppMain.Services;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Models.Okta;
using My.Shared.Infrastructure.PayPal;
using My.Shared.Models;

namespace My.AppMain.Pages.Admin;
public class TestFeatureFlagsBase : ComponentBase
{
	#region Injects
	[Inject]
	protected IAPIService? APIService { get; set; }
    #endregion

    #region Protected Fields
    /// <summary>
    /// Holds an empty FeatureFlags until OnInitializedAsync swaps in the loaded set.
    /// </summary>
    protected FeatureFlags Features = new FeatureFlags();
	#endregion

	#region Component References

	protected PageGnome? Gnome { get; set; }

	#endregion

	protected string? flagName {get;set;}
    protected bool flagWasFound { get; set; } = false;


    protected override async Task OnInitializedAsync()
    {
        Features = await FeatureFlags.InitializeAsync(APIService!);
    }

    #region Protected Methods

    protected void OnFlagSearch()
	{
		// flagWasFound simply mirrors what FlagEnabled returns for the typed name.
		if (Features.FlagEnabled(flagName!))
		{
			flagWasFound = true;
		}
		else
		{
			flagWasFound = false;
		}
	}



    #endregion
}
