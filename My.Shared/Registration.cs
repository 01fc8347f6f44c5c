/*
 * Holds client-inquiry results, the two-factor verification record, the forgot-username,
 * forgot-password, registration and change-password form models, the owner-type and code-channel
 * enums, and the directory-search record. The form models carry all their checks as
 * DataAnnotations attributes, so validating them (for example with Validator.TryValidateObject)
 * reports the ErrorMessage text of each failing property. Portal2FvDto, PersonRegistration,
 * CompanyRegistration and the inquiry rows carry no attributes, so nothing here checks them. No
 * property gets a default value, so lists and strings stay null until set.
 */
using System.ComponentModel.DataAnnotations;

namespace My.Shared.Infrastructure
{
    /// <summary>
    /// Result of the ClientInquiry* calls: the client/policy rows matching a government id or policy id.
    /// </summary>
    public class ClientInquiries
    {
        /// <summary>
        /// Clients is not initialised, so an instance whose list was never set holds null here, not
        /// an empty list.
        /// </summary>
        public List<ClientInquiryClient> Clients { get; set; }

        /// <summary>One client/policy row of a client inquiry.</summary>
        public class ClientInquiryClient
        {
            /// <summary>
            /// Each row carries one PolicyId, so a client with several policies needs one row per
            /// policy, repeating the client fields.
            /// </summary>
            public string ClientId { get; set; }
            public bool ClientIsOwner { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string GovtId { get; set; }
            public string PolicyId { get; set; }
            public string PolicyStatus { get; set; }
        }
    }

    /// <summary>
    /// Two-factor verification record: returned by the identity checks and posted back to send,
    /// verify the code and reset the password.
    /// </summary>
    public class Portal2FvDto
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// This record has no validation attributes, so DataAnnotations validation accepts it with
        /// any of these fields empty.
        /// </summary>
        public string GovtIdLast4 { get; set; }
        public string PostalCode { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
        /// <summary>
        /// TwoFaEnum.Email is member 0, so a record whose method was never set reads as Email.
        /// </summary>
        public TwoFaEnum VerificationMethod { get; set; }
        public string VerificationAddress { get; set; }
        public string VerificationCd { get; set; }
        public string TwoFvMessage { get; set; }
        /// <summary>
        /// Both flags start false, so a fresh record reads as neither verified nor expired.
        /// </summary>
        public bool TwoFvValid { get; set; }
        public bool TwoFvHasExpired { get; set; }
        public string Password { get; set; }
    }

    /// <summary>Forgot-username form model for an individual.</summary>
    public class PersonValidate
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, because AllowEmptyStrings is
        /// left false.
        /// </summary>
        [Required(ErrorMessage = "First Name is Required")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Last Name is Required")]
        public string LastName { get; set; }

        /// <summary>
        /// The pattern allows exactly four ASCII digits: "1234" passes, while "123", "12345" and
        /// "12a4" fail. RegularExpression treats null or empty as valid, so a blank field shows
        /// only the Required message.
        /// </summary>
        [Required(ErrorMessage = "SSN is Required")]
        [RegularExpression("^[0-9]{4}$", ErrorMessage = "Please enter the last 4 digits of your SSN")]
        public string SSNLastFour { get; set; }

        [Required(ErrorMessage = "Zip/Postal Code is Required")]
        public string PostalCode { get; set; }

        /// <summary>
        /// EmailAddress only checks for one '@' that is neither first nor last, so "a@b" passes.
        /// Null also passes this check and is left to Required.
        /// </summary>
        [Required(ErrorMessage = "Email is Required")]
        [EmailAddress(ErrorMessage = "Please enter a valid email.")]
        public string Email { get; set; }
    }

    /// <summary>Forgot-username form model for a company or a trust.</summary>
    public class CompanyValidate
    {
        [Required(ErrorMessage = "Name is Required")]
        public string CompanyName { get; set; }

        /// <summary>
        /// TaxpayerID has no format rule, so any non-blank text is accepted.
        /// </summary>
        [Required(ErrorMessage = "TIN is Required")]
        public string TaxpayerID { get; set; }

        [Required(ErrorMessage = "Zip/Postal Code is Required")]
        public string PostalCode { get; set; }

        [Required(ErrorMessage = "Email is Required")]
        [EmailAddress(ErrorMessage = "Please enter a valid email.")]
        public string Email { get; set; }
    }

    /// <summary>Forgot-password form model.</summary>
    public class IdentityValidate
    {
        [Required(ErrorMessage = "Username is Required")]
        public string UserName { get; set; }

        /// <summary>
        /// The same four-digit rule as PersonValidate: "0042" passes, "42" fails.
        /// </summary>
        [Required(ErrorMessage = "SSN is Required")]
        [RegularExpression("^[0-9]{4}$", ErrorMessage = "Please enter the last 4 digits of your SSN")]
        public string SSNLastFour { get; set; }

        [Required(ErrorMessage = "Email is Required")]
        [EmailAddress(ErrorMessage = "Please enter a valid email.")]
        public string Email { get; set; }
    }

    /// <summary>Registration step 1 model for an individual owner (extended in the app).</summary>
    public class PersonValidateRegistration
    {
        [Required(ErrorMessage = "First Name is Required")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Last Name is Required")]
        public string LastName { get; set; }

        [Required(ErrorMessage = "SSN is Required")]
        [RegularExpression("^[0-9]{4}$", ErrorMessage = "Please enter the last 4 digits of your SSN")]
        public string SSNLastFour { get; set; }

        [Required(ErrorMessage = "Zip/Postal Code is Required")]
        public string PostalCode { get; set; }

        /// <summary>
        /// PolicyID is only required to be non-blank; no format is checked here.
        /// </summary>
        [Required(ErrorMessage = "Policy or Contract Number is Required")]
        public string PolicyID { get; set; }
    }

    /// <summary>Registration step 1 model for a company, trust or joint owner (extended in the app).</summary>
    public class CompanyValidateRegistration
    {
        [Required(ErrorMessage = "Name is Required")]
        public string CompanyName { get; set; }

        /// <summary>
        /// The message names SSN or TIN, but no pattern is applied, so a full number and a
        /// last-four value both pass.
        /// </summary>
        [Required(ErrorMessage = "SSN/TIN is Required")]
        public string TaxpayerID { get; set; }

        [Required(ErrorMessage = "Zip/Postal Code is Required")]
        public string PostalCode { get; set; }

        [Required(ErrorMessage = "Policy or Contract Number is Required")]
        public string PolicyID { get; set; }
    }

    /// <summary>
    /// Holds the step 1 fields of PersonValidateRegistration plus Username, Password and Email, and
    /// has no attributes, so none of these values is checked on this type.
    /// </summary>
    public class PersonRegistration
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string SSNLastFour { get; set; }
        public string PostalCode { get; set; }
        public string PolicyID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// The company counterpart of PersonRegistration, likewise without validation attributes.
    /// </summary>
    public class CompanyRegistration
    {
        public string CompanyName { get; set; }
        public string TaxpayerID { get; set; }
        public string PostalCode { get; set; }
        public string PolicyID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
    }

    /// <summary>Where the two-factor security code is sent.</summary>
    public enum TwoFaEnum
    {
        /// <summary>
        /// Email is 0 and SMS is 1; reordering the members changes which one an unset value means.
        /// </summary>
        Email,
        SMS
    }

    /// <summary>
    /// Owner type chosen on the registration and forgot-username pages. The pages render one radio
    /// per member in declaration order; Unspecified is the "nothing chosen yet" default.
    /// </summary>
    public enum ClientTypeEnum
    {
        /// <summary>
        /// Unspecified is 0, so default(ClientTypeEnum) and an unset property read as Unspecified.
        /// Moving members changes their numbers (Trust is 4) as well as the radio order.
        /// </summary>
        [Display(Name = "Unspecified")]
        Unspecified,
        [Display(Name = "Individual Owner")]
        Individual,
        [Display(Name = "Joint Owner")]
        Joint,
        [Display(Name = "Company")]
        Company,
        [Display(Name = "Trust")]
        Trust
    }
}

namespace My.Shared.Models
{
    /// <summary>Change-password form model.</summary>
    public class ChangePasswordValidate
    {
        /// <summary>
        /// Username has no attribute, so the form validates with it empty.
        /// </summary>
        public string Username { get; set; }

        [Required(ErrorMessage = "Current Password is Required")]
        public string OldPassword { get; set; }

        [Required(ErrorMessage = "New Password is Required")]
        public string NewPassword { get; set; }

        /// <summary>
        /// Compare uses object equality, so the check is case-sensitive ("Abc" against "abc" fails)
        /// and the error is attached to ConfirmPassword. Two nulls compare equal and are left to
        /// Required.
        /// </summary>
        [Required(ErrorMessage = "Confirm Password is Required")]
        [Compare(nameof(NewPassword), ErrorMessage = "The new password and confirm password do not match.")]
        public string ConfirmPassword { get; set; }
    }

    /// <summary>Customer-service directory search: used both as the search criteria and as a result row.</summary>
    public class IdentityStoreUser
    {
        /// <summary>
        /// UserSearchHasData looks only at NorrivanClientId, UserName, FirstName, LastName, Company
        /// and Email. A criteria object with only OktaId, IngeniumID or CymeTiaId set, or with
        /// whitespace-only fields, reports no data.
        /// </summary>
        public string NorrivanClientId { get; set; }
        public string OktaId { get; set; }
        public string IngeniumID { get; set; }
        public string CymeTiaId { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Status { get; set; }
        public string PortalStatus { get; set; }
        public bool JaltabexIND { get; set; }

        /// <summary>True when at least one of the search fields has text.</summary>
        public bool UserSearchHasData() =>
            !string.IsNullOrWhiteSpace(FirstName)
            || !string.IsNullOrWhiteSpace(LastName)
            || !string.IsNullOrWhiteSpace(Company)
            || !string.IsNullOrWhiteSpace(Email)
            || !string.IsNullOrWhiteSpace(UserName)
            || !string.IsNullOrWhiteSpace(NorrivanClientId);
    }
}
