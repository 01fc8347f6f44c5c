/*
 * Drives a four-step username recovery wizard for individual, company or trust clients. The chosen
 * ClientTypeEnum selects which form is sent to validation. It also selects which form's fields are
 * copied into portal2FvDto before a verification code is sent. VerifyCode takes the recovered
 * username from a valid response and moves to step 4. Step changes go through StepChanged, which
 * keeps currentStep, Gnome's step number and the Wizard's active step in line.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Pages;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Infrastructure.SharedVariables;
using My.Shared.Models;

namespace My.AppMain.Pages
{
	using static ForgotUsernameBase;

	public class ForgotUsernameBase : ComponentBase
	{
		protected Wizard Wiz;
		
		#region Data Models
		protected PersonValidate personalInfo = new();
		protected CompanyValidate companyInfo = new();
		/// <summary>
		/// Trusts use the same CompanyValidate shape and the same API call as companies.
		/// </summary>
		protected CompanyValidate trustInfo = new();
		protected Portal2FvDto portal2FvDto;
		protected RecoveryStep currentStep = RecoveryStep.Step1;
		protected TwoFaEnum contactInfo;
		protected string twoFactorVerificationCode;
		protected string Username;
		protected ClientTypeEnum clientType;
		protected EditContext clientTypeEditContext;
		private const string GENERIC_ERROR = "Sorry, we don't recognize the details you provided. Please recheck the information entered and try again.";
		#endregion

		#region Injectors
		[Inject]
		private IAPIService APIService { get; set; }

		[Inject]
		protected IGlobalVariables GlobalVariables { get; set; }

		protected PageGnome Gnome { get; set; }
		#endregion

		#region Event Methods

		protected void ClientTypeSet(ChangeEventArgs evt)
		{
			// An unparseable value leaves parsedEnum at default(ClientTypeEnum).
			Enum.TryParse((string)evt.Value, out ClientTypeEnum parsedEnum);
			clientType = parsedEnum;
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
			// The context wraps a boxed copy of clientType taken here, so it does not see later
			// assignments made by ClientTypeSet.
			clientTypeEditContext = new EditContext(clientType);
		}

		protected void SetWizardStep(RecoveryStep step)
		{
			currentStep = step;
			Gnome.WizardCurrentStep = (int)step;
			Wiz.SetActiveStep(step.ToString());
		}

		protected void StepChanged(int stepNumber) 
		{ 
			SetWizardStep((RecoveryStep) stepNumber); 
		}

		protected async Task GetResults()
		{
			Gnome.StartWaiting();

			try
			{
				// If clientType matches none of the three types, no API call is made and
				// portal2FvDto keeps its earlier value. The code still moves to step 2.
				if (clientType == ClientTypeEnum.Individual)
				{
					portal2FvDto = await APIService.PersonValidate(personalInfo);
				}
				else if (clientType == ClientTypeEnum.Company)
				{
					portal2FvDto = await APIService.CompanyValidate(companyInfo);
				}
				else if (clientType == ClientTypeEnum.Trust)
				{
					portal2FvDto = await APIService.CompanyValidate(trustInfo);
				}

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

			Gnome.StopWaiting();
		}

		protected async Task SendCode()
		{
			Gnome.StartWaiting();

			try
			{
				// SMS sends to the cell phone, and any other method sends to the email address.
				if ((int)contactInfo == (int)TwoFaEnum.SMS)
				{
					portal2FvDto.VerificationAddress = portal2FvDto.CellPhone;
				}
				else 
				{
					portal2FvDto.VerificationAddress = portal2FvDto.Email;
				}

				portal2FvDto.VerificationMethod = contactInfo;

				// Individuals supply the last four of the SSN as GovtIdLast4, while companies and
				// trusts supply TaxpayerID in that field.
				if (clientType == ClientTypeEnum.Individual)
				{
					portal2FvDto.FirstName = personalInfo.FirstName;
					portal2FvDto.LastName = personalInfo.LastName;
					portal2FvDto.GovtIdLast4 = personalInfo.SSNLastFour;
					portal2FvDto.PostalCode = personalInfo.PostalCode;

				}
				else if (clientType == ClientTypeEnum.Company)
				{
					portal2FvDto.CompanyName = companyInfo.CompanyName;
					portal2FvDto.GovtIdLast4 = companyInfo.TaxpayerID;
					portal2FvDto.PostalCode = companyInfo.PostalCode;
				}
				else if (clientType == ClientTypeEnum.Trust)
				{
					portal2FvDto.CompanyName = trustInfo.CompanyName;
					portal2FvDto.GovtIdLast4 = trustInfo.TaxpayerID;
					portal2FvDto.PostalCode = trustInfo.PostalCode;
				}

				// Clearing the message and code means a resend starts without a previously entered
				// code.
				portal2FvDto.TwoFvMessage = string.Empty;
				portal2FvDto.VerificationCd = string.Empty;

				if (await APIService.Send2FVCode(portal2FvDto))
				{
					Gnome.HideError();
					StepChanged(3);
				}
				else
				{
					// A false result shows Gnome's default error, the same as an exception.
					Gnome.ShowError();
				}
			}
			catch
			{
				Gnome.ShowError();
			}
			
			Gnome.StopWaiting();
		}

		protected async Task VerifyCode()
		{
			Gnome.StartWaiting();
			try
			{
				portal2FvDto.VerificationCd = this.twoFactorVerificationCode;

				var response = await APIService.Verify2FVCode(portal2FvDto);

				// A valid code stores the returned username for step 4. An expired code asks for a
				// resend. Any other response, including a wrong but unexpired code, gets the
				// "Something went wrong" message.
				if (response.TwoFvValid)
				{
					Gnome.HideError();
					Username = response.Username;
					StepChanged(4);    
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
			catch (APIBadRequestException)
            {
				Gnome.ShowError("", GENERIC_ERROR);
			}
			catch
			{
				Gnome.ShowError();
			}

			// The indicator stops in every outcome, including caught exceptions.
			Gnome.StopWaiting();
		}
		#endregion

		/// <summary>
		/// Values equal the wizard step numbers passed to StepChanged.
		/// </summary>
		protected enum RecoveryStep
		{
			Step1 = 1,
			Step2 = 2,
			Step3 = 3,
			Step4 = 4,
		}
	}
}
