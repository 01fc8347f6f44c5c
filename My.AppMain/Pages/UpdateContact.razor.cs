/*
 * Loads the signed-in owner's contact details into an editable copy and saves that copy back
 * through the API service. OnInitializedAsync derives the policy holder from the authentication
 * claims, fetches the contact summary and copies its fields into ContactInformation, which the
 * page edits. UpdateContactInfo sends that object and records the result in isUpdated, and
 * resetGnome clears the success display. On either call, token-expiry errors set the shared
 * AppState timed-out flag and notify its listeners instead of showing a page error; any other
 * failure shows the PageGnome error and is logged.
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
using System.Linq.Expressions;
using System.Text.Encodings.Web;
using System.Web;
using static My.AppMain.Pages.UpdateContactBase;

namespace My.AppMain.Pages
{
	public class UpdateContactBase : ComponentBase
	{
		[CascadingParameter]
		public Task<AuthenticationState> AuthState { get; set; }

		[Inject]
		private IAPIService APIService { get; set; }

		[Inject]
		private NavigationManager NavigationManager { get; set; }

		[Inject]
		protected IGlobalVariables GlobalVariables { get; set; }

		[Inject]
		private IApplicationInsights AppInsights { get; set; }

		[Inject]
		private IAppState AppState { get; set; }

		protected IAppUser PolicyHolder { get; set; }


		/// <summary>
		/// Tracks which stage the page shows. Catastrophe is set when loading the contact data
		/// fails.
		/// </summary>
		protected enum UpdateContactStep
		{
			MakeChange = 1,
			Success = 2,
			Catastrophe = 99,
		}

		protected PageGnome Gnome { get; set; }


		/// <summary>
		/// Starts as an empty instance so the form always has a non-null model, even before loading
		/// finishes or if loading fails.
		/// </summary>
		protected ContactSummaryValidate ContactInformation { get; set; } = new ContactSummaryValidate();

		protected ContactSummary ContactSummary { get; set; }

		/// <summary>
		/// True only after a save reports success; cleared by a failed save, an exception, or
		/// resetGnome.
		/// </summary>
		protected bool isUpdated;

		protected UpdateContactStep CurrentStep { get; set; } = UpdateContactStep.MakeChange;

		protected override async Task OnInitializedAsync()
		{
			AuthenticationState authState = await AuthState;

			PolicyHolder = authState.User.ToPolicyHolder();

			try
			{
				// NORRIVANClientId selects the record and UserName is passed too; both come from
				// the signed-in user's claims, so no other owner's record is requested here.
				ContactSummary = await APIService.OwnerContact(PolicyHolder.NORRIVANClientId, PolicyHolder.UserName);

				// Copying field by field means edits change ContactInformation but not
				// ContactSummary. Username comes from the claims rather than from the API
				// response.
				ContactInformation = new()
				{
					BusinessPhone = ContactSummary.BusinessPhone,
					CellPhone = ContactSummary.CellPhone,
					ClientId = ContactSummary.ClientId,
					Email = ContactSummary.Email,
					HomePhone = ContactSummary.HomePhone,
					ImageRightDrawer = ContactSummary.ImageRightDrawer,
					Name = ContactSummary.Name,
					TimestampIngenium = ContactSummary.TimestampIngenium,
					Username = PolicyHolder.UserName,
				};

				CurrentStep = UpdateContactStep.MakeChange;
			}
			catch (AccessTokenNotAvailableException ex)
			{
				// Both token-expiry exception types are handled the same way. The page step is
				// left unchanged so that the shared timed-out state can take over.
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
				// This path relies on Gnome already being assigned when the exception is caught.
				Gnome.ShowError();
				CurrentStep = UpdateContactStep.Catastrophe;

				await AppInsights.TrackError(ex, "Retrieve owner contact information failed");
			}
		}

		protected async Task UpdateContactInfo()
		{
			Gnome.HideError();
			Gnome.StartWaiting();

			try
			{
				// A false result is not an exception. It is treated as a failure that shows the
				// error and logs a message without an exception object.
				var saved = await APIService.OwnerContactUpdate(ContactInformation);
				if (saved)
				{
					isUpdated = true;
				}
				else
				{
					isUpdated = false;
					Gnome.ShowError();
					await AppInsights.TrackError(null, "Account information not updated");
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
				isUpdated = false;
				Gnome.ShowError();

				await AppInsights.TrackError(ex, "Update owner contact information failed");
			}

			// No catch block rethrows, so the wait indicator is stopped after success and after
			// every caught failure.
			Gnome.StopWaiting();
		}

		/// <summary>
		/// Hides the success message and clears isUpdated. The ChangeEventArgs parameter lets it
		/// serve as an input change handler.
		/// </summary>
		protected void resetGnome(ChangeEventArgs e)
		{
			Gnome.HideSuccess();
			isUpdated = false;
		}
	}
}
