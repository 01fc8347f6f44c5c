/*
 * Loads the signed-in user's policy dashboard. OnInitializedAsync reads the cascaded
 * authentication state and sends customer-service users without a usable impersonated client to
 * /find-customer. Otherwise it loads paperless options and, in the NORRIVAN project, document and
 * agent data for a registration link, then loads the policy list and, when every summary carries a
 * policy ID, fetches each policy's detail in parallel through GetPolicySummary. After the first
 * render a connect modal may open, and token failures set AppState.IsTimedOut rather than showing
 * the error gnome.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared;
using My.Shared.Extensions;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.AppMain.Pages
{
	public class DashboardBase : ComponentBase
	{
		[CascadingParameter]
		public Task<AuthenticationState> AuthState { get; set; }

		[Inject]
		protected IGlobalVariables GlobalVariables { get; set; }

		[Inject]
		private IAPIService APIService { get; set; }

		[Inject]
		private BlazorApplicationInsights.Interfaces.IApplicationInsights AppInsights { get; set; }

		[Inject]
		protected IAppState AppState { get; set; }

		/// <summary>
		/// The policy-load catch blocks call ShowError on this for errors other than token
		/// failures.
		/// </summary>
		protected PageGnome Gnome { get; set; }

		protected List<PolicySummary> PolicySummaries { get; set; }

		protected IAppUser PolicyHolder { get; set; } = new AppUser();

		protected List<PolicyDashboardDetail> PolicyDetails { get; set; } = new List<PolicyDashboardDetail>();

		protected bool hasOnlyAnnuities = false;
		protected bool IsLsEnabled;
		protected bool anyBillingRestricted = false;
		/// <summary>
		/// Set only at the very end of OnInitializedAsync, so it stays false after the
		/// find-customer redirect.
		/// </summary>
		protected bool doneLoading = false;
		public bool NoPolicyExist = false;
		protected bool EligibleForPaperless = false;
		protected bool lastChoice = false;
		protected string CymeTiaUrl { get; set; }

		/// <summary>
		/// Opened both by ShowLSPopup and by OnAfterRenderAsync on the first render.
		/// </summary>
		protected LSConnectModal LSConnectModal { get; set; }

		protected void ShowLSPopup()
		{
			LSConnectModal.Open();
		}

		protected string MyPolicies = "";
		protected IOktaLoggedInUser OktaUser { get; set; } = new OktaLoggedInUser() { LoggedInUser = new AppUser() };

		protected FeatureFlags Features = new FeatureFlags();

		protected ClientDocumentLS ClientDocumentForLS { get; set; }

		protected string CymeTiaRegistrationLink { get; set; }
		[Inject]
		protected ILocalStorageService LocalStorage { get; set; }

		public bool QuadeToUser { get; set; } = false;
		[Inject]
		protected NavigationManager NavigationManager { get; set; }

		/// <summary>
		/// Stays opted out until OnInitializedAsync replaces it, so EligibleForPaperless is
		/// computed from the loaded setting rather than this default.
		/// </summary>
		protected ClientProcessingOption paperlesschoice { get; set; } = new()
		{
			OptedIn = false
		};



		protected override async Task OnInitializedAsync()
		{


			var authState = await AuthState;

			Features = await FeatureFlags.InitializeAsync(APIService);


			OktaUser = authState.User.ToLoggedInUser();
			// True exactly when the logged-in user is in the customer-service role.
			QuadeToUser = OktaUser.LoggedInUser.InRoleCustomerService ? true : false;
			PolicyHolder = authState.User.ToPolicyHolder();



			// Redirects when a customer-service user is logged in and the impersonated user either
			// reports not existing or has no NORRIVAN client ID.
			if (OktaUser?.LoggedInUser?.Exists == true && OktaUser.LoggedInUser.InRoleCustomerService
				&& (OktaUser?.ImpersonatedUser?.Exists == false || !OktaUser.ImpersonatedUser.HasNORRIVANClientId))
			{
				// Returning here skips every data load below, so PolicySummaries stays null and
				// doneLoading stays false.
				NavigationManager.NavigateTo("/find-customer");
				isLoading = false;
				return;
			}


			if (authState.User.Identity.IsAuthenticated)
			{
				Features = await FeatureFlags.InitializeAsync(APIService);
				// IsLsEnabled is set only for authenticated users and otherwise keeps its default
				// of false.
				IsLsEnabled = Features.FlagEnabled("CymeTiaEnabled");

				CymeTiaUrl = $"{GlobalVariables.CymeTia.Domain}/home";
			}


			List<ClientProcessingOption> processingOptions = await APIService.AllProcessingOptions(PolicyHolder.NORRIVANClientId);

			paperlesschoice = paperlessSetting.GetPaperlessSetting(PolicyHolder.NORRIVANClientId, processingOptions);
			// Paperless is offered only to holders who have not already opted in.
			EligibleForPaperless = !paperlesschoice.OptedIn;

			// Cleared before the NORRIVAN fetches and the policy list load, so those complete
			// after the page stops showing its loading state.
			isLoading = false;

			if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
			{
				AgentDetail? agentDetail = null;


				// Token failures mark the session timed out and leave ClientDocumentForLS as it
				// was; any other failure sets it to null, which makes showLSBanner return false.
				try
				{
					ClientDocumentForLS = await APIService.AvailableLSDocuments(PolicyHolder.NORRIVANClientId);
					agentDetail = await APIService.AgentDetail(PolicyHolder.NORRIVANClientId);
				}
				catch (AccessTokenNotAvailableException ex)
				{
					AppState.IsTimedOut = true;
					AppState.NotifyStateChanged();

					await GlobalExtentions.TrackError(AppInsights, ex,
						"Access token expired.");
				}
				catch (APIUnauthorizedException ex)
				{
					AppState.IsTimedOut = true;
					AppState.NotifyStateChanged();

					await GlobalExtentions.TrackError(AppInsights, ex,
						"Access token expired.");
				}
				catch (Exception)
				{
					ClientDocumentForLS = null;
				}

				// The registration link is built only when the banner will show, using the agent's
				// branch and the owner's email.
				if (showLSBanner())
				{
					ContactSummary? ownerRecord = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);
					// The query string is Base64-encoded and then URL-escaped, because Base64
					// output can contain '+', '/' and '=' characters.
					string cymeTiaData = My.Shared.Extensions.Extensions.EncodeToBase64($"ClientID={OktaUser.LoggedInUser.NORRIVANClientId}&AgencyID={agentDetail.BranchId}&FirstName={OktaUser.LoggedInUser.FirstName}&LastName={OktaUser.LoggedInUser.LastName}&Email={ownerRecord.Email}&Centrian=False");
					CymeTiaRegistrationLink = $"{GlobalVariables.CymeTia.Domain}/registration/" +
						$"{GlobalVariables.CymeTia.RegisterToken}/step2?utm_source=mysbli&utm_medium=banner&utm_campaign=banner1&data={Uri.EscapeDataString(cymeTiaData)}";
				}
			}
			try
			{
				PolicySummaries = await APIService.PolicyList(PolicyHolder.NORRIVANClientId, true);
				// One summary with an empty PolicyID is enough to treat the holder as having no
				// policies; the scan stops at the first one.
				foreach (PolicySummary policy in PolicySummaries)
				{
					if (string.IsNullOrEmpty(policy.PolicyID))
					{
						NoPolicyExist = true;
						break;
					}
				}

				// With NoPolicyExist set, no details are fetched and PolicyDetails stays empty.
				if (!NoPolicyExist)
				{
					await GetPolicySummary();
				}
			}
			catch (InvalidOperationException ex)
			{
				await GlobalExtentions.TrackError(AppInsights, ex,
						"An error occurred while getting Policy dashboard data.");
				Gnome.ShowError();
			}
			catch (AccessTokenNotAvailableException ex)
			{
				AppState.IsTimedOut = true;
				AppState.NotifyStateChanged();

				await GlobalExtentions.TrackError(AppInsights, ex,
					"Access token expired.");
			}
			catch (APIUnauthorizedException ex)
			{
				AppState.IsTimedOut = true;
				AppState.NotifyStateChanged();

				await GlobalExtentions.TrackError(AppInsights, ex,
					"Access token expired.");
			}
			catch (Exception ex)
			{
				await GlobalExtentions.TrackError(AppInsights, ex,
						"An error occurred while fetching Policy dashboard data.");
				Gnome.ShowError();
			}
			doneLoading = true;


		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{
				// Flags are loaded again here rather than reusing Features.
				FeatureFlags featureFlags = await FeatureFlags.InitializeAsync(APIService);
				if (featureFlags.FlagEnabled("CymeTiaEnabled"))
				{
					if (String.IsNullOrEmpty(PolicyHolder.CymeTiaId) && GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
					{
						// A stored true under "LsConnectClosed" keeps the modal from reopening.
						bool hasLsConnectClosed = await LocalStorage.GetItemAsync<bool>("LsConnectClosed");
						if (!hasLsConnectClosed)
						{
							LSConnectModal.Open();
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the heading to "My Annuities" only when at least one summary has type "A" and none
		/// has type "L": types A, A give annuities; A, L give "My Policies"; an empty list also
		/// gives "My Policies". The first StateHasChanged renders the heading before any detail
		/// arrives.
		/// </summary>
		private async Task GetPolicySummary()
		{
			hasOnlyAnnuities = false;
			if (PolicySummaries.Any(p => p.PolicyType == "A") &&
				!PolicySummaries.Any(p => p.PolicyType == "L"))
			{
				MyPolicies = "My Annuities";
				hasOnlyAnnuities = true;
			}
			else
			{
				MyPolicies = "My Policies";
			}

			StateHasChanged();

			List<Task> tasks = new List<Task>();

			// All detail requests start before any is awaited and run concurrently; Task.WhenAll
			// waits for every one.
			foreach (var policyID in PolicySummaries)
			{
				tasks.Add(GetPolicyDetail(policyID.PolicyID));
			}

			await Task.WhenAll(tasks);
			StateHasChanged();
		}

		/// <summary>
		/// Builds initials from the first and last space-separated words, e.g. "Ann Lee Roe" gives
		/// "AR". Empty words are skipped, and a name with no words gives an empty pill.
		/// </summary>
		protected static MarkupString ConvertToPill(string beneName)
		{
			string[] splitName = beneName.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (splitName.Length == 0)
			{
				return new MarkupString(string.Empty);
			}
			return (new MarkupString($"{splitName[0].Substring(0, 1)}{splitName[splitName.Length - 1].Substring(0, 1)}"));
		}

		/// <summary>
		/// Any other code, including null, falls through to "Direct Bill".
		/// </summary>
		protected static MarkupString TranslateBillTypeCode(string code)
		{
			return code switch
			{
				"4" => new MarkupString("Bank Transfer"),
				"G" => new MarkupString("Partner Direct Pay"),
				"R" => new MarkupString("Recurring Credit Card"),
				_ => new MarkupString("Direct Bill"),
			};
		}

		/// <summary>
		/// Drops the fraction only when the text after the first dot is exactly "00": "12.00" gives
		/// "12", "12.50" stays "12.50", and "12" stays "12".
		/// </summary>
		protected static MarkupString DecimalCheck(string amt)
		{
			var bits = amt.Split('.');
			if (bits.Length == 1)
			{
				return new MarkupString(bits[0]);
			}
			else
			{
				if (bits[1] == "00")
				{
					return new MarkupString(bits[0]);
				}
				else
				{
					return new MarkupString($"{amt}");
				}
			}
		}

		/// <summary>
		/// Payment is offered only in the NORRIVAN project, with a positive amount due, billing
		/// not restricted, and PaymentAllowed equal to "Y".
		/// </summary>
		protected bool CanPay(double AmountDue, string RestrictBill, string PaymentAllowed)
		{
			if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
			{
				if (AmountDue > 0 && !BillingRestricted(RestrictBill) && PaymentAllowed == "Y")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only the codes "O", "X" and "D" count as restricted; null or any other value does not.
		/// </summary>
		protected static bool BillingRestricted(string RestrictBill)
		{
			if (RestrictBill == "O" || RestrictBill == "X" || RestrictBill == "D")
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// The value is HTML-encoded before it is inserted into markup.
		/// </summary>
		protected static MarkupString FormatEmail(string email)
		{
			string encoded = System.Net.WebUtility.HtmlEncode(email);
			return new MarkupString($"<a href=\"mailto:{encoded}\">{encoded}</a>");
		}

		/// <summary>
		/// Encoded the same way as FormatEmail before it goes into the tel link.
		/// </summary>
		protected static MarkupString FormatPhone(string telephone)
		{
			string encoded = System.Net.WebUtility.HtmlEncode(telephone);
			return new MarkupString($"<a href=\"tel:{encoded}\">{encoded}</a>");
		}

		/// <summary>
		/// Each detail is added after its own request finishes, so PolicyDetails follows completion
		/// order, not the order of PolicySummaries.
		/// </summary>
		private async Task GetPolicyDetail(string policyID)
		{
			PolicyDetails.Add(await APIService.PolicyDashboardDetail(policyID));
		}

		protected bool showLSBanner()
		{
			if (ClientDocumentForLS != null)
			{
				// Looks for any policy document whose DocId contains "POLPK" in any client
				// document; the banner shows only when that holds and NewDocuments is true.
				bool hasMyPolicyTypeDocument = ClientDocumentForLS.ClientDocuments.Exists(d => d.PolicyDocuments.Any(pd => pd.DocId.Contains("POLPK")));
				return ClientDocumentForLS.NewDocuments && hasMyPolicyTypeDocument;
			}
			return false;
		}

		protected bool isLoading = true;

		protected PaperlessSetting paperlessSetting = new();
	}
}
