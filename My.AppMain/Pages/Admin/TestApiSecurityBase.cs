/*
 * Lets an admin send a government id to one of four client inquiry calls on IAPIService, each
 * behind its own checks, and shows the result or the error. Every inquiry clears Inquiry,
 * validates, raises its own processing flag, awaits the call, stores the result or the exception
 * message, then lowers the flag. The flags feed the Spinner properties, so only the running
 * inquiry's spinner shows. The public inquiry needs only a non-empty id; the other three also need
 * an authenticated user.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Models;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Infrastructure;

namespace My.AppMain.Pages.Admin;

public class TestApiSecurityBase : ComponentBase
{

	#region Injects
	[Inject]
	private IAPIService? ApiService { get; set; }

	[Inject]
	public AuthenticationStateProvider? AuthenticationStateProvider { get; set; }

	#endregion

	#region Protected Properties

	/// <summary>
	/// Starts as an empty user so markup can read it before OnInitializedAsync replaces it.
	/// </summary>
	protected IOktaLoggedInUser OktaUser { get; set; } = new OktaLoggedInUser();

	protected ClientInquiries? Inquiry { get; set; }

	protected string? GovID { get; set; }

	private bool isProcessingPublic { get; set; } = false;

	private bool isProcessingPolicyholder { get; set; } = false;

	private bool isProcessingCustomerService { get; set; } = false;

	private bool isProcessingAdministrator { get; set; } = false;

	protected string? ErrorMessage { get; set; }

	protected string SpinnerClassPublic
	{
		// An empty string leaves the spinner visible; d-none hides it while no public inquiry
		// runs.
		get { return isProcessingPublic ? "" : "d-none"; }
	}

	protected string SpinnerClassPolicyholder
	{
		get { return isProcessingPolicyholder ? "" : "d-none"; }
	}

	protected string SpinnerClassCustomerService
	{
		get { return isProcessingCustomerService ? "" : "d-none"; }
	}

	protected string SpinnerClassAdministrator
	{
		get { return isProcessingAdministrator ? "" : "d-none"; }
	}

	#endregion

	#region Overrides

	protected override async Task OnInitializedAsync()
	{
		OktaUser = await AuthenticationStateProvider!.ToLoggedInUser();
	}

	#endregion

	#region Private Methods

	protected async Task InquirePublic()
	{
		Inquiry = null;
		if (ValidateGovId())
		{
			isProcessingPublic = true;
			try
			{
				var result = await ApiService!.ClientInquiryPublic(GovID!);
				Inquiry = result;
			}
			catch (Exception ex)
			{
				// The flag reset below also runs after this catch, so a failed call still hides
				// the spinner.
				ErrorMessage = ex.Message;
			}
			isProcessingPublic = false;
		}
	}

	protected async Task InquirePolicyholder()
	{
		Inquiry = null;
		// ValidUser runs only when the id is valid, so an id error is not wiped by ValidUser
		// clearing ErrorMessage.
		if (ValidateGovId() && await ValidUser())
		{
			isProcessingPolicyholder = true;
			try
			{
				var result = await ApiService!.ClientInquiryPolicyholder(GovID!);
				Inquiry = result;
			}
			catch (Exception ex)
			{
				// Unlike the other inquiries, this one appends the inner exception text.
				ErrorMessage = $"{ex.Message} {ex.InnerException}";
			}
			isProcessingPolicyholder = false;
		}
	}

	protected async Task InquireCustomerService()
	{
		Inquiry = null;
		if (ValidateGovId() && await ValidUser())
		{
			isProcessingCustomerService = true;
			try
			{
				var result = await ApiService!.ClientInquiryCustomerService(GovID!);
				Inquiry = result;
			}
			catch (Exception ex)
			{
				ErrorMessage = ex.Message;
			}
			isProcessingCustomerService = false;
		}
	}

	protected async Task InquireAdministrator()
	{
		Inquiry = null;
		if (ValidateGovId() && await ValidUser())
		{
			isProcessingAdministrator = true;
			try
			{
				var result = await ApiService!.ClientInquiryAdminstrator(GovID!);
				Inquiry = result;
			}
			catch (Exception ex)
			{
				ErrorMessage = ex.Message;
			}
			isProcessingAdministrator = false;
		}
	}

	private bool ValidateGovId()
	{
		bool bReturn = true;
		ErrorMessage = null;
		if (string.IsNullOrEmpty(GovID))
		{
			ErrorMessage = "Invalid Goverment Id. Try again!";
			bReturn = false;
		}
		return bReturn;
	}

	private async Task<bool> ValidUser()
	{
		bool bReturn = true;
		ErrorMessage = null;
		AuthenticationState? state = await AuthenticationStateProvider!.GetAuthenticationStateAsync();
		if (!state.User.Identity!.IsAuthenticated)
		{
			ErrorMessage = "User not Authenticated.";
			bReturn = false;
		}
		return bReturn;
	}

	protected string ToTitleCase(string value)
	{
		// The value is lowercased first because TextInfo.ToTitleCase leaves all-caps words as they
		// are; "JANE DOE" becomes "jane doe", then "Jane Doe".
		System.Globalization.TextInfo tInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
		return tInfo.ToTitleCase(value.ToLower());
	}
	#endregion
}
