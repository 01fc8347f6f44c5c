/*
 * Drives a five-step password recovery wizard: identity check, choice of text or email, code
 * entry, new password, and step 5. Each async handler calls the API service. On success it hides
 * any error and advances through StepChanged; on failure it shows an error and stays on the
 * current step. The portal2FvDto returned by ValidateIdentity is carried into SendCode, VerifyCode
 * and ResetPassword, so these need it set first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Pages;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Infrastructure.SharedVariables;
using My.Shared.Models;
using System.ComponentModel.DataAnnotations;

namespace My.AppMain.Pages
{
	using static ForgotPasswordBase;

	public class ForgotPasswordBase : ComponentBase
	{
		protected Wizard Wiz;

		#region Data Models
		protected IdentityValidate identityValidate = new();
		protected RecoveryStep currentStep = RecoveryStep.Step1;
		/// <summary>
		/// Shown for a bad-request response, so the message does not reveal which detail was wrong.
		/// </summary>
		private const string GENERIC_ERROR = "Sorry, we don't recognize the details you provided. Please recheck the information entered and try again.";
		protected string errorMessage = null;

		protected Portal2FvDto portal2FvDto;
		protected TwoFaEnum contactInfo;
		protected string twoFactorVerificationCode;
		protected PasswordConfirmation passwordConfirmation = new();
		#endregion

		#region Injectors
		[Inject]
		private IAPIService APIService { get; set; }

		[Inject]
		protected IGlobalVariables GlobalVariables { get; set; }

		[Inject]
		protected ISegment Segment { get; set; }

		protected PageGnome Gnome { get; set; }
		#endregion

		#region Event Methods
		protected void SetWizardStep(RecoveryStep step)
		{
			currentStep = step;
			// Enum values equal the wizard step numbers, so the cast gives 1 to 5.
			Gnome.WizardCurrentStep = (int) step;
			// ToString yields the member name, such as "Step3", which the Wizard uses as the step
			// key.
			Wiz.SetActiveStep(step.ToString());
		}

		protected void StepChanged(int stepNumber) 
		{ 
			// The cast is unchecked. A number outside 1 to 5 yields an unnamed value whose
			// ToString is just its digits.
			SetWizardStep((RecoveryStep) stepNumber); 
		}

		protected async Task ValidateIdentity()
		{
			try
			{
				portal2FvDto = await APIService.IdentityValidate(identityValidate);
				Gnome.HideError();
				StepChanged(2);
			}
			catch (APIBadRequestException)
            {
				Gnome.ShowError("", GENERIC_ERROR);
			}
			catch
			{
				Gnome.ShowError();
			}
		}

		protected void TwoFATypeSet(ChangeEventArgs evt)
		{
			// The parse result is ignored. Unparseable text leaves parsedEnum at
			// default(TwoFaEnum), the zero value.
			Enum.TryParse((string)evt.Value, out TwoFaEnum parsedEnum);
			contactInfo = parsedEnum;
		}

		protected async Task SendCode()
		{
			Gnome.StartWaiting();

			try
			{
				// SMS sends to the cell phone. Any other method, including that default, sends to
				// the email address.
				if ((int)contactInfo == (int)TwoFaEnum.SMS)
				{
					portal2FvDto.VerificationAddress = portal2FvDto.CellPhone;
				}
				else 
				{
					portal2FvDto.VerificationAddress = portal2FvDto.Email;
				}

				portal2FvDto.VerificationMethod = contactInfo;
				// Copies the step 1 username and last four digits into the DTO. Clearing the
				// message and code means a resend does not carry the previous code.
				portal2FvDto.Username = identityValidate.UserName;
				portal2FvDto.GovtIdLast4 = identityValidate.SSNLastFour;
				portal2FvDto.TwoFvMessage = string.Empty;
				portal2FvDto.VerificationCd = string.Empty;

				// A false result gets a specific message. An exception gets the default error.
				if (await APIService.Send2FVCode(portal2FvDto))
				{
					Gnome.HideError();
					StepChanged(3);
				}
				else
				{
					Gnome.ShowError("", "Something went wrong.Please try again later.");
				}
			}
			catch
			{
				Gnome.ShowError();
			}

			// The indicator stops after success, a false result or a caught exception.
			Gnome.StopWaiting();
		}

		protected async Task VerifyCode()
		{
			Gnome.StartWaiting();

			try
			{
				portal2FvDto.VerificationCd = this.twoFactorVerificationCode;

				var response = await APIService.Verify2FVCode(portal2FvDto);

				// Validity is checked first, so a valid code wins even if the expired flag is also
				// set. An invalid, unexpired code is reported as incorrect.
				if (response.TwoFvValid)
				{
					Gnome.HideError();
					StepChanged(4);
				}
				else if (!response.TwoFvHasExpired && !response.TwoFvValid)
				{
					Gnome.ShowError("", "Incorrect code. Please double-check your code and try again.");
				}
				else if (response.TwoFvHasExpired)
				{
					Gnome.ShowError("", "Your security code has expired, please use the 'Resend Code' button below to have a new code sent.");
				}
				else
				{
					Gnome.ShowError("", "Something went wrong.  Please try again later.");
				}
			}
			catch
			{
				Gnome.ShowError();
			}		
			
			Gnome.StopWaiting();
		}

		protected async Task ResetPassword()
		{
			Gnome.StartWaiting();

			try
			{
				portal2FvDto.Password = passwordConfirmation.Password;

				if (await APIService.ResetPassword(portal2FvDto))
				{
					// The event is tracked only after a successful reset, carrying the username.
					await Segment.TrackEvent("password_successfully_changed", new(null, portal2FvDto.Username, null, null));
					Gnome.HideError();
					StepChanged(5);
				}
				else
				{
					Gnome.ShowError("", "Something went wrong.  Please try again later.");
				}
			}
			catch
			{
				Gnome.ShowError();
			}
			
			Gnome.StopWaiting();
		}
		#endregion

		/// <summary>
		/// Numbered from 1 to match the wizard steps that StepChanged receives.
		/// </summary>
		protected enum RecoveryStep
		{
			Step1 = 1,
			Step2 = 2,
			Step3 = 3,
			Step4 = 4,
			Step5 = 5,
		}
	}
}
