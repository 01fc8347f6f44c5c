// Death claim, external code lists, the client's documents and the public forms catalogue.

using System.ComponentModel.DataAnnotations;

namespace My.Shared.Infrastructure
{
    /// <summary>
    /// The public death claim (the claim wizard's model, body of SubmitDeathClaim). The wizard
    /// validates each step property by property; maximum lengths match the form's maxlength.
    /// </summary>
    public class DeathClaimValidate
    {
        // Step 1: the insured or annuitant.
        [Required(ErrorMessage = "First name is required.")]
        [StringLength(30, ErrorMessage = "First name cannot be longer than 30 characters.")]
        public string FirstName { get; set; }

        public string MiddleInitial { get; set; }

        [Required(ErrorMessage = "Last name is required.")]
        [StringLength(30, ErrorMessage = "Last name cannot be longer than 30 characters.")]
        public string LastName { get; set; }

        /// <summary>The range rejects the empty date (01/01/0001) the form starts with.</summary>
        [Required(ErrorMessage = "Date of birth is required.")]
        [Range(typeof(DateTime), "1900-01-01", "9999-12-31", ErrorMessage = "Date of birth is required.")]
        public DateTime DateOfBirth { get; set; }

        [Required(ErrorMessage = "Date of death is required.")]
        [Range(typeof(DateTime), "1900-01-01", "9999-12-31", ErrorMessage = "Date of death is required.")]
        public DateTime DateOfDeath { get; set; }

        public string[] PolicyNumbers { get; set; }

        // Step 2: the person filing the claim.
        [Required(ErrorMessage = "Relationship to the insured/annuitant is required.")]
        public string RelationshipToInsured { get; set; }

        [Required(ErrorMessage = "First name is required.")]
        [StringLength(30, ErrorMessage = "First name cannot be longer than 30 characters.")]
        public string ClaimantFirstName { get; set; }

        public string ClaimantMiddleInitial { get; set; }

        [Required(ErrorMessage = "Last name is required.")]
        [StringLength(30, ErrorMessage = "Last name cannot be longer than 30 characters.")]
        public string ClaimantLastName { get; set; }

        [Required(ErrorMessage = "Email address is required.")]
        [EmailAddress(ErrorMessage = "Please enter a valid email address.")]
        public string Email { get; set; }

        [Required(ErrorMessage = "Please confirm your email address.")]
        [Compare(nameof(Email), ErrorMessage = "Email addresses do not match.")]
        public string CEmail { get; set; }

        public string PhoneNumber { get; set; }
        public string PhoneExtension { get; set; }

        // Step 3: where to send the claims package.
        /// <summary>"tome" or "tosomeoneelse".</summary>
        [Required(ErrorMessage = "Please choose who to send the claims package to.")]
        public string SendPkgTo { get; set; }

        [Required(ErrorMessage = "Full name is required.")]
        [StringLength(50, ErrorMessage = "Full name cannot be longer than 50 characters.")]
        public string RecipientName { get; set; }

        [Required(ErrorMessage = "Relationship to the insured/annuitant is required.")]
        public string RelationshipToRecipient { get; set; }

        /// <summary>"mail" or "email".</summary>
        [Required(ErrorMessage = "Please choose how to send the claims package.")]
        public string SendPkgBy { get; set; }

        /// <summary>Null when the package goes by mail, so only the format is checked.</summary>
        [EmailAddress(ErrorMessage = "Please enter a valid email address.")]
        public string RecipientEmail { get; set; }

        /// <summary>Null or empty when the package goes by mail; must match RecipientEmail.</summary>
        [Compare(nameof(RecipientEmail), ErrorMessage = "Email addresses do not match.")]
        public string CRecipientEmail { get; set; }

        public string Country { get; set; }

        [Required(ErrorMessage = "Address is required.")]
        [StringLength(30, ErrorMessage = "Address cannot be longer than 30 characters.")]
        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        [Required(ErrorMessage = "City is required.")]
        [StringLength(30, ErrorMessage = "City cannot be longer than 30 characters.")]
        public string City { get; set; }

        [Required(ErrorMessage = "State/province is required.")]
        public string State { get; set; }

        /// <summary>A US ZIP code (12345 or 12345-6789) or a Canadian postal code (A1A 1A1).</summary>
        [Required(ErrorMessage = "ZIP code/postal code is required.")]
        [RegularExpression(@"^\s*(\d{5}(-\d{4})?|[A-Za-z]\d[A-Za-z][ -]?\d[A-Za-z]\d)\s*$", ErrorMessage = "Please enter a valid ZIP code or postal code.")]
        public string ZipCode { get; set; }

        public string SpecialInstructions { get; set; }
    }

    /// <summary>A code list returned by GetExternalCodes(key), e.g. "txrole", "accounttype".</summary>
    public class ExternalCodesData
    {
        public List<ExternalCode> ExternalCodes { get; set; }
    }

    /// <summary>One entry of a code list: the code (key) and its display text (value).</summary>
    public class ExternalCode
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    /// <summary>A document of the client (GetDocuments, cached); Name groups them ("Documents", "Tax Forms").</summary>
    public class UserDocuments
    {
        public string Name { get; set; }
        public string PolicyId { get; set; }
        public string Description { get; set; }
        public DateTime CreateDt { get; set; }

        /// <summary>The query string passed to ViewImage.</summary>
        public string imageURL { get; set; }
    }
}

namespace My.Shared.Models
{
    /// <summary>A form of the public forms catalogue (GetForms).</summary>
    public class Form
    {
        public string FormCode { get; set; }
        public string FormName { get; set; }
        public string FormFile { get; set; }
        public string CategoryCode { get; set; }
        public string CompanyCode { get; set; }
        public int Order { get; set; }
        public string PublicDescription { get; set; }
        public string SubDescription { get; set; }

        /// <summary>The DocuSign PowerForm URL, when the form can be completed online.</summary>
        public string SignatureUrl { get; set; }
    }
}
