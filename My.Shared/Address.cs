/*
 * Holds the address and contact form models, the option lists and address DTOs exchanged with the
 * backend, and RequiredIfAttribute. DataAnnotations validation reads the attributes on each
 * property. RequiredIf uses reflection to read a sibling property of the object being validated,
 * so State or Province becomes mandatory only for the matching Country value.
 */
using System.ComponentModel.DataAnnotations;
using My.Shared.Validators;

namespace My.Shared.Infrastructure
{
    /// <summary>
    /// Address edit form model, posted to UpdateClientAddress. State is asked for US addresses
    /// and Province for Canadian ones.
    /// </summary>
    public class Address
    {
        /// <summary>"pr" home or "ma" mailing.</summary>
        public string ClientAddressType { get; set; }
        public string ClientType { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text. Country must also be exactly "US"
        /// or "CA" to trigger the RequiredIf checks below; "us" matches neither.
        /// </summary>
        [Required(ErrorMessage = "Country is Required")]
        public string Country { get; set; }

        [Required(ErrorMessage = "Address 1 is Required")]
        [StringLength(30, ErrorMessage = "Address 1 cannot be longer than 30 characters")]
        public string Address1 { get; set; }

        /// <summary>
        /// StringLength lets null pass, so Address2 may be left out or may hold up to 30
        /// characters.
        /// </summary>
        [StringLength(30, ErrorMessage = "Address 2 cannot be longer than 30 characters")]
        public string Address2 { get; set; }

        [Required(ErrorMessage = "City is Required")]
        [StringLength(30, ErrorMessage = "City cannot be longer than 30 characters")]
        public string City { get; set; }

        /// <summary>
        /// State and Province may both be filled in; a country other than US or CA requires
        /// neither.
        /// </summary>
        [RequiredIf(nameof(Country), "US", ErrorMessage = "State is Required")]
        public string State { get; set; }

        [RequiredIf(nameof(Country), "CA", ErrorMessage = "Province is Required")]
        public string Province { get; set; }

        /// <summary>
        /// Only the length is checked here, so a zip in any format passes.
        /// </summary>
        [Required(ErrorMessage = "Zip Code is Required")]
        [StringLength(30, ErrorMessage = "Zip Code cannot be longer than 30 characters")]
        public string Zip { get; set; }
    }

    /// <summary>Option lists for the address forms (AddressOptions); items use lowercase key/value.</summary>
    public class AddyOptions
    {
        public List<Option> countries { get; set; }
        public List<Option> states { get; set; }
        public List<Option> provinces { get; set; }

        public class Option
        {
            public string key { get; set; }
            public string value { get; set; }
        }
    }

    /// <summary>The client's addresses and the per-policy address choice (ClientAddress).</summary>
    public class ClientInfoCombo
    {
        /// <summary>
        /// Either list stays null when the JSON lacks it.
        /// </summary>
        public List<ClientInfoAddress> Addresses { get; set; }
        public List<ClientInfoPolicy> Policies { get; set; }

        /// <summary>One client address; AddressType "pr"/"ma", ClientType "o" for the owner.</summary>
        public class ClientInfoAddress
        {
            public string AddressType { get; set; }
            public string ClientType { get; set; }
            public string Address1 { get; set; }
            public string Address2 { get; set; }
            public string Address3 { get; set; }
            public string Address4 { get; set; }
            public string Address5 { get; set; }
            public string Address6 { get; set; }
        }
    }

    /// <summary>Which address (AddressType "PR"/"MA") a policy uses; also posted to UpdatePolicyAddress.</summary>
    public class ClientInfoPolicy
    {
        public string PolicyId { get; set; }
        public string InsuredName { get; set; }
        public string AddressType { get; set; }
        public string ClientType { get; set; }
    }

    /// <summary>The owner's contact details (OwnerContact).</summary>
    public class ContactSummary
    {
        public string ClientId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
        public string HomePhone { get; set; }
        public string BusinessPhone { get; set; }
        public string ImageRightDrawer { get; set; }
        public string TimestampIngenium { get; set; }
    }

    /// <summary>Contact update form model, posted to OwnerContactUpdate. The phones are optional.</summary>
    public class ContactSummaryValidate
    {
        public string ClientId { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// EmailAddress only checks for a single @ that is neither the first nor the last
        /// character, so a@b passes.
        /// </summary>
        [Required(ErrorMessage = "Email is Required")]
        [EmailAddress(ErrorMessage = "Please enter a valid email.")]
        public string Email { get; set; }

        /// <summary>
        /// An optional leading +, then 7 to 20 digits, brackets, hyphens, dots or spaces. For
        /// example, (555) 123-4567 has 14 such characters and passes, while 12345 fails. Null or
        /// empty passes, which keeps the phones optional.
        /// </summary>
        [RegularExpression(@"^\+?[0-9()\-. ]{7,20}$", ErrorMessage = "Please enter a valid cell phone number.")]
        public string CellPhone { get; set; }

        [RegularExpression(@"^\+?[0-9()\-. ]{7,20}$", ErrorMessage = "Please enter a valid home phone number.")]
        public string HomePhone { get; set; }

        [RegularExpression(@"^\+?[0-9()\-. ]{7,20}$", ErrorMessage = "Please enter a valid business phone number.")]
        public string BusinessPhone { get; set; }

        public string ImageRightDrawer { get; set; }
        public string TimestampIngenium { get; set; }
    }

    /// <summary>The company addresses that ContactInfo can format.</summary>
    public enum AddressTypeEnum
    {
        CustomerService,
        DeliveryRequirement,
        OvernightMail,
        Payment
    }
}

namespace My.Shared.Validators
{
    /// <summary>
    /// Makes a property required only while another property of the same object equals a given
    /// value, e.g. State only when Country is "US".
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredIfAttribute : ValidationAttribute
    {
        /// <summary>
        /// {0} becomes the display name, e.g. "State is Required"; an ErrorMessage set where the
        /// attribute is used replaces this template.
        /// </summary>
        public RequiredIfAttribute(string otherProperty, object otherValue)
            : base("{0} is Required")
        {
            OtherProperty = otherProperty;
            OtherValue = otherValue;
        }

        public string OtherProperty { get; }

        public object OtherValue { get; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Reads the named property of the runtime object. An unknown name yields null, which
            // equals no non-null OtherValue, so the rule then never fires.
            var other = validationContext.ObjectType.GetProperty(OtherProperty)?.GetValue(validationContext.ObjectInstance);
            // Static Equals handles null and compares strings by value and by case, so Country
            // "US" matches and "us" does not.
            if (!Equals(other, OtherValue))
            {
                return ValidationResult.Success;
            }

            // Whitespace-only text counts as missing, so State "  " with Country "US" fails.
            // Values of other types only need to be non-null.
            bool hasValue = value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
            if (hasValue)
            {
                return ValidationResult.Success;
            }

            // Naming the member reports the error against that field rather than against the whole
            // object.
            return validationContext.MemberName is null
                ? new ValidationResult(FormatErrorMessage(validationContext.DisplayName))
                : new ValidationResult(FormatErrorMessage(validationContext.DisplayName), new[] { validationContext.MemberName });
        }
    }
}
