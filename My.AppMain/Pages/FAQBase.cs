using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using My.AppMain.Models;
using My.Shared.Infrastructure;
using System.Text.Json;

namespace My.AppMain.Pages
{
    public class FAQBase : ComponentBase
    {
        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; }
        protected Components.PageGnome? Gnome { get; set; }
        protected List<FAQItem>? LifeInsuranceFAQs { get; set; }

        protected List<FAQItem>? AnnuitiesFAQs { get; set; }

        protected List<FAQItem>? AccidentalDeathBenefitFAQs { get; set; }
        protected List<FAQItem>? TechnicalQuestionsFAQs { get; set; }
        protected List<FAQItem>? TaxQuestionsFAQs { get; set; }
        protected List<FAQItem>? LSQuestionsFAQs { get; set; }
        protected List<FAQItem>? BillPayFAQs { get; set; }

        protected MarkupString changeOfBeneficiaryForm;
        protected MarkupString changeOfBeneficiaryFormMA;
        protected MarkupString recordsEmail;

        protected MarkupString changeOfBeneficiaryDocusign;

        protected MarkupString csPhone;
        protected MarkupString csEmail;

        protected MarkupString ownershipChangeForm;
        protected MarkupString ownershipChangeFormAnnuity;
        protected MarkupString policyChangeNonsmoker;
        protected MarkupString policyChangeRemoveRating;
        protected MarkupString policyChangePremiumClass;
        protected MarkupString nameAddressChange;
        protected MarkupString policyChangeGeneral;
        protected MarkupString policySurrender;
        protected MarkupString policyLoanRequest;
        protected MarkupString dividendRequest;
        protected MarkupString annuityNameChangeForm;
        protected MarkupString contactUs;
        protected MarkupString privacyPolicyLink;

        protected MarkupString bankAccountEFT;
        protected MarkupString creditCard;
        protected MarkupString recurringCreditCard;
        protected MarkupString electronicFundsTransfer;

        protected string thisSite;

        protected string selectedCategory = "LifeInsurance";

        /// <summary>
        /// Every answer below concatenates the link and contact fields into its HTML as the list is
        /// built, so those fields must be assigned first. Each answer keeps the text it was built
        /// with, and a later change to a field does not reach it. Nothing here awaits before the
        /// base call, so all lists are complete by the time the first render after initialization
        /// runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Populate these now based on configuration settings.
            recordsEmail = formatEmail(GlobalVariables.ContactInfo.RecordsDeptEmail);
            // Phone and email come from configuration. They are wrapped in tel: and mailto:
            // anchors once, and the resulting markup is reused in many answers.
            csPhone = formatPhone(GlobalVariables.ContactInfo.CustomerServicePhone);
            csEmail = formatEmail(GlobalVariables.ContactInfo.CustomerServiceEmail);

            // Jaltabex gets its own form set. Every other project value falls through to the NORRIVAN
            // branch, which also assigns the extra links (annuity ownership, DocuSign beneficiary
            // change and payment forms) that only the NORRIVAN answers use.
            if(GlobalVariables.CurrentProject == WasmProject.Jaltabex)
            {
                // Plain text, not markup. It is inserted into the annuity address-change answer as
                // the site name.
                thisSite = "myJaltabex.example";
                // File names are lowercased by formatFormURL, so "K-107CT.pdf" is requested as
                // "k-107ct.pdf" under the form CDN.
                changeOfBeneficiaryForm = formatFormURL("K-107CT.pdf", "Beneficiary Change Form");
                changeOfBeneficiaryFormMA = changeOfBeneficiaryForm;
                ownershipChangeForm = formatFormURL("K-109CT.pdf", "Ownership Change Form");
                policyChangeNonsmoker = formatFormURL("K-70MCT.pdf", "Policy Change Request – Non Smoker Rate");
                policyChangeRemoveRating = formatFormURL("K-70M.1CT.pdf", "Removal of Ratings Policy Change Request Form");
                policyChangePremiumClass = formatFormURL("K-70M.2CT.pdf", "Policy Change Request – Change in Premium Class Form");
                nameAddressChange = formatFormURL("K-108CT.pdf", "Name and Address Change Form");
                policyChangeGeneral = formatFormURL("K-70NCT.pdf", "Policy Change Request Form");
                policySurrender = formatFormURL("K-15RCT.pdf", "Policy Surrender Request");
                annuityNameChangeForm = formatFormURL("K-65A-CT.pdf", "Annuity Name and Address Change Request Form");
                policyLoanRequest = formatFullLink(GlobalVariables.DocusignPowerForm.PolicyLoanRequest, "Policy Loan Request Form");
                dividendRequest = formatFullLink(GlobalVariables.DocusignPowerForm.DividendRequest, "Dividend Withdrawal Request Form");
                contactUs = formatFullLink("/contact-us", "contact us");
                privacyPolicyLink = formatFullLink(@"https://www.jaltabex.example/privacy-policy/", @"Jaltabex Life's Privacy Policy");
            }
            else // NORRIVAN
            {
                // Plain text, not markup. It is inserted into the annuity address-change answer as
                // the site name.
                thisSite = "my.NORRIVAN.example";
                changeOfBeneficiaryForm = formatFormURL("K-107.pdf", "Beneficiary Change Form");
                changeOfBeneficiaryFormMA = formatFormURL("K-107-MA.pdf", "Beneficiary Change Form");
                // These links point at DocuSign PowerForm URLs taken from configuration, not at
                // the form CDN, so they open as given and are not lowercased.
                changeOfBeneficiaryDocusign = formatFullLink(GlobalVariables.DocusignPowerForm.ChangeOfBeneficiary, "Beneficiary Change Form");
                ownershipChangeForm = formatFormURL("K-109.pdf", "Ownership Change Form");
                ownershipChangeFormAnnuity = formatFormURL("K-65c.pdf", "Annuity Ownership Change Form");
                policyChangeNonsmoker = formatFormURL("K-70M.pdf", "Policy Change Request – Non Smoker Rate");
                policyChangeRemoveRating = formatFullLink(GlobalVariables.DocusignPowerForm.PolicyChangeRemoveRating, "Removal of Ratings Policy Change Request Form");
                policyChangePremiumClass = formatFormURL("K-70M.2.pdf", "Policy Change Request – Change in Premium Class Form");
                nameAddressChange = formatFormURL("K-108.pdf", "Name and Address Change Form");
                policyChangeGeneral = formatFullLink(GlobalVariables.DocusignPowerForm.PolicyChange, "Policy Change Request Form");
                policySurrender = formatFullLink(GlobalVariables.DocusignPowerForm.PolicySurrender, "Policy Surrender Request");
                policyLoanRequest = formatFullLink(GlobalVariables.DocusignPowerForm.PolicyLoanRequest, "Policy Loan Request Form");
                dividendRequest = formatFullLink(GlobalVariables.DocusignPowerForm.DividendRequest, "Dividend Withdrawal Request Form");
                annuityNameChangeForm = formatFormURL("K-65a.pdf", "Annuity Name and Address Change Request Form");
                contactUs = formatFullLink(@"https://www.norrivan.example/let-us-help/contact-us/", "contact us");
                bankAccountEFT = formatFullLink(GlobalVariables.DocusignPowerForm.BankAccountEFT, "Bank Account (EFT)");
                creditCard = formatFullLink(GlobalVariables.DocusignPowerForm.CreditCard, "Credit Card");
                recurringCreditCard = formatFullLink(GlobalVariables.DocusignPowerForm.RecurringCreditCard, "RCC");
                electronicFundsTransfer = formatFullLink(GlobalVariables.DocusignPowerForm.ElectronicFundsTransfer, "EFT");
                privacyPolicyLink = formatFullLink(@"https://www.norrivan.example/privacy-policy/", @"NORRIVAN's Privacy Policy");
            }

            // The Id values are assigned by hand in running order across the categories. The page
            // receives the whole list for the selected category from GetSelectedFAQs.
            LifeInsuranceFAQs = new List<FAQItem>()
            {
			    new FAQItem
				{
					// Several answers repeat the same "company short name plus billing address"
					// block. formatAddressToHtml turns the configured multi-line address into
					// <br>-separated markup for each one.
					Id = 1,
					Question = "How can I verify the beneficiary on my policy?",
					Answer = new MarkupString("You can verify the beneficiary of your policy by signing into your account and visiting <a href='/my-policies'>My Policies</a>.")
				},
				new FAQItem
				{
					Id = 2,
					Question = "How can I change the beneficiary on my policy?",
					Answer = GetChangeBeneficiaryAnswer()
				},
				new FAQItem
				{
					Id = 3,
					Question = "Do I need to submit an ownership or beneficiary change form if a trustee changes?",
					Answer = new MarkupString(
						@"No. If one trustee resigns or changes for another reason, you do not have to complete Ownership or Beneficiary Designation Change forms. 
                Commonly we get a combination of the following documents:
                <ul>
                    <li>Resignation letter or a Removal of Trustee letter</li>
                    <li>Appointment of Trustee letter and an Acceptance of Trustee letter</li>
                </ul>
				<p>
					The type of documentation may differ depending on the circumstance and provisions in the trust agreement itself. For a death of a trustee, we require a certified copy of their death certificate. You may submit them by emailing " + @recordsEmail.ToString() + @" or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + @"<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + @"</p>" +
					@"<p>If you need further guidance, our Customer Service team is happy to help at " + @csPhone.ToString() + "." + @"</p>")
				},
				new FAQItem
				{
					Id = 4,
					Question = "How can I change the owner of my policy?",
					Answer = GetChangeOwnerAnswer()
				},
				new FAQItem
				{
					Id = 5,
					Question = "The owner of an insurance policy is deceased. How do I make updates?",
					Answer = GetDeceasedOwnerAnswer()
				},
				new FAQItem
				{
					Id = 6,
					Question = "I recently quit smoking. Could I be considered for a lower rate on my life insurance policy?",
					Answer = new MarkupString(@"First off, congratulations on taking the step towards better health! We are happy to consider changing your rates from smoker to non-smoker rates. The " + policyChangeNonsmoker.ToString() + " request form will walk you through the criteria for this consideration. Once you confirm you meet the criteria, you can return the form to us by emailing " + recordsEmail.ToString() + " or mail to:<br/>" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 7,
					Question = "How can I request a removal of a rating on my policy?",
					Answer = new MarkupString(@"To request a removal or a reduction of a rating, the policy owner must complete a "
					+ policyChangeRemoveRating.ToString() + @".")
				},
				new FAQItem
				{
					Id = 8,
					Question = "How can I request a change in premium class on my policy?",
					Answer = new MarkupString(@"To request a change in premium class, the policy owner must complete a "
					+ policyChangePremiumClass.ToString() + @".")
				},
				new FAQItem
				{
					Id = 9,
					Question = "How can I update my account information?",
					Answer = new MarkupString(@"The fastest way to update your address, phone number and email address is by visiting <a href='/my-policies'>My Account</a>. You can also download a " + nameAddressChange.ToString() + ", where you can request an update of your address, phone number or email address. Return the form to us by emailing " + recordsEmail.ToString() + " or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 10,
					Question = "How do I remove a child rider from my policy?",
					Answer = new MarkupString(@"You can request to remove a child rider by downloading a " + policyChangeGeneral.ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 11,
					Question = "How can I reduce my coverage?",
					Answer = new MarkupString(@"You can request your coverage be reduced by downloading a " + policyChangeGeneral.ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 12,
					Question = "How can I correct my date of birth on my policy?",
					Answer = new MarkupString(@"You can request that your birthdate be corrected by downloading a " + policyChangeGeneral.ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 13,
					Question = "How can I change the address on my account?",
					Answer = new MarkupString(@"The fastest way to update your address is by visiting <a href='/my-addresses'>Address Information</a>. You can also download a " + nameAddressChange.ToString() + ", request an update of your address and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 14,
					Question = "I got married. How can I change my name on my policy?",
					Answer = new MarkupString(@"Congratulations! The fastest way to update your name or address is by downloading a " + nameAddressChange.ToString() + ", request an update of your name and return the form to us by emailing " + recordsEmail.ToString() + " or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 15,
					Question = "How can I get a copy of my policy?",
					Answer = new MarkupString(@"Please note, if your policy was purchased prior to 2010, there may be a $25 fee charged to create a policy package. If your policy was purchased after 2010, we will happily send you a digital copy of your policy free of charge. Please email " + recordsEmail.ToString() + @" with your request.")
				},
				new FAQItem
				{
					Id = 16,
					Question = "How can I find out if an old policy still has value?",
					Answer = new MarkupString(@"You can obtain the value of your policy by emailing " + recordsEmail.ToString() + @" with your request or by calling our Customer Service team at " + csPhone.ToString() + @". Please be sure to include your policy number with your request.")
				},
				new FAQItem
				{
					Id = 17,
					Question = @"I have questions about unclaimed property that was reported to the state. How can " + GlobalVariables.CorporateIdentity.CompanyShortName + " help?",
					Answer = new MarkupString(@"If you received a letter from the state informing you of unclaimed " + GlobalVariables.CorporateIdentity.CompanyShortName + " property, please contact your state treasurer's office. You do not need to work through a fee-based recovery agency to claim property.")
				},
				new FAQItem
				{
					Id = 18,
					Question = "Where can I access important forms?",
					Answer = new MarkupString(@"You can find everything you need in <a href='/forms'>Forms</a> and do not need to sign into your account to access them.")
				},
				new FAQItem
				{
					Id = 19,
					Question = "How can I cancel my insurance policy?",
					Answer = new MarkupString(@"If you need to cancel your policy, please fill out our " + policySurrender.ToString() + ". You can request one by emailing " + recordsEmail.ToString() + " or by calling our Customer Service team at " + csPhone.ToString() + @". Please keep in mind, our Customer Service team is here to help and can talk through payment options if you are experiencing a hardship.")
				},
				new FAQItem
				{
					Id = 20,
					Question = "What is the value of my insurance policy?",
					Answer = new MarkupString(@"You can view your coverage amount by visiting <a href='/my-policies'>My Policies</a> after signing into your online account.")
				},
				new FAQItem
				{
					Id = 21,
					Question = "What is your mailing address for forms and service requests?",
					Answer = new MarkupString(@"Please send forms and service requests to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 22,
					Question = "What is your mailing address if I need to overnight a check or form?",
					Answer = new MarkupString(@"If you need to overnight a check or form, please use the following address:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.OvernightMail)).ToString())
				},
				new FAQItem
				{
					Id = 23,
					Question = "What is your fax number?",
					Answer = new MarkupString("Our fax number is: " + GlobalVariables.ContactInfo.CustomerServiceFax)
				},
				new FAQItem
				{
					Id = 24,
					Question = @"How can I submit documentation to " + GlobalVariables.CorporateIdentity.CompanyShortName + "?",
					Answer = new MarkupString(@"You can submit documents to us by emailing " + recordsEmail.ToString() + ". Your account security is our top priority - please do not include sensitive information that could compromise your identity. Other ways to submit documents include:<br />Fax: " + GlobalVariables.ContactInfo.CustomerServiceFax + @"<br/><br/>U.S. mail:<br/> " + GlobalVariables.CorporateIdentity.CompanyShortName + @"<br/>" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + @"<br/><br/>Overnight mail: <br/>" + GlobalVariables.CorporateIdentity.CompanyShortName + @"<br/>" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.OvernightMail)).ToString())
				},
				new FAQItem
				{
					Id = 25,
					Question = "How can I receive text message reminders?",
					Answer = new MarkupString(@"You can sign up for text message reminders by <a href='/contact-preferences'>signing into your account</a> and updating <strong>Contact Preferences</strong> in <a href='/my-policies'>My Account</a>. You will be asked to provide a cell phone number if we do not have one on record.")
				},
				new FAQItem
				{
					Id = 26,
					Question = "How can I stop receiving text message reminders?",
					Answer = new MarkupString(@"You can change your preferences by <a href='/contact-preferences'>signing into your account</a> and updating <strong>Contact Preferences</strong> in <a href='/my-policies'>My Account</a>, or by replying STOP to any text message from NORRIVAN.")
				},
				new FAQItem
				{
					Id = 27,
					Question = "How can I find out the projected value of my Whole Life policy?",
					Answer = new MarkupString(@"Policy owners may obtain values by calling our Customer Service team at " + csPhone.ToString() + @".")
				},
				new FAQItem
				{
					Id = 28,
					Question = "Can I take a loan on my Whole Life policy?",
					Answer = new MarkupString(@"To request a policy loan, please complete the " + policyLoanRequest.ToString() + ".<br />")
				},
				new FAQItem
				{
					Id = 29,
					Question = "What is the maximum loan that I can take against my Whole Life policy?",
					Answer = new MarkupString(@"Simply <a href='/'>sign into your account</a> and navigate to <strong>My Policies</strong>. If your policy has a cash value, it will be listed under <strong>Policy Value</strong>. Please refer to your contract for additional information.")
				},
				new FAQItem
				{
					Id = 30,
					Question = "If I take a loan against my Whole Life policy, do I have to pay it back?",
					Answer = new MarkupString(@"Yes. The loan interest is billed to you upon the policy anniversary. A payment can be made to reduce the loan balance at any time during the policy year by check only. If no payment is made, the interest will be added to the loan principle.")
				},
				new FAQItem
				{
					Id = 31,
					Question = "How can I take dividends on my policy?",
					Answer = GetDividendAnswer()
				}
			};

            // The annuity answers use the Mailing address and the annuity fax number, while the
            // life insurance answers use the billing address and the customer service fax.
            AnnuitiesFAQs = new List<FAQItem>()
            {
				new FAQItem
				{
					Id = 32,
					Question = "My name has changed. How do I notify you of my new name?",
					Answer = new MarkupString(@"A name change is necessary when the name of the Annuitant has been legally changed. A name change may be requested by completing an " + annuityNameChangeForm.ToString() + " or by submitting a letter signed by the Contract Owner showing your full previous name, full new name and any contract numbers affected by the name change. We may also require a copy of any legal document such as a marriage certificate, divorce/adoption decree or court order. Completed forms can be mailed/faxed to:<br><br>" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br>" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + "<br>Fax: " + GlobalVariables.ContactInfo.AnnuityFax)
				},
				new FAQItem
				{
					Id = 33,
					Question = "Who needs to sign the name change form?",
					Answer = new MarkupString(@"If the name of the Annuitant is being changed and the annuity contract is owned by an individual other then the Annuitant, the Annuitant's signature is not required. Only the Contract Owner is required to sign the name change form.<br><br>If the name of the Contract Owner is being changed then the Contract Owner must sign the form with his/her former name as well as new name.<br><br>If the annuity contract is jointly owned we will require the signature of both owners.<br><br>If the annuity contract is owned by a Trust we will require the signature of the trustee with name and date of the trust shown. If there are multiple trustees we require only one trustee (other than the Annuitant) to sign the name change form or letter on behalf of the other trustees.<br><br>If the annuity contract is owned by a corporation we will require a corporate resolution that lists all of the officers who are authorized to sign on behalf of the corporation with the signature of one corporate officer (other than the Annuitant) with title shown. If a corporate resolution is not available then we require that two corporate officers (other than the Annuitant) sign with titles shown. If the Annuitant is the only corporate officer then he/she should sign as President and Sole Officer.")
				},
				new FAQItem
				{
					Id = 34,
					Question = "Will I receive a new annuity contract after the name change is completed?",
					Answer = new MarkupString(@"You will not receive a new contract. However, you will receive a confirmation from our office once the name change is complete. We recommend that you keep a copy of this confirmation with your original contract.")
				},
				new FAQItem
				{
					Id = 35,
					Question = "My address has changed. How do I notify you of my new address?",
					Answer = new MarkupString(@"If you are the Contract Owner and a registered user of " + thisSite + @" with an established user name and password you can update your address by clicking on 'Personal Information' and selecting 'Address'. If you are not a registered user, an address change may be requested by completing an " + annuityNameChangeForm.ToString() + ". Completed forms can be mailed/faxed to:<br><br>" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br>" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + "<br>Fax: " + GlobalVariables.ContactInfo.AnnuityFax)
				},
				new FAQItem
				{
					Id = 36,
					Question = "How can I tell who the beneficiary is on the Annuity Contract?",
					Answer = new MarkupString(@"The beneficiary information is located on the original application attached to the Annuity Contract. If the beneficiary designation was changed, a copy of the change form or other endorsement was returned to the Contract Owner so that this document could be attached to the appropriate contract.")
				},
				new FAQItem
				{
					Id = 37,
					Question = "How do I report a death claim on an Annuity Contract?",
					Answer = GetReportDeathClaimAnswer()
				},
				new FAQItem
				{
					Id = 38,
					Question = "What documentation will I need to submit?",
					Answer = new MarkupString(@"We will require that the following information be submitted once we have been notified of a claim:<ul><li><b>Death Claim Form:</b> The claimant is the person or entity who is claiming the death benefit under the Annuity Contract. If there is more than one beneficiary listed who is claiming the proceeds then each beneficiary must complete and sign a separate death claim form. This form is included in our death claim package sent once we are notified of a claim.</li><li><b>Death Certificate:</b> We require an original, certified death certificate from the county, city or state where the Annuitant passed away to be furnished with the signed death claim form. Only one death certificate is required regardless of the number of annuity contracts. Once the death claim is processed, the original death certificate will be returned.</li><li><b>Annuity Contract:</b> The contract should be sent with the above listed information. If the original contract is lost or otherwise unavailable then simply check the appropriate box on the death claim form.</li></ul>Any additional requirements will be stated in our letter included in the death claim package.")
				},
				new FAQItem
				{
					Id = 39,
					Question = "Will you accept a copy or a fax of the original certified death certificate and death claim form?",
					Answer = new MarkupString(@"We require the original death claim form and death certificate. Please note the original death certificate will be returned to the beneficiary when the claim is complete. Completed forms and any other documents should be mailed to:<br><br>" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br>Attn: Annuity Claims Department<br>" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id = 40,
					Question = "I received a letter telling me the value of my IRA contract. Why did I receive this letter?",
					Answer = new MarkupString(@"This letter is sent as required by IRS Regulations to all IRA contract holders. We are required to send the Fair Market Value letter which shows the contract value as of December 31st. This information is also provided to the Internal Revenue Service.")
				}
            };

            // The answers for Id 49 and 50 branch on the current project inline. NORRIVAN gets the
            // DocuSign route with a Massachusetts paper route and a witness-signature note, and
            // other projects get only the paper steps. Those paper steps use the single-line
            // billing address.
            AccidentalDeathBenefitFAQs = new List<FAQItem>()
            {
				new FAQItem
				{
					Id=41,
					Question = @"Why is " + GlobalVariables.CorporateIdentity.CompanyShortName + " offering Accidental Death coverage to policyholders?",
					Answer = new MarkupString(@"We believe this low-cost protection is an important enhancement to your current life insurance coverage and can provide peace of mind for you and the people you love. <br>We recommended you consider taking advantage of this offer as it's only available for a limited time.")
				},
				new FAQItem
				{
					Id=42,
					Question = "What is the benefit of adding Accidental Death coverage?",
					Answer = new MarkupString(@"Once activated, the policy will allow us to pay an additional benefit in the event of a covered accidental death. <br><br>With this additional coverage, your beneficiaries would receive significantly larger benefits if an accident claimed your life. This coverage is easily activated – you do not need to have a medical examination or answer health questions and it's issued on a guaranteed basis.")
				},
				new FAQItem
				{
					Id=43,
					Question = "What if the personal information on my Accidental Death application is incorrect?",
					Answer = new MarkupString(@"Your application reflects what we have on file at " + GlobalVariables.CorporateIdentity.CompanyShortName + ". If it's incorrect, please send an email to " + recordsEmail.ToString() + @" noting the changes. By following this step, you will not need to update your Accidental Death application.")
				},
				new FAQItem
				{
					Id=44,
					Question = "Can I enroll in Accidental Death coverage over the phone?",
					Answer = new MarkupString(@"Unfortunately the Accidental Death coverage may not be purchased by telephone. Current policyholders may purchase the coverage by U.S. Mail or email.<br><br>Mailing address:<br>" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br>" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + @"<br>Email: " + recordsEmail.ToString())
				},
				new FAQItem
				{
					Id=45,
					Question = "Where should I send my application?",
					Answer = new MarkupString(@"Please send your signed application to " + recordsEmail.ToString() + ".<br>You may also send it by U.S. Mail to:<br>" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br>" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString())
				},
				new FAQItem
				{
					Id=46,
					Question = "Will Accidental Death coverage be offered again?",
					Answer = new MarkupString(@"This is a special offer that's available for a short period of time only. We don't know if it will be offered in the future at this time.")
				},
				new FAQItem
				{
					Id=47,
					Question = "Can I obtain more or less Accidental Death coverage?",
					Answer = new MarkupString(@"This is a limited offer with pre-set rates. At this time, we are unable to make changes to the current offer.")
				},
				new FAQItem
				{
					Id=48,
					Question = "What if I don't want to receive this offer again?",
					Answer = new MarkupString(@"We're here to help. Please email <a href='mailto:salesqc@norrivan.example'>salesqc@norrivan.example</a> and request to be removed from future correspondence. Be sure to provide your full name, email, address and phone number in your email.")
				},
				new FAQItem
				{
					Id=49,
					Question = "Can I have more than one beneficiary listed on my Accidental Death coverage?",
					Answer = new MarkupString(@"Yes, you can. If submitting a paper application, simply write in the beneficiary information on the completed application and return it to us.<br><br>" +
					(GlobalVariables.CurrentProject == WasmProject.NORRIVAN ? "<p>If applying online:</p><p><strong>For policyholders in all states except MA: </strong>You can add beneficiaries listed on your Accidental Death coverage by completing our " + changeOfBeneficiaryDocusign.ToString() + " via DocuSign.</p><p><strong>For policyholders in MA: </strong>You can add beneficiaries listed on your Accidental Death coverage by following these quick steps:</p>" : "<p>You can add beneficiaries listed on your Accidental Death coverage by following these quick steps:</p>") +
					@"<ol><li>Download and print our " + changeOfBeneficiaryFormMA.ToString() + @"</li><li>Fill out the form" + (GlobalVariables.CurrentProject == WasmProject.NORRIVAN ? "<span>, being sure to include a witness signature. </span>" : "" )+ @"</li><li>Return the form to us via U.S. Mail, email or fax:<ul><li>Mail: " + GlobalVariables.CorporateIdentity.CompanyShortName + ", " + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressSingleLineString(AddressTypeEnum.CustomerService)).ToString() + @"</li><li>Email: " + recordsEmail.ToString() + @"</li><li>Fax Number: " + GlobalVariables.ContactInfo.CustomerServiceFax + @"</li></ul></li></ol>"
					)
				},
				new FAQItem
				{
					Id = 50,
					Question = "Can I update my existing beneficiary on my life policy at the same time as my Accidental Death coverage?",
					Answer = new MarkupString(@"Yes, you can.<br>" +
					(GlobalVariables.CurrentProject == WasmProject.NORRIVAN ? "<p><strong>For policyholders in all states except MA: </strong>You can update beneficiaries listed on your life policy by completing our " + changeOfBeneficiaryDocusign.ToString() + " via DocuSign.</p><p><strong>For policyholders in MA: </strong>You can update beneficiaries listed on your life policy by following these quick steps:</p>" : "<p>You can update beneficiaries listed on your life policy by following these quick steps:</p>") +
					@"<ol><li>Download and print our " + changeOfBeneficiaryFormMA.ToString() + @"</li><li>Fill out the form" + (GlobalVariables.CurrentProject == WasmProject.NORRIVAN ? "<span>, being sure to include a witness signature. </span>" : "") + @"</li><li>Return the form to us via U.S. Mail, email or fax:<ul><li>Mail: " + GlobalVariables.CorporateIdentity.CompanyShortName + ", " + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressSingleLineString(AddressTypeEnum.CustomerService)).ToString() + @"</li><li>Email: " + recordsEmail.ToString() + @"</li><li>Fax Number: " + GlobalVariables.ContactInfo.CustomerServiceFax + @"</li></ul></li></ol>"
					)
				}
			};

            // The answers in this list are static apart from the company name, the privacy policy
            // link and the contact links.
            TechnicalQuestionsFAQs = new List<FAQItem>() {
			    new FAQItem
				{
					Id=51,
					Question = "How do I know that " + GlobalVariables.CorporateIdentity.CompanyShortName + "'s Web site is secure?",
					Answer = new MarkupString(GlobalVariables.CorporateIdentity.CompanyShortName + " is committed to our customers, and committed to safeguarding your privacy. " + GlobalVariables.CorporateIdentity.CompanyShortName + @" uses SSL security protocol to safeguard the information you provide and also holds a GeoTrust SSL web server certificate.<br><br>SSL (Secure Sockets Layer) is a protocol for transmitting private documents via the Internet. By utilizing 128-bit to 256-bit SSL (Global Server) IDs, we enable the world's strongest SSL encryption with web browsers. 128-bit SSL is the standard for large-scale online merchants, banks, brokerages, health care organizations, and insurance companies worldwide. Utilizing SSL helps to prevent unauthorized users from intercepting data, and from sending false information about you.<br><br>" + GlobalVariables.CorporateIdentity.CompanyShortName + " holds a Verisign SSL Web Server Certificate. For more information on " + GlobalVariables.CorporateIdentity.CompanyShortName + " security, go to " + privacyPolicyLink.ToString())
				},
				new FAQItem
				{
					Id=52,
					Question = "Why can't I access my policy/account online?",
					Answer = new MarkupString(@"To access your policy and account information online, you must first register and create a username and password. If you’ve registered but are having problems logging in, please refer to <a href='/recover-username'>Forgot Username</a> or <a href='/reset-password'>Reset Password</a> and follow the prompts.")
				},
				new FAQItem
				{
					Id=53,
					Question = "Why is my password and/or username not working?",
					Answer = new MarkupString(@"You may not be able to log in because of one of the following reasons:<ul><br><li><b>You are not registered.</b> Please <a href='/register'>Register Now</a> to gain access to your policy/account information and other features available to registered users.</li><li><b>You have forgotten your password.</b> For security reasons, we do not have access to your password. If you have forgotten your password please refer to our <a href='/reset-password'>Reset Password</a> page.</li><li><b>You have forgotten your username.</b> If you cannot remember your username you may retrieve it using our <a href='/recover-username'>Forgot Username</a> function.</li></ul>")
				},
				new FAQItem
				{
					Id=54,
					Question = "Why am I receiving a system error message?",
					Answer = new MarkupString(@"We occasionally experience problems that result in error messages. If you are consistently receiving error messages, please " + contactUs.ToString() + " or email " + csEmail.ToString() + @". If possible, please note the area of the web site that you were visiting and what you were attempting to accomplish when you received the error message.")
				},
				new FAQItem
				{
					Id=55,
					Question = "Why am I unable to view or open a form?",
					Answer = new MarkupString(@"To view a PDF file, you must have Adobe Acrobat Reader installed on your computer. If your system does not have this program, you will not be able to access these forms. To install Acrobat Reader on your machine, <a href='http://www.adobe.com/products/acrobat/readstep2.html' target='_blank'>download Acrobat Reader here</a> or for more information see the instructions below.")
				},
				new FAQItem
				{
					Id=56,
					Question = "What is Acrobat Reader?",
					Answer = new MarkupString(@"The Adobe Acrobat Reader is a free browser 'plug-in' (helper program) that allows you to view and print documents in Adobe's Portable Document Format (file names ending in the extension '.pdf').<br><br>A PDF document is platform-independent so that users of MS Windows, Mac OS and other operating systems can all view the same format and layout.")
				},
				new FAQItem
				{
					Id=57,
					Question = "I have the Acrobat Reader on my computer, but cannot view PDF files?",
					Answer = new MarkupString(@"Current versions of the Acrobat Reader automatically configure themselves as plug-ins upon installation. If your version of the Acrobat Reader does not automatically open PDF files, we recommend an upgrade to a more recent version of the software. The software is freely available from Adobe's web site. Use the link <a href='http://www.adobe.com/products/acrobat/readstep2.html' target='_blank'>Download Adobe Acrobat Now</a> to access the most recent version.")
				},
				new FAQItem
				{
					Id=58,
					Question = "How do I print from the web site?",
					Answer = new MarkupString(@"Many of the site pages have 'Printer Friendly' links. These pages can be printed by selecting this link and following the standard print instructions. On other pages on the site, you may have to change the orientation of your page before printing. You can accomplish this by performing the following 3 steps:<ul><li>Select 'File' pull-down menu located on your browser's toolbar</li><li>Select 'Page Setup' from the drop down menu</li><li>Choose the 'Landscape' orientation option</li></ul>This should enable you to print the page in its entirety. The screen image will print horizontally across the page. To fit all of the content, multiple pages may print.")
				}
			};

            // The tax answers are static text apart from the company name, the records email and
            // the phone number.
            TaxQuestionsFAQs = new List<FAQItem>() {
				new FAQItem
				{
					Id=59,
					Question = "I had a taxable event and I am expecting a 1099-INT or 1099-R. When should I receive it?",
					Answer = new MarkupString(@"IRS regulations stipulate that our tax forms must be postmarked no later than January 31. If the date falls on a Saturday, Sunday or legal holiday, the postmark date should be no later than the next business day. Please note, tax forms for amounts less than $10.00 will not be issued.<br><br>If you did not receive a tax form and feel that you should have, please call our Customer Service team at " + csPhone.ToString() + ".")
				},
				new FAQItem
				{
					Id=60,
					Question = "What triggers a tax form on a life insurance policy?",
					Answer = new MarkupString(@"Tax form triggers may include:<ul><li>If your accumulated dividends earn more than $10 in interest, you may receive a 1099-INT</li><li>If you have a Safe Access Account that earns more than $10 in interest, you may receive a 1099-INT</li><li>If you were the beneficiary of a life insurance policy and the interest paid on the claim was more than $10, you may receive a 1099-INT</li><li>If you partially or fully surrendered your policy and your policy had a taxable gain on it, you may receive a 1099-R</li><li>If you earned more in dividends than you have paid into a policy, you may receive a 1099-R</li><li>If you exchanged your policy for another but your old policy had a loan on it, you may receive a 1099-R</li><li>If your policy reached maturity, you may receive a 1099-R</li><li>If your policy was a qualified plan and some type of distribution was made, you may receive a 1099-R</li></ul>Please note: " + GlobalVariables.CorporateIdentity.CompanyShortName + @" employees are not permitted to provide tax advice. Please contact your tax advisor or the IRS for further assistance regarding tax-related inquiries.")
				},
				new FAQItem
				{
					Id=61,
					Question = "Why did I receive a W-9 form?",
					Answer = new MarkupString(@"The social security number is missing from our records or the name and social security number that we have does not match the IRS records. The W-9 form certifies that the information you are providing is correct so that we can verify the information and update our records.")
				},
				new FAQItem
				{
					Id = 62,
					Question = "What is Form 5498?",
					Answer = new MarkupString(@"Form 5498 is a form required by the Internal Revenue Service and is used to report regular and rollover contributions on individual retirement arrangements such as Traditional IRA and Roth IRAs. This form is for informational purposes only and not to be filed with your tax return. IRS regulations require that we mail these forms no later than May 31st of the following tax year.")
				},
				new FAQItem
				{
					Id=63,
					Question = "When will I receive my Form 1099-R?",
					Answer = new MarkupString(@"We mail 1099-R forms no later than January 31st of each year. 1099-R forms are sent when funds are distributed from your annuity contract. You are not required to report interest earnings from an annuity until the interest is withdrawn. If interest is withdrawn and there is a taxable gain on the contract then a 1099-R form will be issued.")
				},
				new FAQItem
				{
					Id = 64,
					Question = "What is the difference between 1099-INT and 1099-R Forms?",
					Answer = new MarkupString(@"A 1099-INT Form is any interest earned over $10.00 for Dividend Accumulations, Maturity Interest, Income Annuities, and Death Claim Interest. 1099-INT Forms are combined by the Social Security Number of the payee. If the total of the interest is less than $10.00 we do not report it.<br><br>A 1099-R Form is sent for any taxable event on Life Policies and Annuities on the following transactions: Annual Policy Dividend, Paid Up Additions Withdrawal, Policy Surrender/Maturity, Policy Lapse with a Loan, 1035 Exchange, Loans and Loan Interest Capitalization, and Annuity Payments.<br><br>Taxes on life insurance policies have and continue to change and sometimes can be complex. We are not tax advisors and for specific individual questions, you should contact your tax advisor.")
				},
				new FAQItem
				{
					Id = 65,
					Question = "Who receives a 1099-INT or 1099-R Form?",
					Answer = new MarkupString(@"The owner of the policy is responsible for any tax liability. On Death Claim interest the 1099-INT is sent to the beneficiary or beneficiaries.")
				},
				new FAQItem
				{
					Id=66,
					Question = "What are the different reasons for receiving a 1099-R Form?",
					Answer = new MarkupString(@"<strong>Annual Policy Dividend</strong><br>The total of all earned dividends has exceeded the total premiums paid.<br><br><strong>Paid Up Additions Withdrawal</strong><br>The amount withdrawn exceeded the net investment of the policy.<br><br><strong>Policy Surrender/Maturity</strong><br>The policy cash value paid at termination exceeded the net premium investment in the policy.<br><br><strong>Policy Lapse with a Loan</strong><br>The loan repaid from the cash value when your policy either lapsed or changed to a reduced face amount is taxable to the extent it exceeds the net investment in the policy. Reinstating the policy face amount and the original loan will not reverse this taxable event.<br><br><strong>1035 Exchange</strong><br>1099-R Form represents the rollover value to the new company. The distribution code of 6 in Box 7 indicates it is a tax-free exchange. If the loan was canceled in the exchange, the exchange may not have been completely tax-free. A separate 1099 Form may be received for this distribution.<br><br><strong>Loans and Loan Interest Capitalization on Modified Endowment Contracts</strong><br>A loan transaction exceeded the gain in the policy.<br><br><strong>Annuity Payments</strong><br>The amount received exceeded the net investment in the contract.<br><br><strong>What is Net Investment?</strong><br>Net Investment is the total of premiums paid, less any money previously returned in the form of dividends or withdrawals.")
				},
				new FAQItem
				{
					Id=67,
					Question = "I didn't get my 1099 Form, can you send me another?",
					Answer = new MarkupString(@"Yes, we can send a duplicate 1099 Form. Please send a request to " + recordsEmail.ToString() + ".")
				},
				new FAQItem
				{
					Id=68,
					Question = "Does the IRS get the correction that I am making with you?",
					Answer = new MarkupString(@"Yes, the IRS receives all corrections.<br><br>Taxes on life insurance policies have and continue to change and sometimes can be complex. We are not tax advisors and for specific individual questions, you should contact your tax advisor.")
				},
				new FAQItem
				{
					Id = 69,
					Question = "What can I do to eliminate any tax owed in future years?",
					Answer = new MarkupString(@"Taxes on life insurance policies have and continue to change and sometimes can be complex. We are not tax advisors and for specific individual questions, you should contact your tax advisor.")
				},
				new FAQItem
				{
					Id = 70,
					Question = "Why is the interest being reported to the IRS if I never withdrew it?",
					Answer = new MarkupString(@"Similar to an account with a bank, even though you don't withdraw the interest it is still earned and therefore reportable to the IRS.<br><br>Taxes on life insurance policies have and continue to change and sometimes can be complex. We are not tax advisors and for specific individual questions, you should contact your tax advisor.")
				},
				new FAQItem
				{
					Id = 71,
					Question = "Do you send a 1099-INT Form out for each individual policy?",
					Answer = new MarkupString(@"No. Policies owned by the same person (same Social Security number) are combined on one 1099-INT Form.")
				},
				new FAQItem
				{
					Id = 72,
					Question = "What is Backup Withholding?",
					Answer = new MarkupString(GlobalVariables.CorporateIdentity.CompanyShortName + @" must withhold 28% of interest earned of $10.00 or more if certain situations occur. This backup withholding must occur if:<ul><br><li>Payee fails to provide a Social Security Number.</li><li>IRS notifies " + GlobalVariables.CorporateIdentity.CompanyShortName + " that the payee's Social Security Number is incorrect.</li><li>IRS notifies " + GlobalVariables.CorporateIdentity.CompanyShortName + " that the payee for some reason is subject to backup withholding.</li></ul>Taxes on life insurance policies have and continue to change and sometimes can be complex. We are not tax advisors and for specific individual questions, you should contact your tax advisor.")
				},
				new FAQItem
				{
					Id=73,
					Question = "What is the amount of interest that is reported on Death Claims?",
					Answer = new MarkupString(@"Death claim interest of $10.00 or more is reported to the IRS. Interest is earned from the date of death to the date of death claim payment. The 1099-INT Form is reportable to the beneficiary or beneficiaries.")
				},
			    new FAQItem
				{
					Id=74,
					Question = "When a policy matures, how will I know what the net gain is?",
					Answer = new MarkupString(@"Approximately 30 days prior to a policy maturing, a letter is sent to the policy owner advising the owner that the policy is going to mature. The letter also indicates that if the monies are taken in a lump sum, what the taxable portion will be.<br><br>Taxes on life insurance policies have and continue to change and sometimes can be complex. We are not tax advisors and for specific individual questions, you should contact your tax advisor.")
				},
			    new FAQItem
				{
					Id=75,
					Question = "What is an MEC?",
					Answer = new MarkupString(@"Federal law characterizes certain kinds of limited payment whole life insurance policies as “Modified Endowment Contracts” and makes distributions from such policies (issued on and after June 21, 1988) subject to taxation and penalty provisions. The client is notified at the time of issue that the policy is a MEC. The taxable amount is the distribution up to the gain in the contract.<br><br>Potential taxable distributions:<ul><li>Cash dividends, Dividend Accumulations and Premium Reduction, if used to pay loan.</li><li>Cash Loans, APL's and Loan Interest Capitalization.</li><li>Unless the policy owner is over age 59 1/2 or disabled, items noted in #1 or #2 above will subject to an additional 10% penalty tax in the year received. The distribution code on the 1099-R Form is a 1.</li></ul>Taxes on life insurance policies have and continue to change and sometimes can be complex. We are not tax advisors and for specific individual questions, you should contact your tax advisor.")
				}
			};

            // The Id values here restart at 59 rather than continuing from the tax list. Ids are
            // therefore only meaningful within one category list.
            LSQuestionsFAQs = new List<FAQItem>() {
				new FAQItem
				{
					Id = 59,
					Question = "How Do I Set Up My CymeTia Account as an NORRIVAN Customer?",
					Answer = new MarkupString("As a new or existing NORRIVAN customer, setting up your CymeTia account is simple and straightforward. Just log in to your my.norrivan account, and you'll find the CymeTia option right on your dashboard. Click on it to register for your included subscription, which will unlock all the powerful features CymeTia offers and seamlessly connect it to your my.norrivan.example account. Simply follow the prompts to complete the connection between CymeTia and my.norrivan.")
				},
				new FAQItem
				{
					Id = 60,
					Question = "What Types of Documents Can I Upload to the CymeTia Digital Vault?",
					Answer = new MarkupString("Your digital vault is the perfect place to store important documents that matter most to you and your loved ones. Whether it's insurance policies, birth certificates, passports, wills, powers of attorney, healthcare directives, financial documents, treasured family photos, or personal letters, your digital vault keeps everything secure and organized.")
				},
				new FAQItem
				{
					Id = 61,
					Question = "Is There a File Size Limit for Uploads to the CymeTia Digital Vault?",
					Answer = new MarkupString("Each file you upload can be up to 100MB, and there’s no limit to how much you can store overall in your digital vault.")
				},
				new FAQItem
				{
					Id = 62,
					Question = "How Do I Share My Digital Vault Items in CymeTia?",
					Answer = new MarkupString("You can share your digital vault items with the people who matter most—family members, legal advisors, healthcare providers, or anyone else you trust. You have full control over who has access and what permissions they have.")
				},
				new FAQItem
				{
					Id = 63,
					Question = "What Happens When I Share a Document in the CymeTia Digital Vault?",
					Answer = new MarkupString("When you share a document, the recipient will get an email notification with a link to access the item. They’ll be able to view, download, and interact with the document based on the permissions you set.")
				},
				new FAQItem
				{
					Id = 64,
					Question = "How do I Add People to My CymeTia Digital Vault?",
					Answer = new MarkupString("To add someone, log into your " + GlobalVariables.CorporateIdentity.CompanyName + " account and open your CymeTia digital vault. Choose a file or add a new one, then go to the Sharing tab. Click “Add person,” enter their information, and they’ll receive an email with an invitation to connect. This link will prompt them to register for a free CymeTia account. Once they follow these steps and register, they will be added to your list of connections and they will have access to the specific file you shared with them. ")
				},
				new FAQItem
				{
					Id = 65,
					Question = "How Do I Resend an Invitation to a Pending CymeTia Contact?",
					Answer = new MarkupString("If someone hasn’t accepted an invitation, we’re here to help. Just call NORRIVAN customer support at " + contactUs.ToString() + " or email " + csEmail.ToString() + @", and we''ll resend the invitation.")
				},
				new FAQItem
				{
					Id = 66,
					Question = "When Do Shared Items Become Accessible in CymeTia?",
					Answer = new MarkupString("When you share an item, you can decide when your recipient gets access. If you choose to share it right away, they’ll receive access immediately upon accepting the invitation and creating their own CymeTia account. If you opt to share it at notification, they’ll get access only upon your passing.")
				},
				new FAQItem
				{
					Id = 67,
					Question = "What is the Difference Between Sharing Items Now vs. At Notification in CymeTia?",
					Answer = new MarkupString("\"Share now\" gives your recipient immediate access to view the item. \"Share at notification\" means they’ll get an invitation to connect now, but they won’t be able to access the item until after your passing. It’s a good idea to review your vault regularly to ensure everything is up to date.")
				},
				new FAQItem
				{
					Id = 68,
					Question = "How Do I Add Instructions or Details to My CymeTia Vault Items?",
					Answer = new MarkupString("You can easily add more details or instructions to any document in your vault. Just select the document and use the “Add a description” or “Any special instructions for this file?” text boxes. These details will be visible to anyone you’ve shared the document with.")
				},
				new FAQItem
				{
					Id = 69,
					Question = "What is Collaboration, and How Can I Enable It in CymeTia?",
					Answer = new MarkupString("CymeTia’s collaboration feature allows multiple people to work together on documents. Share the document, enable collaboration, and your recipients can add comments and see who else has access.")
				},
				new FAQItem
				{
					Id = 70,
					Question = "How Do I Add Comments to My CymeTia Digital Vault Items?",
					Answer = new MarkupString("To add comments, go to your CymeTia dashboard via the CymeTia link in the top navigation of " + GlobalVariables.CorporateIdentity.CompanyName + ". Select “Files and Documents,” choose your file, and click on the “Comments” tab to see or add comments")
				},
				new FAQItem
				{
					Id = 71,
					Question = "Who Can I Contact for Help with My CymeTia Digital Vault?",
					Answer = new MarkupString("If you run into any issues, we’re here to help. Reach out to NORRIVAN customer support at " + contactUs.ToString() + " or email " + csEmail.ToString() + ".")
				},
				new FAQItem
				{
					Id = 72,
					Question = "How Can I Create and Store My Will and Trust in CymeTia?",
					Answer = new MarkupString("You can easily create your will and trust through the Estate Guru platform by visiting the Estate Planning page on my.norrivan.example. Once created, download the documents and upload them to your CymeTia digital vault, just like any other important item.")
				},
				new FAQItem
				{
					Id = 73,
					Question = "How Can I Ensure My CymeTia Digital Vault is Secure?",
					Answer = new MarkupString("We know how important it is to keep your documents safe. That’s why we use multiple layers of security, including encryption in transit and at rest, secure servers, and compliance with industry standards for data protection. Rest assured; your sensitive documents are well-protected.")
				}
			};

            // The Id values here restart at 74. The payment form links used below are only
            // assigned in the NORRIVAN branch of the setup above.
            BillPayFAQs = new List<FAQItem>() {
                new FAQItem
                {
                    Id = 74,
                    Question = "Why does my account show no payment due when I try to make a payment?",
                    Answer = new MarkupString("Your payment may have already processed. If you're unsure or believe there was an error, please contact our customer support team for assistance.")
                },
                new FAQItem
                {
                    Id = 75,
                    Question = "Why does NORRIVAN attempt to redraft my payment multiple times?",
                    Answer = new MarkupString("If your payment is declined by your bank, we'll automatically attempt to process it a second time to ensure your payment goes through. This helps avoid any missed payments.")
                },
                new FAQItem
                {
                    Id = 76,
                    Question = "Why am I being switched to direct billing after using Electronic Funds Transfer (EFT)?",
                    Answer = new MarkupString("If there are three declined payments within a year, EFT is no longer available. For standard NORRIVAN policies, you'll need to wait a year before re-enrolling in EFT. For Simplified Issue policies, you can switch to recurring credit card payments or wait a year to re-enroll in EFT.")
                },
                new FAQItem
                {
                    Id = 77,
                    Question = "Will all premiums be charged if I’m behind on payments?",
                    Answer = new MarkupString("Unfortunately, recurring credit card payments don’t work the same way as EFT. If you're behind, you'll need to make manual payments to catch up.")
                },
                new FAQItem
                {
                    Id = 78,
                    Question = "Why can’t I, as the payor, make payment changes?",
                    Answer = new MarkupString("To protect your privacy, only the policy owner can make changes to the payment details.")
                },
                new FAQItem
                {
                    Id = 79,
                    Question = "How do I make a payment on a loan?",
                    Answer = new MarkupString("Loan payments should be mailed to:<br />NORRIVAN<br />P.O. Box 10000<br />Anytown, MA 00000")
                },
                new FAQItem
                {
                    Id = 80,
                    Question = "What are my options for paying the initial premium on a new policy?",
                    Answer = new MarkupString("You can make an online payment using your bank account or credit card during the e-Delivery process. You can also mail a check or money order to the address provided if you opted to receive your policy by mail.")
                },
                new FAQItem
                {
                    Id = 81,
                    Question = "How can I set up automatic payments for my premiums?",
                    Answer = new MarkupString("Automatic payments are an easy way to ensure your premiums are paid on time. You can enroll by completing our Automatic Payment Plan form for either " + bankAccountEFT.ToString() + " or " + creditCard.ToString() + " online, or by downloading and returning it to us by email or mail.")
                },
                new FAQItem
                {
                    Id = 82,
                    Question = "What forms are required for payment changes on Simplified Issue (SI) policies?",
                    Answer = new MarkupString("For SI policies, you can pay via recurring credit card (RCC) or EFT. Switching between these payment methods requires a new form—either an " + recurringCreditCard.ToString() + " or " + electronicFundsTransfer.ToString() + " form, depending on the change.")
                },
                new FAQItem
                {
                    Id = 83,
                    Question = "Can I change my automatic payment date?",
                    Answer = new MarkupString("Yes, you can choose any day between the 1st and the 28th of the month. Just give us a call at " + csPhone.ToString() + " or chat with our support team.")
                },
                new FAQItem
                {
                    Id = 84,
                    Question = "How can I change how often I pay my premium (payment mode)?",
                    Answer = new MarkupString("The policy owner can change the payment mode by contacting NORRIVAN support. If you wish to pay monthly, you’ll need to be on EFT or recurring credit card.")
                },
                new FAQItem
                {
                    Id = 85,
                    Question = "Why don’t I see my upcoming automatic payment on the Pending Payments page?",
                    Answer = new MarkupString("Only manual payments are displayed on this page. Automatic payments through EFT or credit card won’t appear here.")
                },
                new FAQItem
                {
                    Id = 86,
                    Question = "Can I use multiple forms of payment to pay my bill?",
                    Answer = new MarkupString("No, unfortunately, our system does not allow partial payments using multiple payment methods.")
                },
                new FAQItem
                {
                    Id = 87,
                    Question = "Why does NORRIVAN only accept the exact payment due?",
                    Answer = new MarkupString("To streamline the process and avoid refunding overpayments or chasing partial payments, we can only accept the amount that’s due.")
                },
                new FAQItem
                {
                    Id = 88,
                    Question = "Why is there a $3.95 fee for some payments?",
                    Answer = new MarkupString("If you pay your premium by credit card online, through our automated phone system, or with a representative, a $3.95 fee applies. This fee is charged by the third-party provider, not NORRIVAN.")
                },
                new FAQItem
                {
                    Id = 89,
                    Question = "Why did my policy switch from monthly to quarterly after payment rejections?",
                    Answer = new MarkupString("Monthly payments are only available when you’re using EFT. If your EFT option is removed, the policy will default to quarterly payments.")
                },
                new FAQItem
                {
                    Id = 90,
                    Question = "Why did my premium increase suddenly?",
                    Answer = new MarkupString("If you have a Level Premium Term policy, your premium remains the same for a set number of years. When this term ends, premiums increase annually due to age. Your policy doesn't expire, but your premiums will adjust if you choose to continue coverage.")
                },
                new FAQItem
                {
                    Id = 91,
                    Question = "How can I sign up for paperless billing?",
                    Answer = new MarkupString(@"If you’re a direct bill customer, enrolling in paperless billing is easy. Simply log in to your " + GlobalVariables.CorporateIdentity.CompanyName + " account, then click on the My Account dropdown in the top right corner and select Account Settings. From there, choose <a href='paperless-billing'>Paperless Billing</a> in the left-hand menu. You’ll find all the details about going paperless and can activate it by switching the toggle to \"On.\"")
                },
            };

            // This is called last, after every list is populated, so anything the base runs sees
            // fully built data.
            await base.OnInitializedAsync();
        }

        private MarkupString GetChangeBeneficiaryAnswer()
        {
            // The answer text is accumulated as raw HTML and wrapped once at the end, so every
            // piece appended must already be valid markup.
            var t = string.Empty;
            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
                t += @"<span>For residents of Massachusetts, a beneficiary change must be witnessed and therefore the signature must be completed on paper.</span><br />";

            t += @"You can download a " + @changeOfBeneficiaryFormMA.ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />";
            t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />";
            t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + "<br/><br/>";

            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
            {
                t += "For residents of states other than Massachusetts, the fastest way to update your beneficiary is by completing the" + changeOfBeneficiaryDocusign.ToString() + ".";
                // This is a separate K-107 PDF link with the text "here", built inline rather than
                // from a field.
                t += "You can also download a copy of the form " + formatFormURL("K-107.pdf", "here").ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:";
                t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />";
                t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString();
            }

            return new MarkupString(t);
        }

        /// <summary>
        /// The online claim link differs per brand: an external claims site for NORRIVAN and the
        /// relative /start-a-claim route for Jaltabex. Any other project value gets neither sentence
        /// and starts directly with the claims package text.
        /// </summary>
        private MarkupString GetReportDeathClaimAnswer()
        {
            var t = string.Empty;

            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
            {
                t += "There are several ways to notify us of a death claim. <a href='https://claims.norrivan.example/start'>Click here to Report a Death Claim online</a>. ";
            }
            if (GlobalVariables.CurrentProject == WasmProject.Jaltabex)
            {
                t += "There are several ways to notify us of a death claim. <a href='/start-a-claim'>Click here to Report a Death Claim online</a>. ";
            }
            
            // This shared text follows either brand's opening. It ends with the information list
            // and the instructions for callers who are not the beneficiary.
            t += "After we have received the claim notification we will send a claims package to be completed by the beneficiary(ies). You may also " 
                + contactUs.ToString() + " to initiate the claims process. Our Customer Service Representatives are available to help you.<br><br>";
            t += "Please be ready to provide the following information:<ul>";
            t += "<li>Name of the Annuitant</li>";
            t += "<li>Date of Death of the Annuitant</li>";
            t += "<li>Contract Number(s) if known</li></ul>";
            t += "If you are not the beneficiary, you may be asked to provide the beneficiary(ies) name, address and telephone number so that we may send the death claim package and any other documents required for processing the claim.";

            return new MarkupString(t);
        }

        /// <summary>
        /// The insurance ownership paragraph is always included. The annuity ownership paragraph is
        /// appended only for NORRIVAN, which is also the only branch that assigns
        /// ownershipChangeFormAnnuity.
        /// </summary>
        private MarkupString GetChangeOwnerAnswer()
        {
            var t = "For insurance policies, you can download an " + ownershipChangeForm.ToString() + ", where you can request an ownership update and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />";
            t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />";
            t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + "<br /><br />";

            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
            {
                t += "<p>For Annuities, you can download an " + ownershipChangeFormAnnuity.ToString() + ", where you can request an ownership update and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />";
                t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />";
                t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + "</p>";
            }

            return new MarkupString(t);
        }

        /// <summary>
        /// Builds the deceased-owner answer as two parallel sections, one for when a successor
        /// owner is registered and one for when there is none. Each section repeats the same
        /// beneficiary form block, including the NORRIVAN-only Massachusetts notice and DocuSign
        /// paragraph, so a wording change usually has to be made in both sections.
        /// </summary>
        private MarkupString GetDeceasedOwnerAnswer()
        {
            var t = "Unless there is a successor owner registered, the ownership vests in the owner's estate. If Jane Doe were the owner while living, ownership would then reflect 'Estate of Jane Doe.' ";
            t += "We would require a probated will for the estate, and/or letters of administration for the estate to determine who can act for the estate.<br />";
            t += "<strong>If there is a registered successor owner on file</strong>, we require:<ul>";
            t += "<li>Certified death certificate for the deceased owner(s)</li>";
            t += "<li>The successor owner(s) must complete a Beneficiary Change Form</li></ul>";

            // This opens a paragraph that is closed after the mailing address below. The NORRIVAN
            // notice span sits inside it.
            t += "<p>";

            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
                t += @"<span>For residents of Massachusetts, a beneficiary change must be witnessed and therefore the signature must be completed on paper. </span>";


            t += @"You can download a " + @changeOfBeneficiaryFormMA.ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />";
            t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />";
            t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString();
            t += "</p>";

            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
            {
                t += "<p>For residents of states other than Massachusetts, the fastest way to update your beneficiary is by completing the " + changeOfBeneficiaryDocusign.ToString() + ".";
                t += "You can also download a copy of the form " + formatFormURL("K-107.pdf", "here").ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />";
                t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br />";
                t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + "</p>";
            }

            t += "<p><strong>If there is no registered Successor Owner on file</strong>, we require:</p><ul>";
            t += "<li>Certified death certificate for the deceased owner(s)</li>";
            t += "<li>Probate of Will or Letters of Administration/Authority</li>";
            t += "<li>The executor or administrator appointed in one of the above documents and the proposed new owner(s) must complete an " + ownershipChangeForm.ToString() + "</li>";
            t += "<li>The new owner(s) will also have to complete a Beneficiary Change Form</li></ul>";

            // This paragraph is closed after the address below, mirroring the successor-owner
            // section above.
            t += "<p>";

            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
                t += "<span> For residents of Massachusetts, a beneficiary change must be witnessed and therefore the signature must be completed on paper. </span>";


            t += "You can download a " + changeOfBeneficiaryFormMA.ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br/>";
            t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br/>";
            t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString() + "</p>";

            if (GlobalVariables.CurrentProject == WasmProject.NORRIVAN)
            {
                t += "<p>For residents of states other than Massachusetts, the fastest way to update your beneficiary is by completing the " + changeOfBeneficiaryDocusign.ToString() + ". You can also download a copy of the form " + formatFormURL("K-107.pdf", "here").ToString() + " and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br/>";
                t += @"" + GlobalVariables.CorporateIdentity.CompanyShortName + "<br/>";
                t += formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString();
                t += "</p>";
            }

            t += "<p>You can find everything you need in <a href = '/forms'> Forms </a>.";
            t += @"If you need further guidance, our Customer Service team is happy to help at " + csPhone.ToString() + ".</p>";

            return new MarkupString(t);
        }

        private MarkupString GetDividendAnswer()
        {
            return new MarkupString("The fastest way to take dividends on your policy is to complete the " + dividendRequest.ToString() +
                ". You can also download a copy of the form and return it to us by emailing " + recordsEmail.ToString() + " or mail to:<br />" + GlobalVariables.CorporateIdentity.CompanyShortName +
                "<br />" + formatAddressToHtml(GlobalVariables.ContactInfo.GetContactAddressMultiLineString(AddressTypeEnum.CustomerService)).ToString());
        }

        protected MarkupString formatFormURL(string fileName, string linkText)
        {
            return new MarkupString(string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", GlobalVariables.FormCDNURL + fileName.ToLower(), linkText));
        }

        /// <summary>
        /// The link and the text go into the anchor unencoded. A double quote in the link would end
        /// the href attribute early.
        /// </summary>
        protected MarkupString formatFullLink(string link, string linkText)
        {
            return new MarkupString(string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", link, linkText));
        }

        /// <summary>
        /// The same value is used both as the mailto target and as the visible text. It is not
        /// HTML-encoded.
        /// </summary>
        protected MarkupString formatEmail(string email)
        {
            return new MarkupString(@"<a href=""mailto:" + email + @""">" + email + "</a>");
        }

        /// <summary>
        /// This overload lets the visible text differ from the address. Neither value is encoded.
        /// </summary>
        protected MarkupString formatEmail(string email, string linkText)
        {
            return new MarkupString(@"<a href=""mailto:" + email + @""">" + linkText + "</a>");
        }

        /// <summary>
        /// The number is used verbatim in the tel: URI and as the visible text. Any formatting in
        /// the configured value, such as spaces or dashes, stays in both.
        /// </summary>
        protected MarkupString formatPhone(string telephone)
        {
            return new MarkupString(@"<a href=""tel:" + telephone + @""">" + telephone + "</a>");
        }

        /// <summary>
        /// Only "\n" is replaced. For example, "PO Box 1\nTown, ST 00000" becomes "PO Box
        /// 1&lt;br&gt;Town, ST 00000". A "\r" from a "\r\n" pair stays in the output, where HTML
        /// treats it as whitespace. A null value throws here.
        /// </summary>
        protected MarkupString formatAddressToHtml(string literal)
        {
            return new MarkupString(literal.Replace("\n", "<br>"));
        }

        /// <summary>
        /// Only the key is stored. The page re-renders through Blazor's normal event handling and
        /// then reads the list via GetSelectedFAQs.
        /// </summary>
        protected void SelectCategory(string category)
        {
            selectedCategory = category;
        }

        /// <summary>
        /// Maps a category key to its list. The keys must match the strings the page passes to
        /// SelectCategory exactly and are case-sensitive. An unknown key falls back to the life
        /// insurance list. Before OnInitializedAsync has assigned the lists, the returned value is
        /// null.
        /// </summary>
        protected IEnumerable<FAQItem> GetSelectedFAQs()
        {
           switch(selectedCategory)
            {
                case "LifeInsurance":
                    return LifeInsuranceFAQs;
                case "Annuities":
                    return AnnuitiesFAQs;
                case "AccidentalDeathBenefit":
                    return AccidentalDeathBenefitFAQs;
                case "BillPay":
                    return BillPayFAQs;    
                case "TechnicalQuestions":
                    return TechnicalQuestionsFAQs;
                case "TaxQuestions":
                    return TaxQuestionsFAQs;
                case "LSQuestions":
                    return LSQuestionsFAQs;
                default:
                    return LifeInsuranceFAQs;
            }
        }
    }

}
