/*
 * Drives a four-stage death-claim form. Each submit validates only the current stage's properties
 * of claimInfo and moves forward, and a submit on Confirmation posts claimInfo through
 * APIService.SubmitDeathClaim. After the first render it loads "txrole" external codes and address
 * options, and GetRelationshipText maps a relationship code to its display text. The SendPkgTo and
 * SendPkgBy properties copy their enum choice into claimInfo as a string and refill or clear the
 * recipient fields. Token failures mark AppState as timed out; other failures go into an
 * error-message string.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Components;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using My.AppMain.Interfaces;
using System.Net.Http;
using System.ComponentModel.DataAnnotations;
using System.Security.AccessControl;

namespace My.AppMain.Pages
{
    public class DeathClaimBase : ComponentBase
    {
        /// <summary>
        /// Declaration order matters: TryGoToNextStep and GoToPreviousStep use ++, -- and
        /// comparisons on these values, and CurrentStepIndex casts them to 0 through 3.
        /// </summary>
        public enum ClaimSteps
        {
            Step1,
            Step2,
            Step3,
            Confirmation
        }
        /// <summary>
        /// The member name is what claimInfo.SendPkgTo receives through ToString, so renaming a
        /// member changes the submitted value.
        /// </summary>
        public enum DeliveryMethod
        {
            Undefined,
            tome,
            tosomeoneelse
        }

        /// <summary>
        /// As with DeliveryMethod, the member name becomes claimInfo.SendPkgBy, so "mail" and
        /// "email" are the values sent.
        /// </summary>
        public enum ToMailing
        {
            Undefined,
            mail,
            email
        }

        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }
        [Inject]
        protected IAPIService APIService { get; set; }
        [Inject]
        protected HttpClient Http { get; set; }
        [Inject] private IAppState AppState { get; set; }

        public string ErrorMessages { get; set; }
        public bool IsSubmissionSuccessful { get; set; }
        protected ExternalCodesData externalCodesData { get; set; }
        protected AddyOptions AddressOptions { get; set; }

        protected PageGnome Gnome { get; set; }
        public string GetStepTitle(ClaimSteps step)
        {
            return step switch
            {
                ClaimSteps.Step1 => "Provide Insured/Annuitant Information",
                ClaimSteps.Step2 => "Provide Information on Person Filing Claim(s)",
                ClaimSteps.Step3 => "Where shall we send the claims package?",
                ClaimSteps.Confirmation => "Confirm Request",
                _ => "Unknown Step",
            };
        }

        public DeathClaimValidate claimInfo = new DeathClaimValidate();
        private bool isLoading = true;

        protected string pageTitle;
        private string errorMessage;

        /// <summary>
        /// Country defaults to "US" before the form first renders.
        /// </summary>
        protected override void OnInitialized()
        {
            claimInfo.Country = "US";
        }

        /// <summary>
        /// Codes and address options load only on the first render; a load failure goes into the
        /// private errorMessage, not the ErrorMessages used by submission.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
		{
            try
            {
                if (firstRender)
                {
                    externalCodesData = await APIService.GetExternalCodes("txrole");
                    AddressOptions = await APIService.AddressOptions();
                }
            }
            catch (AccessTokenNotAvailableException)
            {
                // Access token issues
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (APIUnauthorizedException)
            {
                // APIs denied this request
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (Exception ex)
            {
                // Catch any other exceptions
                errorMessage = "Failed to load external codes: " + ex.Message;
            }
        }

        /// <summary>
        /// The getter joins with "; " and the setter splits on newline, space, comma and semicolon,
        /// dropping empty pieces: "A1, B2;C3" becomes ["A1","B2","C3"] and then displays as "A1;
        /// B2; C3". Blank or whitespace-only input sets PolicyNumbers to null.
        /// </summary>
        public string PolicyNumbersText
        {
            get => claimInfo.PolicyNumbers != null ? string.Join("; ", claimInfo.PolicyNumbers) : string.Empty;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    claimInfo.PolicyNumbers = null;
                }
                else
                {
                    claimInfo.PolicyNumbers = value
                    .Split(new[] { '\n', ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Trim())
                    .ToArray();
                }
            }
        }

        public int CurrentStepIndex => (int)CurrentStep;

        public ClaimSteps CurrentStep = ClaimSteps.Step1;
        protected bool isSubmitting = false;


        private DeliveryMethod _sendPkgTo;
        /// <summary>
        /// The setter acts only on a real change, so setting the same choice again neither resets
        /// the recipient fields nor re-renders.
        /// </summary>
        public DeliveryMethod SendPkgTo
        {
            get => _sendPkgTo;
            set
            {
                if (_sendPkgTo != value)
                {
                    _sendPkgTo = value;
                    claimInfo.SendPkgTo = value.ToString();
                    OnDeliveryMethodChanged();
                }
            }
        }
        private ToMailing _sendPkgBy;
        public ToMailing SendPkgBy
        {
            get => _sendPkgBy;
            set
            {
                if (_sendPkgBy != value)
                {
                    _sendPkgBy = value;
                    claimInfo.SendPkgBy = value.ToString();
                    OnClaimPkgByChanged();
                }
            }
        }
        /// <summary>
        /// Choosing "tome" copies the claimant's name and relationship into the recipient fields.
        /// First name "Ann", initial "B" and last name "Roe" give "Ann B Roe". Choosing
        /// "tosomeoneelse" blanks them for fresh entry, and Undefined leaves them untouched.
        /// </summary>
        private void OnDeliveryMethodChanged()
        {
            if (SendPkgTo == DeliveryMethod.tome)
            {
                claimInfo.RecipientName = claimInfo.ClaimantFirstName + " " + claimInfo.ClaimantMiddleInitial + " " + claimInfo.ClaimantLastName;
                claimInfo.RelationshipToRecipient = claimInfo.RelationshipToInsured;
                // The recipient email follows the claimant's email only when delivery is by email;
                // otherwise both recipient email fields are nulled.
                if (SendPkgBy == ToMailing.email)
                {
                    claimInfo.RecipientEmail = claimInfo.Email;
                }
                else
                {
                    claimInfo.RecipientEmail = null;
                    claimInfo.CRecipientEmail = null;
                }
            }
            else if (SendPkgTo == DeliveryMethod.tosomeoneelse)
            {
                claimInfo.RecipientEmail = string.Empty;
                claimInfo.CRecipientEmail = string.Empty;
                claimInfo.RecipientName = string.Empty;
                claimInfo.RelationshipToRecipient = null;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Does not check SendPkgTo, so picking email copies the claimant's email even when the
        /// package goes to someone else.
        /// </summary>
        private void OnClaimPkgByChanged()
        {
            if (SendPkgBy == ToMailing.email)
            {
                claimInfo.RecipientEmail = claimInfo.Email;
            }
            else
            {
                claimInfo.RecipientEmail = null;
                claimInfo.CRecipientEmail = null;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Stops at Confirmation; calling it there does nothing and skips the re-render.
        /// </summary>
        public void TryGoToNextStep()
        {
            if (CurrentStep < ClaimSteps.Confirmation)
            {
                CurrentStep++;
                StateHasChanged();
            }
        }

        public void GoToPreviousStep()
        {
            if (CurrentStep > ClaimSteps.Step1)
            {
                CurrentStep--;
                StateHasChanged();
            }
        }

        /// <summary>
        /// On Confirmation, ValidateCurrentStep has no rules to check and returns true, so the
        /// submit goes straight to SubmitClaimAsync. isSubmitting is cleared and the page
        /// re-rendered whether or not validation passed.
        /// </summary>
        public async Task HandleValidSubmitAsync()
        {
            isSubmitting = true;

            if (ValidateCurrentStep())
            {
                if (CurrentStep < ClaimSteps.Confirmation)
                {
                    TryGoToNextStep();
                }
                else
                {
                    await SubmitClaimAsync();
                }
            }
            else
            {
                ErrorMessages = "Validation errors. Please correct them before proceeding.";
            }

            isSubmitting = false;
            StateHasChanged();

        }

        /// <summary>
        /// Only the members listed for the current stage are checked against their validation
        /// attributes, reusing one context with MemberName reset before each call. Confirmation has
        /// no case, so no results are added and it passes.
        /// </summary>
        public bool ValidateCurrentStep()
        {
            var validationResults = new List<ValidationResult>();
            var validationContext = new ValidationContext(claimInfo, serviceProvider: null, items: null);

            switch (CurrentStep)
            {
                case ClaimSteps.Step1:
                    validationContext.MemberName = nameof(claimInfo.FirstName);
                    Validator.TryValidateProperty(claimInfo.FirstName, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.LastName);
                    Validator.TryValidateProperty(claimInfo.LastName, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.DateOfBirth);
                    Validator.TryValidateProperty(claimInfo.DateOfBirth, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.DateOfDeath);
                    Validator.TryValidateProperty(claimInfo.DateOfDeath, validationContext, validationResults);
                    break;
                case ClaimSteps.Step2:
                    validationContext.MemberName = nameof(claimInfo.RelationshipToInsured);
                    Validator.TryValidateProperty(claimInfo.RelationshipToInsured, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.ClaimantFirstName);
                    Validator.TryValidateProperty(claimInfo.ClaimantFirstName, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.ClaimantLastName);
                    Validator.TryValidateProperty(claimInfo.ClaimantLastName, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.Email);
                    Validator.TryValidateProperty(claimInfo.Email, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.CEmail);
                    Validator.TryValidateProperty(claimInfo.CEmail, validationContext, validationResults);
                    break;
                case ClaimSteps.Step3:
                    validationContext.MemberName = nameof(claimInfo.SendPkgTo);
                    Validator.TryValidateProperty(claimInfo.SendPkgTo, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.RecipientName);
                    Validator.TryValidateProperty(claimInfo.RecipientName, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.SendPkgBy);
                    Validator.TryValidateProperty(claimInfo.SendPkgBy, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.CRecipientEmail);
                    Validator.TryValidateProperty(claimInfo.CRecipientEmail, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.AddressLine1);
                    Validator.TryValidateProperty(claimInfo.AddressLine1, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.City);
                    Validator.TryValidateProperty(claimInfo.City, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.State);
                    Validator.TryValidateProperty(claimInfo.State, validationContext, validationResults);
                    validationContext.MemberName = nameof(claimInfo.ZipCode);
                    Validator.TryValidateProperty(claimInfo.ZipCode, validationContext, validationResults);
                    break;
            }

            // Passes only when no member produced a validation result.
            return !validationResults.Any();
        }

        /// <summary>
        /// A false reply from the API leaves IsSubmissionSuccessful unchanged and sets a failure
        /// message. Token exceptions mark the session timed out, and any other exception's message
        /// is shown.
        /// </summary>
        public async Task SubmitClaimAsync()
        {
            try
            {
                if (await APIService.SubmitDeathClaim(claimInfo))
                {
                    IsSubmissionSuccessful = true;
                    StateHasChanged();
                }
                else
                {
                    ErrorMessages = $"Failed to submit claim: ";
                }
            }
            catch (AccessTokenNotAvailableException)
            {
                // Access token issues
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (APIUnauthorizedException)
            {
                // APIs denied this request
                AppState.IsTimedOut = true;
                AppState.NotifyStateChanged();
            }
            catch (Exception ex)
            {
                ErrorMessages = $"Exception occurred: {ex.Message}";
            }
        }
        /// <summary>
        /// Returns the first external code whose key matches, or the key itself when no code
        /// matches.
        /// </summary>
        public string GetRelationshipText(string key) => externalCodesData.ExternalCodes.FirstOrDefault(e => e.key == key)?.value ?? key;
    }
}
