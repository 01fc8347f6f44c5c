/*
 * Runs a three-step registration wizard. The user picks a client type, enters person or company
 * details and accepts the terms. Those details are verified through the API, and then credentials
 * are submitted to create the account. VerifyPolicyOwner and RegisterUser follow the same pattern:
 * start the wait state, clear errors, check the terms checkbox, call the API for the chosen client
 * type, move the wizard on through StepChanged and send an analytics event. API rejections become
 * HTML error text by searching the raw message for known code substrings. RegisterUser's tracking
 * call reuses the policyID captured during verification, so verification is expected to run first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using My.AppMain.Components;
using My.AppMain.Infrastructure;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace My.AppMain.Pages
{


	public class RegistrationBase : ComponentBase
	{
		/// <summary>
		/// Holds the policy ID taken from the model after a successful verification; RegisterUser
		/// reads it for tracking, so it stays empty if registration runs without that step.
		/// </summary>
		private string policyID = string.Empty;
		/// <summary>
		/// Mirrors the wizard position; StepChanged updates it together with
		/// Gnome.WizardCurrentStep and the wizard's active step.
		/// </summary>
		protected ProcessStep currentStep = ProcessStep.Step1;
		
		//view models
		protected PVRPlusCheckbox individualInfo = new PVRPlusCheckbox();
		/// <summary>
		/// Backs the Joint, Company and Trust paths; the Individual path uses individualInfo
		/// instead.
		/// </summary>
		protected CVRplusCheckbox companyInfo = new CVRplusCheckbox();
		/// <summary>
		/// Credentials entered in the second step; RegisterUser copies them into whichever
		/// registration request it builds.
		/// </summary>
		protected CredentialEntry credentialEntry = new CredentialEntry();
		//components
		protected Wizard? Wiz;

		/// <summary>
		/// Edit context for the client type choice, created once in OnInitialized.
		/// </summary>
		protected EditContext? clientTypeEditContext;
		private const string GENERIC_ERROR = "Sorry, we don't recognize the details you provided. Please recheck the information entered and try again.";
        /// <summary>
        /// Assigned only by StepChanged, so it is null until the first step change.
        /// </summary>
        protected string pageTitle;

        [Inject]
		private IAPIService APIService { get; set; }= null!;
		[Inject]
		protected IGlobalVariables GlobalVariables { get; set; } = null!;
		[Inject]
		protected ISegment Segment { get; set; } = null!;
		[Inject]
		protected IFormFactor FormFactor { get; set; } = null!;

		/// <summary>
		/// Evaluated on every access, so FormFactor is asked again each time rather than the result
		/// being cached.
		/// </summary>
		protected string deviceFormFactor => FormFactor.GetFormFactor();

        /// <summary>
        /// Page helper used for the wait indicator, error display and wizard step number; it is not
        /// injected, so it must be assigned before any handler below runs.
        /// </summary>
        protected PageGnome Gnome { get; set; } = null!;

		/// <summary>
		/// Client type chosen by the user; ValidateTerms, both API handlers and ParseErrorMessage
		/// branch on it.
		/// </summary>
		protected ClientTypeEnum clientType { get; set; }
		/// <summary>
		/// Parses the radio value by enum name, so "Trust" gives ClientTypeEnum.Trust. When parsing
		/// fails, TryParse leaves the local at its default value and that default is stored.
		/// </summary>
		protected void ClientTypeSet(ChangeEventArgs evt)
		{
			ClientTypeEnum clientType;
			Enum.TryParse(((string)evt.Value!), out clientType);
			this.clientType = clientType;
		}
		protected override void OnInitialized()
		{
			base.OnInitialized();
			// EditContext takes an object, so the enum is boxed: the context's model is the value
			// at initialisation and does not follow later assignments to clientType.
			clientTypeEditContext = new EditContext(clientType); //kick down so ClientType gets selected radiobutton properly
		}

		/// <summary>
		/// Keeps the title, currentStep, the Gnome step number and the wizard in step from one
		/// number. For example, 2 sets the title to "Registration", casts to ProcessStep.Step2 and
		/// activates the wizard step named "Step2"; 3 gives "Success!" and "Step3". A number
		/// outside 1–3 casts to an unnamed value whose name is its digits.
		/// </summary>
		protected void StepChanged(int stepNumber)
		{
			if(stepNumber == 3)
			{
				pageTitle = "Success!";
			}
			else
			{
				pageTitle = "Registration";
			}
			currentStep = (ProcessStep)stepNumber;
			Gnome.WizardCurrentStep = stepNumber;
			Wiz.SetActiveStep(((ProcessStep)stepNumber).ToString()); //we want Step1, Step2, Step3 stuff
		}

		/// <summary>
		/// Clears any shown error, then checks the checkbox on the model that matches the client
		/// type, showing the message and returning false when it is unticked. A client type outside
		/// the four named ones passes without a check.
		/// </summary>
		protected bool ValidateTerms()
		{
			Gnome.HideError();
			if ((int)clientType == (int)ClientTypeEnum.Individual)
			{
				if (!individualInfo.AcceptTerms)
				{
					Gnome.ShowError("", "You must accept the terms and conditions of use in order to continue.");
					return false;
				}
			}
			if (clientType == ClientTypeEnum.Joint || clientType == ClientTypeEnum.Company || clientType == ClientTypeEnum.Trust)
			{
				if (!companyInfo.AcceptTerms)
				{
					Gnome.ShowError("", "You must accept the terms and conditions of use in order to continue.");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Step-one handler. On success it keeps the chosen model's PolicyID, moves the wizard to
		/// step 2 and sends the tracking event after a reset. If the API call throws, nothing after
		/// it in the try block runs, so the wizard stays on step 1. If the terms are unticked, only
		/// the wait state is toggled.
		/// </summary>
		protected async Task VerifyPolicyOwner()
		{
			Gnome.StartWaiting();
			Gnome.HideError();
			if (ValidateTerms())
			{
				try
				{
					if ((int)clientType == (int)ClientTypeEnum.Individual)
					{
						await APIService.PersonRegistrationValidate(individualInfo); //call api
						policyID = individualInfo.PolicyID;
					}
					else if (clientType == ClientTypeEnum.Joint || clientType == ClientTypeEnum.Company || clientType == ClientTypeEnum.Trust)
					{
						await APIService.CompanyRegistrationValidate(companyInfo); //call api
						policyID = companyInfo.PolicyID;
					}
                    // Reached only after the API call returns without throwing; a client type
                    // outside the four named ones skips both calls and still reaches here.
                    StepChanged(2);
					// ResetEvent is awaited first, so the two analytics calls happen in this
					// order.
					await Segment.ResetEvent();
					await Segment.TrackEvent("registration_started", new SegmentTrackData(policyID: policyID ?? ""));
				}
				catch (APINotAcceptableException ex)
				{
					// A rejection is turned into readable text from the inner exception's message
					// through ParseErrorMessage, with an empty message argument.
					Gnome.ShowError(message: "", description: ParseErrorMessage(ex.InnerException.Message));
				}
				catch
				{
					// Any other failure shows Gnome's default error.
					Gnome.ShowError();
				}
			}
			// Reached on every path, including unticked terms and caught errors, so the wait state
			// is always cleared here.
			Gnome.StopWaiting();
		}


		/// <summary>
		/// Final-step handler. It builds a person or company registration from the step-one model
		/// plus credentialEntry and submits it. On success the wizard shows step 3 and a completion
		/// event carrying the username and the stored policyID is tracked.
		/// </summary>
		protected async Task RegisterUser()
		{
			Gnome.StartWaiting();
			Gnome.HideError();
			if (ValidateTerms())
			{
				try
				{
					if ((int)clientType == (int)ClientTypeEnum.Individual)
					{
						// Identity fields are read again from individualInfo at this point and
						// sent together with the new credentials.
						var individualRegistration = new PersonRegistration
						{
							FirstName = individualInfo.FirstName,
							LastName = individualInfo.LastName,
							SSNLastFour = individualInfo.SSNLastFour,
							PostalCode = individualInfo.PostalCode,
							PolicyID = individualInfo.PolicyID,
							Username = credentialEntry.Username,
							Password = credentialEntry.Password,
							Email = credentialEntry.Email
						};
						await APIService.PersonRegistration(individualRegistration);
					}
					else if (clientType == ClientTypeEnum.Joint || clientType == ClientTypeEnum.Company || clientType == ClientTypeEnum.Trust)
					{
						// The company request carries CompanyName and TaxpayerID in place of the
						// person's names and SSN digits.
						var companyRegistration = new CompanyRegistration
						{
							CompanyName = companyInfo.CompanyName,
							TaxpayerID = companyInfo.TaxpayerID,
							PostalCode = companyInfo.PostalCode,
							PolicyID = companyInfo.PolicyID,
							Username = credentialEntry.Username,
							Password = credentialEntry.Password,
							Email = credentialEntry.Email
						};
						await APIService.CompanyRegistration(companyRegistration);
					}
                    StepChanged(3);
					// policyID comes from VerifyPolicyOwner, not from the request just sent; the
					// ?? fallback keeps the tracking field a non-null string when the model's
					// PolicyID was null.
					await Segment.TrackEvent("registration_form_complete", new SegmentTrackData(username: credentialEntry.Username, policyID: policyID ?? ""));
				}
				catch (APINotAcceptableException ex)
				{
					// Registration rejections go through ParseRegistrationErrorMessage's own code
					// table, not the one used at verification.
					Gnome.ShowError(message: "", description: ParseRegistrationErrorMessage(ex.InnerException.Message));
				}
				catch
				{
					Gnome.ShowError();
				}
			}
			// Runs after success and after a handled failure alike.
			Gnome.StopWaiting();
		}

		#region general model -> error message parser

		/// <summary>
		/// Maps a verification rejection to HTML text by searching the raw message for known code
		/// substrings. The first matching branch wins, so branch order decides when several codes
		/// appear. Unmatched messages fall into the "The … you entered is invalid" sentence, which
		/// names a field when a field code is found. For example, a message containing CS90169006
		/// yields "The ZIP/Postal code you entered is invalid." followed by the contact sentence.
		/// </summary>
		private string ParseErrorMessage(string rawMessage)
		{
			string strMessage = "";
			// Contact links are built from GlobalVariables as tel: and mailto: anchors; the email
			// anchor already ends with a period, so the sentences that end with it need none.
			string phone = $"<a href=\"tel:{this.GlobalVariables.ContactInfo.CustomerServicePhone}\" class=\"alert-link\">{this.GlobalVariables.ContactInfo.CustomerServicePhone}</a>";
			string email = $"<a href=\"mailto:{this.GlobalVariables.ContactInfo.CustomerServiceEmail}\" class=\"alert-link\">{this.GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.";
			if (rawMessage.IndexOf("PC01001003") >= 0)
			{
				strMessage = $"Sorry, we can not register you at this time.  Please contact customer service at {phone} or email {email}";
			}
			else if (rawMessage.IndexOf("PC01001006") >= 0)
			{
				strMessage = $"Our records indicate that you have already registered for an account. If you are having trouble logging in, click <a href=\"/ForgotUsername\" class=\"alert-link\">Forgot Username</a> or <a href=\"/ForgotPassword\" class=\"alert-link\">Password</a>.";
			}
			else if (rawMessage.IndexOf("CS90169003") >= 0 || rawMessage.IndexOf("CS90169004") >= 0 || rawMessage.IndexOf("CS90169005") >= 0)
			{
				strMessage = strMessage + $"Sorry but we can not verify your information. Please try again or contact customer service at {phone} or email {email}";
			}
			else
			{
				// Builds a field-specific sentence: it starts with "The ", appends a field name
				// chosen by the codes below, then adds the shared ending.
				strMessage = "The ";
				if (rawMessage.IndexOf("CS90169002") >= 0)
				{
					strMessage = strMessage + "policy or annuity number";
				}
				else if (rawMessage.IndexOf("CS90169006") >= 0)
				{
					strMessage = strMessage + "ZIP/Postal code";
				}
				else if (rawMessage.IndexOf("CS90169009") >= 0)
				{
					strMessage = strMessage + "ZIP/Postal code";
				}
				else if (rawMessage.IndexOf("CS90169007") >= 0)
				{
					strMessage = strMessage + "name";
				}
				else if (rawMessage.IndexOf("CS90169008") >= 0)
				{
					// The ID wording follows the client type: Individual and Joint get Social
					// Security Number, while every other type gets Tax Identification Number.
					if ((int)clientType == (int)ClientTypeEnum.Individual || clientType == ClientTypeEnum.Joint)
					{
						strMessage = strMessage + "Social Security Number";
					}
					else
					{
						strMessage = strMessage + "Tax Identification Number";
					}
				}
				else
				{
					// When no field code matched, a generic noun keeps the sentence whole.
					strMessage = strMessage + "data";
				}
				strMessage = strMessage + $" you entered is invalid.   Please verify the information you have entered is correct or contact customer service at {phone} or email {email}";
			}
			return strMessage;
		}

		/// <summary>
		/// Uses the same first-match substring scan as ParseErrorMessage, with a table for the
		/// registration call; anything unmatched gets the generic account-creation text with the
		/// contact links.
		/// </summary>
		private string ParseRegistrationErrorMessage(string rawMessage)
		{
			string strMessage = "";
			string phone = $"<a href=\"tel:{this.GlobalVariables.ContactInfo.CustomerServicePhone}\" class=\"alert-link\">{GlobalVariables.ContactInfo.CustomerServicePhone}</a>";
			string email = $"<a href=\"mailto:{this.GlobalVariables.ContactInfo.CustomerServiceEmail}\" class=\"alert-link\">{GlobalVariables.ContactInfo.CustomerServiceEmail}</a>.";
			if (rawMessage.IndexOf("PC01001001") >= 0)
			{ //policy not found
				strMessage = $"There is an issue with the policy number you have entered. Please contact customer service at {phone} or email {email}.";
			}
			else if (rawMessage.IndexOf("PC02001001") >= 0)
			{ //username does not comply with requirements
				strMessage = "Your username does not meet requirements.  Please click on the information button below to view the username criteria.";
			}
			else if (rawMessage.IndexOf("PC02001002") >= 0)
			{ //username already used
				strMessage = "The username you have entered is already in use.  Please enter another username.";
			}
			else if (rawMessage.IndexOf("PC02001003") >= 0 || rawMessage.IndexOf("PC04001002") >= 0)
			{ //password does not comply with requirements
				strMessage = "The password you have chosen is invalid. Please choose another password.";
			}
			else if (rawMessage.IndexOf("PC02001004") >= 0)
			{ //invalid email
				strMessage = "Please enter a valid email address.";
			}
			else if (rawMessage.IndexOf("PC02001005") >= 0)
			{ //invalid security questions/answer pair
				strMessage = "Please choose three security questions and provide an answer for each.";
			}
			else if (rawMessage.IndexOf("PC01001006") >= 0)
			{ //user already registered
				strMessage = "Our records indicate that you have already registered for an account. If you are having trouble logging in, click Forgot <a href=\"/ForgotUsername\">Username</a> or <a href=\"/ForgotPassword\">Password</a>.";
			}
			else
			{
				strMessage = $"There was a problem creating your account. Please contact customer service at {phone} or email {email}.<br/>";
			}
			return strMessage;
		}

        #endregion

        #region terms of use
		
		private string GetTerms()
		{
			var sb = new StringBuilder();
			var termsShortName = GlobalVariables.CorporateIdentity.TermsShortName;
			var termsFullName = GlobalVariables.CorporateIdentity.TermsFullName;
			sb.Append("<p>Please carefully read these terms of use (“Terms”) before you use this website (“Website”). This website is provided by ");
			if (GlobalVariables.CurrentProject == WasmProject.Pacific)
			{
				sb.Append(termsFullName + " [" + termsShortName + "®]");
			}
			else
			{
				sb.Append(termsShortName);
			}
			sb.Append(" and may be used for informational purposes only. ");
			sb.Append("By using this Website, you are accepting and agreeing to these Terms. If you do not agree to all of these Terms, do not use this Website.  ");
			sb.Append(termsShortName);
			sb.Append(" may modify this Website and the terms and conditions governing its access and use, at any time. Any modification will be included in these Terms, so please check back when you use the Website. By continuing use of this Web Site after such changes are posted, you will be deemed to have accepted such changes.</p>");

			sb.Append("<p><strong>USE OF WEBSITE</strong><br />");
			sb.Append("The information contained in this website is for non-commercial, informational purposes only. It is not an offer to sell or a solicitation of an offer to buy or sell any insurance product or service. Sales can only be made by licensed insurance representatives of products approved for sale by insurance regulators in states in which ");
			sb.Append(termsShortName);
			sb.Append(" is licensed. Should you need further information about ");
			sb.Append(termsShortName);
			sb.Append("'s products call our direct sales office.</p>");

			sb.Append("<p>At any time, and for any reason, ");
			sb.Append(termsShortName);
			sb.Append(" may, without notice, discontinue, change or restrict your use of this Website and make changes in the products and/or services described in this Website.</p>");

			sb.Append("<p>If any products or services are described or referred to in this Website, you should be aware that not all such products or services may be available in your geographic region of the United States.  ");
			sb.Append(termsShortName);
			sb.Append(" reserves the right to determine all eligibility for such products or services in its sole and complete discretion.</p>");

			sb.Append("<p>You cannot: (a) decompile, reverse engineer, disassemble, or modify this Website or create derivative works based upon this Website or any part thereof; (b) disable any licensing or control features of this Website; (c) introduce into this Website any virus or other code or routine intended to disrupt or damage this Website, or alter, damage or delete any content or materials, or retrieve or record information about this Website or its users; (d) merge this Website or content and materials with another program or create derivative works based on this Website or other content or materials; (e) remove, obscure, or alter any notice of the copyright or other proprietary legends on this Website or the content and materials; (f) sublicense, assign, translate, rent, lease, lend, resell for profit, distribute or otherwise assign or transfer the content or materials or access to this Website to others; (g) use, or allow the use of, this Website or the content and materials in contravention of any federal, state, local, foreign or other applicable law, or rules or regulations of regulatory or administrative organizations; or (h) otherwise act in a fraudulent, illegal, malicious or negligent manner when using this Website. </p>");
		
			sb.Append("<p><strong>NO PROFESSIONAL ADVICE</strong><br />");
			sb.Append("The information available on this Website is intended to be a general information resource regarding the matters covered, and is not offered as legal or other professional advice, and is not tailored to your specific circumstance. You should evaluate all information, opinions and advice available on this Website in consultation with your insurance agent.");
			sb.Append("</p>");
		
			sb.Append("<p><strong>WEBSITE CONTENT</strong><br />");
			sb.Append("This website was created for the convenience of its policyholders and its Internet visitors. The information is presented without express or implied warranties and is provided \"AS IS\", \"AS AVAILABLE\" BASIS WITHOUT WARRANTY OF ANY KIND EITHER EXPRESS OR IMPLIED, INCLUDING WITHOUT LIMITATION, ANY IMPLIED WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE, ACCURACY OR NON-INFRINGEMENT");
			sb.Append("</p>");
			sb.Append("<p>Due to the nature of the Internet, ");
			sb.Append(termsShortName);
			sb.Append(" cannot guarantee the accuracy of the information contained in this website or its suitability for any purpose. ");
			sb.Append(termsShortName);
			sb.Append(" does not guarantee the completeness or authenticity of the information contained on this website, or the information, text, graphics, links, website functionality and other items contained on this server.</p>");
		
			sb.Append("<p>");
			sb.Append(termsShortName);
			sb.Append(" does not warrant that the functions contained in the materials will be uninterrupted or error-free, that defects will be corrected, or that this website or the server that makes it available is free of viruses or other harmful components as such information is received by you because ");
			sb.Append(termsShortName);
			sb.Append(" cannot control the transmissions of information over the Internet.  The information and products and services descriptions are not necessarily designed to be complete descriptions of all conditions, terms or exclusions applicable to such products or services.</p>");



			sb.Append("<p>The Website may contain links to third party websites. The linked sites are not under our control, and we are not responsible for the contents of any linked site. ");
			sb.Append(termsShortName);
			sb.Append(" provides these links as a convenience only, and a link does not imply endorsement of, sponsorship of, or affiliation with the linked site by ");
			sb.Append(termsShortName);
			sb.Append(". You should make whatever investigation you feel necessary or appropriate before proceeding with any transaction with any of these third parties. </p>");
		
			sb.Append("<p><strong>THIRD PARTY SERVICES</strong><br />");
			sb.Append("Services and products of third-parties may be offered through the Website.  ");
			sb.Append(termsShortName);
			sb.Append(" is not and will not be responsible for (i) the terms and conditions of any transaction between you and any such third party, (ii) any insufficiency of or problems with any such third party's background, insurance, credit or licensing, (iii) the quality of such products or the services performed by any such third party or (iv) any other legal liability arising out of or related to the performance of such services or the purchase of such products. As a result, you hereby release ");
			sb.Append(termsShortName);
			sb.Append(" and its affiliates, agents, and employees from any and all claims arising out of or in any way connected with such disputes. If you are a California resident, you waive the California Civil Code 1542, which says: \"A general release does not extend to claims which the creditor does not know or suspect to exist in his favor at the time of executing the release, which if known by him must have materially affected his settlement with the debtor.\"");
			sb.Append("</p>");
		
			sb.Append("<p><strong>LIABILITY</strong><br />");
			sb.Append("The use of this website is entirely at your risk. ");
			sb.Append("</p>");
		
			sb.Append("<p><strong>");
			// The uppercase style makes the inserted brand name match the capitalised disclaimer
			// that follows it.
			sb.Append("<font style=\"text-transform: uppercase;\">");
			sb.Append(termsShortName);
			sb.Append(" SPECIFICALLY DISCLAIMS ANY LIABILITY, WHETHER BASED IN CONTRACT, TORT, NEGLIGENCE, STRICT LIABILITY OR OTHERWISE, FOR ANY DIRECT, INDIRECT, INCIDENTAL, CONSEQUENTIAL, OR SPECIAL DAMAGES ARISING OUT OF OR IN ANY WAY CONNECTED WITH ACCESS TO, USE OF OR RELIANCE ON THE MATERIALS (EVEN IF ");
			sb.Append(termsShortName);
			sb.Append(" OR A ");
			sb.Append(termsShortName);
			sb.Append(" REPRESENTATIVE HAS BEEN ADVISED OF THE POSSIBILITY OF SUCH DAMAGES) OR THAT ARISE IN CONNECTION WITH MISTAKES OR OMISSIONS IN, OR DELAYS IN TRANSMISSION OF, INFORMATION TO OR FROM THE USER, INTERRUPTIONS IN TELECOMMUNICATIONS CONNECTIONS TO THIS WEBSITE OR VIRUSES THAT MAY INFECT YOUR COMPUTER EQUIPMENT OR OTHER PROPERTY, WHETHER CAUSED IN WHOLE OR IN PART BY NEGLIGENCE, ACTS OF GOD, TELECOMMUNICATIONS FAILURE, THEFT OR DESTRUCTION OF, OR UNAUTHORIZED ACCESS TO THIS WEBSITE OR THE MATERIALS.");
			sb.Append("</font >");
			sb.Append("</strong>");
			sb.Append("  This limitation of liability may be different in connection with specific products and services offered by ");
			sb.Append(termsShortName);
			sb.Append(". Some states do not allow the limitation of liability, so the foregoing limitation may not apply to you.</p>");
		
			sb.Append("<p><strong>COPYRIGHT AND TRADEMARK</strong><br />");
			sb.Append("All the text, images, marks, logos, compilations (meaning the collection, arrangement and assembly of information), data, other content, software and materials displayed on the Website or in connection with the services or products of ");
			sb.Append(termsShortName);
			sb.Append(", is proprietary to ");
			sb.Append(termsShortName);
			sb.Append(" or to third parties. ");
			sb.Append(termsShortName);
			sb.Append(" expressly reserves all rights, including all intellectual property rights, in all of the foregoing, and except as expressly permitted by this Agreement, any use, redistribution, sale, decompilation, reverse engineering, disassembly, translation or other exploitation of them is strictly prohibited.  You may not distribute the text or graphics to others or \"mirror\" this information on your own server without the express written permission of ");
			sb.Append(termsShortName);
			sb.Append(" or modify or re-use the text or graphics on this system. </p>");
			if (GlobalVariables.CurrentProject == WasmProject.Pacific)
			{
				sb.Append("<p>");
				sb.Append(termsShortName);
				sb.Append(" is a Registered Mark of ");
				sb.Append(GlobalVariables.CorporateIdentity.CompanyFullName);
				sb.Append(" and may not be used in connection with any service or products other than those provided by ");
				sb.Append(termsShortName);
				sb.Append(", in any manner that is likely to cause confusion among customers, or in any manner that disparages or discredits. Any use of such marks, or any others displayed on the Service, will inure solely to the benefit of their respective owners.");
				sb.Append("</p>");
			}

			sb.Append("<p><strong>INDEMNIFICATION</strong><br />");
			sb.Append("You shall defend, indemnify and hold harmless ");
			sb.Append(termsShortName);
			sb.Append(" and its affiliates against any and all claims, actions, proceedings, suits, liabilities, losses, damages, costs, expenses and attorneys' fees arising in connection with your use of the Website and/or your breach of any provision of these Terms.  ");
			sb.Append(termsShortName);
			sb.Append(" reserves the right to assume the sole control of the defense and settlement of any claim, action, suit or proceeding for which you are obliged to provide indemnification hereunder. You will cooperate with ");
			sb.Append(termsShortName);
			sb.Append(" with respect to such defense and settlement.</p>");
		
			sb.Append("<p><strong>MISCELLANEOUS</strong><br />");
			sb.Append("These Terms will be governed by and construed in accordance with the laws of the Commonwealth of Massachusetts, without regard to the any principles of conflicts of law rules. You agree that any litigation that arises out of or related to these Terms will be filed only in the state or federal courts located in Boston, Massachusetts, and you hereby consent and submit to the personal jurisdiction of such court for the purposes of litigation. If any provision of these Terms are found unlawful, void, or for any reason unenforceable, then that provision will be considered severable from the remaining Terms, and will not affect the validity and enforceability of the remaining provisions.");
			sb.Append("</p>");
			
			sb.Append("<p><strong>PRIVACY</strong><br />");
			sb.Append("Information provided by you through this Website is used solely for its business purposes and only in order to serve your needs. We do not sell your personal private information to others.  ");
			sb.Append(termsShortName);
			sb.Append(" and its agents are committed to respecting and protecting the privacy of your personal information. However, the Internet is not a completely secure medium of communication. Therefore, we cannot guarantee the privacy of any information you input on this Website or send to us on the Internet. Neither ");
			sb.Append(termsShortName);
			sb.Append(" nor its agents are responsible for any damages you or others may suffer as a result of the loss of confidentiality of any such information.</p>");
			sb.Append("<p>We look forward to communicating with you and have provided many places on this Web site for you to contact us. However, please remember that unless the specific access location says otherwise, all messages sent to or from this Web site can be accessed by other Internet users. To protect your privacy, please do not use e-mail to communicate information you want kept confidential.</p>");
			sb.Append("<p>Confidentiality is a top priority. We are committed to maintaining the highest level of confidentiality with all of the information we receive from our agents or policy owners, including the information received from this Website.</p>");
			

			return sb.ToString();
		}

		#endregion //terms of use


		/// <summary>
		/// Verification model extended with the terms checkbox, so one object binds the whole
		/// step-one form and is passed as is to PersonRegistrationValidate.
		/// </summary>
		public class PVRPlusCheckbox : PersonValidateRegistration
		{
			public bool AcceptTerms { get; set; }
		}
		/// <summary>
		/// Company counterpart of PVRPlusCheckbox, passed as is to CompanyRegistrationValidate.
		/// </summary>
		public class CVRplusCheckbox : CompanyValidateRegistration
		{
			public bool AcceptTerms { get; set; }
		}

		/// <summary>
		/// Step-two credential form validated by data annotations; the Compare attributes require
		/// the confirm fields to equal their originals.
		/// </summary>
		public class CredentialEntry
		{
			/// <summary>
			/// Username is 8 to 12 characters of word characters, digits, underscores, dots and
			/// hyphens, and the last character may not be a dot. For example, "john.doe.1" passes
			/// and "john.doe." fails.
			/// </summary>
			[Required(ErrorMessage = "Username is Required")]
            [RegularExpression("^[\\w\\d_\\.\\-]{7,11}[\\w\\d_\\-]{1}$", ErrorMessage = "Your username does not meet requirements.  Please click on the information button to view the username criteria.")]
            public string Username { get; set; } = null!;
			/// <summary>
			/// The password lookaheads require at least one digit, one uppercase letter and one
			/// lowercase letter, plus a run of eight characters.
			/// </summary>
			[Required(ErrorMessage = "Password is Required")]
            [RegularExpression("^.*(?=.{8,12})(?=(.*\\d){1,})(?=(.*[A-Z]){1,})(?=(.*[a-z]){1,}).*$", ErrorMessage = "Your password does not meet requirements.  Please click on the information button to view the password criteria.")]
            public string Password { get; set; } = null!;
			[Required(ErrorMessage = "Confirm Password is Required")]
            [Compare("Password", ErrorMessage = "The new password and confirm password do not match.")]
            public string ConfirmPassword { get; set; } = null!;
			/// <summary>
			/// The email pattern accepts a quoted or dotted local part, followed after the @ by
			/// either a bracketed four-part numeric address or a dotted domain name.
			/// </summary>
			[Required(ErrorMessage = "Email is Required")]
            [RegularExpression("^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-zA-Z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-zA-Z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-zA-Z][-0-9a-z]*[0-9a-zA-Z]*\\.)+[a-zA-Z0-9][\\-a-zA-Z0-9]{0,22}[a-zA-Z0-9]))$", ErrorMessage = "Please enter a valid email.")]
            public string Email { get; set; } = null!;
			[Required(ErrorMessage = "Confirm Email is Required")]
            [Compare("Email", ErrorMessage = "The email and confirm email do not match.")]
            public string ConfirmEmail { get; set; } = null!;
		}

		/// <summary>
		/// Starts at 1 so the wizard's step numbers cast directly, and the member names double as
		/// wizard step identifiers through ToString.
		/// </summary>
		protected enum ProcessStep
		{
			Step1 = 1,
			Step2,
			Step3
		}
	}
}
