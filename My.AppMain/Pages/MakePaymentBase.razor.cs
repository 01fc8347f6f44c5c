/*
 * Runs a policy payment as a series of steps. VerifyPolicyOwner creates a wallet session,
 * validates the policy and, when an amount is due, passes the validation data to the script
 * module's makePayment. makePayment receives a .NET reference, so events from the card form come
 * back through OneIncEventFired. A "Payment Complete" event fills in the paid total and
 * confirmation number and moves to step 2, and SendEmailConfirmation then sends the receipt and
 * moves to step 3. The module and the .NET reference are only created after the first render, so
 * the payment call depends on that render having finished.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using BlazorApplicationInsights.Interfaces;
using My.AppMain.Models.Okta;
using My.AppMain.Interfaces;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Reflection;

namespace My.AppMain.Pages;

/// <summary>
/// Used to make a payment on a policy.
/// </summary>
public class MakePaymentBase : ComponentBase
{

  private const string JAVASCRIPT_PATH = "./_content/My.AppMain/js/OneInc.r.js";
  /// <summary>
  /// The imported payment script; it stays null until the first render has completed the import.
  /// </summary>
  private IJSObjectReference module;
  private IJSObjectReference OneIncmodule;
  /// <summary>
  /// Handed to the script so it can call OneIncEventFired on this instance.
  /// </summary>
  private DotNetObjectReference<MakePaymentBase> objectReference;

  #region Elements        
  /// <summary>
  /// The div reference that holds the One inc card element.
  /// </summary>
  protected ElementReference OneIncDiv;
  /// <summary>
  /// The wizard that shows the steps of the payment.
  /// </summary>
  protected Wizard Wiz;

  #endregion

  #region CascadingParameters
  [CascadingParameter, Inject] protected IGlobalVariables GlobalVariables { get; set; } = default!;
  #endregion
  [Inject] private IAPIService APIService { get; set; } = default!;

  [Inject] private IApplicationInsights AppInsights { get; set; } = default!;

  [Inject] private IAppState AppState { get; set; } = default!;

  /// <summary>
  /// Anchor to the Gnome Component used for Page notification
  /// </summary>
  protected PageGnome Gnome { get; set; }

  [Inject] protected ISegment Segment { get; set; } = default!;

  [CascadingParameter] public Task<AuthenticationState> AuthState { get; set; }
  protected string pageTitle { get; set; }

  [Inject] protected IJSRuntime JS { get; set; }

  /// <summary>
  /// Determines when this initiation process has run after initial render.
  /// </summary>
  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    // Only the first render imports the script and creates the reference, so later renders keep
    // the same module and reference.
    if (firstRender)
    {

      objectReference = DotNetObjectReference.Create(this);

      this.module = await JS.InvokeAsync<IJSObjectReference>("import", JAVASCRIPT_PATH);
    }
  }

  /// <summary>
  /// Determines when the component has been initiated.
  /// </summary>
  protected override void OnInitialized()
  {

    isLoading = true;
  }

  /// <summary>
  /// Determines whether the user is logged in once the authentication state is available.
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    // NotLoggedUser is the opposite of the authentication state.
    if ((await AuthState).User.Identity.IsAuthenticated)
    {
      NotLoggedUser = false;
    }
    else
    {
      NotLoggedUser = true;
    }
  }

  public bool QuadeToUser { get; set; }
  public string TotalPaidAmt { get; set; }

  public bool NotLoggedUser { get; set; }


  /// <summary>
  /// Initializes the OneInc form.
  /// </summary>
  protected async Task CreateWalletSession()
  {
    Gnome.HideError();
    // Cleared first, so any failure below leaves it false and VerifyPolicyOwner stops before
    // validation.
    walletSessionCreated = false;

    try
    {
      // A failed session creation is handled here and not rethrown; VerifyPolicyOwner checks
      // walletSessionCreated before validating the policy.
      WalletSessionData sessionId = await APIService.CreateWalletSession(string.Empty);
      // Stored on CustomerDetails so the ValidatePolicy call that follows carries the session id.
      CustomerDetails.SessionId = sessionId.SessionId;
      walletSessionCreated = true;
      await Segment.TrackEvent("Creating_WalletSession", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", "SessionId : " + sessionId.SessionId));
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
      await AppInsights.TrackError(ex, "MakePayment CreateWalletSession Failed");
      Gnome.ShowError();
    }

    StateHasChanged();
  }

  private bool walletSessionCreated;

  public string selectedBankDetail { get; set;}

  /// <summary>
  /// Validate the user with the given info.
  /// </summary>
  protected async Task VerifyPolicyOwner()
  {
    // Every path stops the wait indicator, either at the early return or after the try block.
    Gnome.StartWaiting();
    Gnome.HideError();

    try
    {
      await CreateWalletSession();
      if (!walletSessionCreated)
      {
        Gnome.StopWaiting();
        return;
      }

      await Segment.TrackEvent("Validating_PaymentInfo", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", null));
      PaymentData data = await APIService.ValidatePolicy(CustomerDetails);
      await Segment.TrackEvent("Validation_PaymentInfo_Completed", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", null));

      // minAmountDue is parsed with the current culture, and a value that fails to parse falls
      // into the general catch. A value of "0.00" gives 0, so the user sees the no-payment message
      // instead of the card form.
      if (Decimal.Parse(data.minAmountDue) <= 0)
      {
        Gnome.ShowError("", "No payments are due at this time.");
        await Segment.TrackEvent("No_Amt_Due", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", null));
      }
      else
      {
        CustomerDetails.AmountDue = Decimal.Parse(data.minAmountDue);

        // The call passes the div and the validation data so the script can build the card form.
        // Payment_Succeeded is sent when this call returns, and the payment result arrives later
        // through OneIncEventFired.
        await module.InvokeVoidAsync("makePayment", objectReference, OneIncDiv, data);

        await Segment.TrackEvent("Payment_Succeeded", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", null));
      }
    }
    catch (APINotAcceptableException ex)
    {
      // For this exception the inner message is read as JSON, and its "content" property is the
      // text shown to the user.
      JsonElement properties = JsonDocument.Parse(ex.InnerException.Message).RootElement;
      string message = properties.GetProperty("content").GetString();
      Gnome.ShowError("", message);
    }
    catch (AccessTokenNotAvailableException ex)
    {
      AppState.IsTimedOut = true;
      AppState.NotifyStateChanged();
      await AppInsights.TrackError(ex, "Access token expired.");
    }
    catch (Exception ex)
    {
      await AppInsights.TrackError(ex, "MakePayment VerifyPolicyOwner Failed");
      // The message includes the customer service phone and email, with the email wrapped in a
      // mailto link.
      Gnome.ShowError("", "We cannot process your request at this time.  Please contact customer service at " + GlobalVariables.ContactInfo.CustomerServicePhone + " or email <a href=\"mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail + "\">" + GlobalVariables.ContactInfo.CustomerServiceEmail + "</a>.</p>");
    }

    Gnome.StopWaiting();
  }

  public string PaymentConfirmationTransId {get;set;}
  public string LastfourDigit {get;set;}

  /// <summary>
  /// Send the confirmation email.
  /// </summary>

  protected async Task SendEmailConfirmation()
  {
    Gnome.StartWaiting();
    Gnome.HideSuccess();

    try
    {
      await Segment.TrackEvent("Sending_payment_confirmation_email", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", null));
      SendEmailData data = new SendEmailData();
      data.CustomProperties = new List<CustomProperty>();
      // These attribute and value pairs are sent with the email request.
      data.CustomProperties.AddRange(
        new List<CustomProperty>
        {
          new CustomProperty
          {
            Attribute = "confirmation_number",
            Value = CustomerDetails.ConfirmationNumber.ToString()
          },
          new CustomProperty
          {
            Attribute = "amount_paid",
            Value = TotalPaidAmt
          },
          new CustomProperty
          {
            Attribute = "policy_id",
            Value = CustomerDetails.PolicyID.ToString()
          }
        });
      data.PolicyId =  CustomerDetails.PolicyID.ToString();
      data.ClientId = "";
      data.SendId = "";
      data.ToEmail = sendEmailConfirmation.ConfirmEmail;
      data.EmailId = "";
      data.FromEmail = "";

      await APIService.SendEmailMessage(data);
      // Moves to step 3 only after SendEmailMessage returns without an exception.
      StepChanged(3);
      await Segment.TrackEvent("Payment_Confirmation_Email_Send", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", null));
      Gnome.ShowSuccess("Email sent", "Your confirmation email has been sent to " + sendEmailConfirmation.ConfirmEmail + ".");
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
    catch
    {
      // Any other failure shows the default error and is not tracked.
      Gnome.ShowError();
    }
    finally
    {
      Gnome.StopWaiting();
    }
  }

  [JSInvokable]
  /// <summary>
  /// Listens for OneInc events to indicate what state of the payment they are in.
  /// </summary>
  /// <param name="logEvent"></param>
  public void OneIncEventFired(string logEvent)
  {
    // TrackEvent is not awaited, so the event handling below does not wait for it.
    Segment.TrackEvent("OneInc Activities", new SegmentTrackData(null, null, CustomerDetails.PolicyID ?? "", logEvent));

    // A completed event must have at least five ", "-separated parts. For example, "Payment
    // Complete, TransactionId: T1, PaymentAmount:10.00, ConvenienceFee:1.50, LastFour:1234" gives
    // TotalPaidAmt "11.50" and confirmation number "T1".
    if (logEvent.ToString().Contains("Payment Complete"))
    {

      TotalPaidAmt = GetOneIncPaidData(logEvent);      
      string mainthird = "TransactionId: ";      
      string res2 = logEvent.Split(", ")[1].Substring(mainthird.Length);      
      CustomerDetails.ConfirmationNumber = res2;
      StepChanged(2);
      Gnome.HideError();
      Gnome.ShowSuccess("Payment Received", "");
    }
    else if (logEvent.ToString().Contains("Error"))
    {
      // Any event whose text contains "Error" is shown to the user as it is.
      Gnome.ShowError("", logEvent);
    }

    // Every event is added to the list, including completion and error events.
    logEvents.Add(logEvent);

    StateHasChanged();
  }

  public string GetOneIncPaidData(string logEvent)
  {
    string mainthird = "TransactionId: ";
    string allres2 = "PaymentAmount:";
    string lastfour = "LastFour:";
    string convenience = "ConvenienceFee:";

    // Each value is taken by removing the length of its known prefix from the part at a fixed
    // position. Part 1 holds the transaction id, part 2 the amount, part 3 the fee and part 4 the
    // last four digits.
    string[] logEventSplit = logEvent.Split(", ");
    PaymentConfirmationTransId = logEventSplit[1].Substring(mainthird.Length);
    allres2 = logEventSplit[2].Substring(allres2.Length);
    convenience = logEventSplit[3].Substring(convenience.Length);
    selectedBankDetail = logEventSplit[4].Substring(lastfour.Length);
    LastfourDigit = selectedBankDetail;

    decimal total = 0;
    decimal convenienceDecimal = 0;

    // Parse allres2 as a decimal
    if (decimal.TryParse(allres2, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsedAllRes2))
    {
        total = parsedAllRes2;
    }

    // Each value is parsed with the invariant culture, and one that fails to parse counts as 0. An
    // unreadable fee therefore gives just the payment amount.
    if (decimal.TryParse(convenience, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsedconvenience))
    {
        convenienceDecimal = parsedconvenience;
    }

      return (total + convenienceDecimal).ToString();    
  }

  protected void StepChanged(int stepNumber)
  {
    // stepNumber is expected to be 1, 2 or 3; the Gnome's wizard step is kept equal to
    // currentStep.
    currentStep = (ProcessStep)stepNumber;
    Gnome.WizardCurrentStep = stepNumber;
  }

  /// <summary>
  /// Details of the customer used to validate the policy and to create a "Wallet Session".
  /// </summary>
  protected MakePaymentValidate CustomerDetails = new MakePaymentValidate();
  /// <summary>
  /// ConfirmEmail supplies the recipient for SendEmailConfirmation.
  /// </summary>
  protected SendEmailConfirmation sendEmailConfirmation = new SendEmailConfirmation();

  /// <summary>
  /// List of decisions made throughout this process.
  /// </summary>
  protected List<string> logEvents = new List<string>();

  /// <summary>
  /// The current step in the process of making a payment.
  /// </summary>
  protected ProcessStep currentStep = ProcessStep.Step1;

  /// <summary>
  /// The steps in the process to make a payment.
  /// </summary>
  protected enum ProcessStep : int
  {
    /// <summary>
    /// The next step after validation.
    /// </summary>
    Step1 = 1,
    /// <summary>
    /// The last step has been reached when a payment has been processed.
    /// </summary>
    Step2 = 2,
    /// <summary>
    /// Reached after the confirmation email has been sent.
    /// </summary>
    Step3 = 3
  }

  public bool isLoading = true;
  public Models.Okta.IOktaLoggedInUser oktaUser;
  protected OnlineForm OnlineFormModal { get; set; }
  /// <summary>
  /// OnlineFormModal must already be set when this is called.
  /// </summary>
  protected void ShowOnlineFormPopup()
  {
    OnlineFormModal.ModalOpen();
  }
}
