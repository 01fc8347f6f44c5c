/*
 * Shows the full detail of one policy chosen by the route parameter, including credit-card
 * information for one bill type and a list of commonly billed policies. OnInitializedAsync reads
 * the user from the claims, loads feature flags and sets QuadeToUser from the customer-service
 * role. The policy fetch runs in OnAfterRenderAsync on the first render only, with the PageGnome
 * wait indicator around it. GetFullPolicyDetails is shared by that first load and by
 * CommonBillingHandler, so choosing a commonly billed policy replaces the detail shown on the same
 * page. The remaining members toggle display flags or format values for the markup.
 */
using BlazorApplicationInsights;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Transactions;

namespace My.AppMain.Pages
{
	public class ViewPolicyDetailBase : ComponentBase
	{
		[CascadingParameter]
		public Task<AuthenticationState> AuthState { get; set; }

		[Inject]
		private IAPIService APIService { get; set; }

		[Inject]
		protected IGlobalVariables GlobalVariables { get; set; }

		[Inject]
		private IApplicationInsights AppInsights { get; set; }

		[Inject]
		private IAppState AppState { get; set; }

		/// <summary>
		/// Starts as a default instance and is replaced by the flags loaded through the API service
		/// during initialization.
		/// </summary>
		protected FeatureFlags? Features = new FeatureFlags();

		protected IAppUser PolicyHolder { get; set; }
		protected PageGnome Gnome { get; set; }

		[Parameter]
		public string PolicyId { get; set; }

		protected IOktaLoggedInUser OktaUser { get; set; } = new OktaLoggedInUser();

		/// <summary>
		/// Both objects start empty so the markup can read them before the fetch after the first
		/// render completes.
		/// </summary>
		public FullPolicyDetail FullPolicyDetail = new();
		public PolicyCreditCardInfo PolicyCreditCardInfo = new();

		public bool showPolicyDetail = true;
		public bool showPremiumModal = false;
		public bool showInsuredContact = false;
		public bool showCommonBilling = false;

		/// <summary>
		/// Set from the customer-service role during initialization.
		/// </summary>
		public bool QuadeToUser { get; set; } = false; // for corporate reps only

		protected override async Task OnInitializedAsync()
		{
			AuthenticationState authState = await AuthState;

			PolicyHolder = authState.User.ToPolicyHolder();
			OktaUser = authState.User.ToLoggedInUser();
			Features = await FeatureFlags.InitializeAsync(APIService);

			QuadeToUser = OktaUser.LoggedInUser.InRoleCustomerService ? true : false;
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// Later renders return at once. Without this guard, the StateHasChanged call below
			// would start a new fetch after every render.
			if (!firstRender) return;

			Gnome.HideError();
			Gnome.StartWaiting();

			try
			{
				if (!string.IsNullOrWhiteSpace(PolicyId))
				{
					await GetFullPolicyDetails(PolicyId);

					// A completed OnAfterRenderAsync does not re-render by itself, so this call is
					// what shows the loaded data.
					StateHasChanged();
				}
				else
				{
					// A blank route value hides the detail section and shows a fixed message
					// without calling the API.
					showPolicyDetail = false;
					Gnome.ShowError("There was a problem processing your policy.", "No policy number was specified.  Please refresh the page or contact us for assistance.");
				}
			}
			catch (APINotAcceptableException ex)
			{
				// Expects the inner exception's message to be JSON with a string "content"
				// property. The content is searched for two codes; if neither matches, the message
				// is only the contact sentence, and if the content is blank, no error is shown.
				JsonElement jsonDoc = JsonDocument.Parse(ex.InnerException.Message).RootElement;
				string? content = jsonDoc.GetProperty("content").GetString();

				if (!string.IsNullOrWhiteSpace(content))
				{
					string? customErrMsg = string.Empty;
					if (content.Contains("CS90819001"))
					{
						customErrMsg = $"You do not have permission to view details for this policy.";
					}
					else if (content.Contains("CS99000001"))
					{
						customErrMsg = $"Policy Access Control record (TZPAC) not found.";
					}
					// The text embeds an HTML mailto anchor built from the global contact
					// settings.
					customErrMsg += $" Please contact customer service at {GlobalVariables.ContactInfo.CustomerServicePhone} or email <a href = \"mailto:{GlobalVariables.ContactInfo.CustomerServiceEmail}\">{GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.";
					Gnome.ShowError("There was a problem processing your policy.", customErrMsg);
				}
			}
			catch (AccessTokenNotAvailableException ex)
			{
				AppState.IsTimedOut = true;
				AppState.NotifyStateChanged();

				await AppInsights.TrackError(ex, "Access token expired.");
			}
			catch (APIUnauthorizedException ex)
			{
				AppState.IsTimedOut = true;
				AppState.NotifyStateChanged();

				await AppInsights.TrackError(ex, "Access token expired.");
			}
			catch (Exception ex)
			{
				await AppInsights.TrackError(ex, "An error occurred while fetching policy details for policy " + PolicyId);

				Gnome.ShowError();
			}
			finally
			{
				Gnome.StopWaiting();
			}
		}

		private async Task GetFullPolicyDetails(string requiredPolicyId)
		{
			FullPolicyDetail = await APIService.FullPolicyDetail(requiredPolicyId, PolicyHolder.NORRIVANClientId);

			// Card details are fetched only when BillType is exactly "R".
			if (FullPolicyDetail.BillType == "R")
			{
				PolicyCreditCardInfo = await APIService.CreditCardInfoOnPolicy(requiredPolicyId);
			}

			// Common billing is shown only when the list exists and has at least one non-blank
			// entry; for example, ["", " ", "A1"] yields true, and null or an all-blank list
			// yields false.
			if (FullPolicyDetail.CommonBillingInfo != null && FullPolicyDetail.CommonBillingInfo.Any(item => !string.IsNullOrWhiteSpace(item)))
			{
				showCommonBilling = true;
			}
			else
			{
				showCommonBilling = false;
			}
		}

		public string GetOwnerLabel(string ownerType)
		{
			// "P" maps to "Primary " and "C" to "Secondary ". The trailing space lets the label
			// sit directly before a word, and any other code yields an empty string.
			var result = ownerType switch
			{
				"P" => "Primary ",
				"C" => "Secondary ",
				_ => string.Empty,
			};
			return result;
		}

		protected void Cancel()
		{
			showPremiumModal = false;
		}

		protected void ShowPremium()
		{
			showPremiumModal = true;
		}

		public string FormatCurrency(string strnum)
		{
			// Parsing uses the current culture. For example, "1234.5" becomes "$1,234.50" under
			// en-US, while a non-numeric string such as "N/A" is returned unchanged.
			if (Double.TryParse(strnum, out double num))
			{
				var formatted = $"{num:C}";
				return formatted;
			}

			return strnum;
		}

		public void ToggleVisibility(InsuredInfo insuredInfo)
		{
			// Flips the single showInsuredContact flag whichever insured is passed.
			showInsuredContact = !showInsuredContact;
		}

		/// <summary>
		/// Pairs the two arrays by index, skipping null or empty policy entries while still
		/// advancing the index so the pairs stay aligned. For example, ["A1 ", "", "B2"] with ["Y",
		/// "N", "N"] yields [("A1", true), ("B2", false)]. Only an exact "Y" sets the flag, and the
		/// indicator array must reach every non-empty index.
		/// </summary>
		public List<(string name, bool checked_flag)> GetCommonBilling(string[] commonBillingPolicies, string[] commonBillingPolicyListedIndicators)
		{
			var result = new List<(string, bool)>();

			for (int i = 0; i < commonBillingPolicies.Length; i++)
			{
				if (!string.IsNullOrEmpty(commonBillingPolicies[i]))
				{
					var include_link = commonBillingPolicyListedIndicators[i] == "Y";
					result.Add((commonBillingPolicies[i].Trim(), include_link));
				}
			}

			return result;
		}

		/// <summary>
		/// Reloads the page's detail for the chosen commonly billed policy, with the same wait
		/// indicator and the same error handling as the first load.
		/// </summary>
		public async Task CommonBillingHandler(string commonBillingPolicyId)
		{
			Gnome.HideError();
			Gnome.StartWaiting();

			try
			{
				await GetFullPolicyDetails(commonBillingPolicyId);

				StateHasChanged();
			}
			catch (AccessTokenNotAvailableException ex)
			{
				AppState.IsTimedOut = true;
				AppState.NotifyStateChanged();

				await AppInsights.TrackError(ex, "Access token expired.");
			}
			catch (APIUnauthorizedException ex)
			{
				AppState.IsTimedOut = true;
				AppState.NotifyStateChanged();

				await AppInsights.TrackError(ex, "Access token expired.");
			}
			catch (APINotAcceptableException ex)
			{
				JsonElement jsonDoc = JsonDocument.Parse(ex.InnerException.Message).RootElement;
				string? content = jsonDoc.GetProperty("content").GetString();

				if (!string.IsNullOrWhiteSpace(content))
				{
					string? customErrMsg = string.Empty;
					if (content.Contains("CS90819001"))
					{
						customErrMsg = $"You do not have permission to view details for this policy.";
					}
					else if (content.Contains("CS99000001"))
					{
						customErrMsg = $"Policy Access Control record (TZPAC) not found.";
					}

					customErrMsg += $" Please contact customer service at {GlobalVariables.ContactInfo.CustomerServicePhone} or email <a href = \"mailto:{GlobalVariables.ContactInfo.CustomerServiceEmail}\">{GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.";
					Gnome.ShowError("There was a problem processing your policy.", customErrMsg);
				}
			}
			catch (Exception ex)
			{
				await AppInsights.TrackError(ex, "An error occurred while fetching policy details for policy " + commonBillingPolicyId);

				Gnome.ShowError();
			}
			finally
			{
				Gnome.StopWaiting();
			}
		}
	}
}
