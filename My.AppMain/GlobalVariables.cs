/*
 * Gathers the site's configuration into one object that is built once from constructor arguments
 * and exposed through IGlobalVariables. Each section (contact details, corporate identity,
 * DocuSign PowerForm entries, CymeTia sign-in settings, SAM settings and banking) arrives as an
 * already built object, and GlobalVariables only stores the references. The classes here only hold
 * values and check none of them, so a null or empty argument is stored as given and shows up only
 * where the property is read. The exception is ContactInfo, whose two methods format one of its
 * four postal addresses.
 */
using My.Shared.Infrastructure;

namespace My.AppMain;

/// <summary>
/// Holds the site-wide settings; every property is fixed at construction, apart from the two
/// settable domains on CymeTia.
/// </summary>
public class GlobalVariables : IGlobalVariables
{
    /// <summary>
    /// Every argument is stored as given, with no null or format checks. The _formURL and _imageURL
    /// parameters end up in FormCDNURL and ImageCDNURL, so their names do not match the properties
    /// they fill.
    /// </summary>
    public GlobalVariables(WasmProject _currentProject,
                           string _currentProjectName,
                           string _dotComRootDomainURL,
                           string _siteSwitchURL,
                           string _siteURL,
                           string _iFramesBaseURI,
                           string _aceURL,
                           string _formURL,
                           string _imageURL,
                           ContactInfo _contactInfo,
                           CorporateIdentity _corporateIdentity,
                           DocusignPowerform _docusignPowerform,
                           CymeTia _cymeTia,
                           SAMConfiguration _SAMConfiguration,
                           Banking _banking)
    {
        CurrentProject = _currentProject;
        CurrentProjectName = _currentProjectName;
        DotComRootDomainURL = _dotComRootDomainURL;
        SiteSwitchURL = _siteSwitchURL;
        SiteURL = _siteURL;
        IFramesBaseURI = _iFramesBaseURI;
        AceURL = _aceURL;
        FormCDNURL = _formURL;
        ImageCDNURL = _imageURL;
        ContactInfo = _contactInfo;
        CorporateIdentity = _corporateIdentity;
        DocusignPowerForm = _docusignPowerform;
        CymeTia = _cymeTia;
        // The property has the same name as its type, and this. makes plain that the property is
        // the target of the assignment.
        this.SAMConfiguration = _SAMConfiguration;
        Banking = _banking;
    }

    public string DotComRootDomainURL { get; }
    public WasmProject CurrentProject { get; }
    public string CurrentProjectName { get; }
    public string SiteSwitchURL { get; }
    public string SiteURL { get; }
    public string IFramesBaseURI { get; }
    public string AceURL { get; }
    public string FormCDNURL { get; }
    public string ImageCDNURL { get; }
    public ContactInfo ContactInfo { get; }
    public CorporateIdentity CorporateIdentity { get; }
    public DocusignPowerform DocusignPowerForm { get; }
    public CymeTia CymeTia { get; }
    public SAMConfiguration SAMConfiguration { get; }
    public Banking Banking { get; }
}

public class ContactInfo
{
    public string AnnuityFax { get; }
    public string CustomerServiceAddressLine1 { get; }
    public string CustomerServiceAddressCity { get; }
    public string CustomerServiceAddressState { get; }
    public string CustomerServiceAddressZip { get; }
    public string CustomerServiceEmail { get; }
    public string CustomerServiceFax { get; }
    public string CustomerServiceHours { get; }
    public string CustomerServicePhone { get; }
    public string DeliveryRequirementAddressLine1 { get; }
    public string DeliveryRequirementAddressCity { get; }
    public string DeliveryRequirementAddressState { get; }
    public string DeliveryRequirementAddressZip { get; }
    public string OvernightMailAddressLine1 { get; }
    public string OvernightMailAddressCity { get; }
    public string OvernightMailAddressState { get; }
    public string OvernightMailAddressZip { get; }
    public string PaymentAddressLine1 { get; }
    public string PaymentAddressCity { get; }
    public string PaymentAddressState { get; }
    public string PaymentAddressZip { get; }
    public string RecordsDeptEmail { get; }
    public string RegistrationEmail { get; }
    public string SMSFromService { get; }

    /// <summary>
    /// All 24 parameters are strings matched by position only. Swapping two arguments at a call
    /// site still compiles and quietly puts a value into the wrong property.
    /// </summary>
    public ContactInfo(string annuityFax, string customerServiceAddressLine1, string customerServiceAddressCity, string customerServiceAddressState, string customerServiceAddressZip, string customerServiceEmail, string customerServiceFax, string customerServiceHours, string customerServicePhone, string deliveryRequirementAddressLine1, string deliveryRequirementAddressCity, string deliveryRequirementAddressState, string deliveryRequirementAddressZip, string overnightMailAddressLine1, string overnightMailAddressCity, string overnightMailAddressState, string overnightMailAddressZip, string paymentAddressLine1, string paymentAddressCity, string paymentAddressState, string paymentAddressZip, string recordsDeptEmail, string registrationEmail, string smsFromService)
    {
        AnnuityFax = annuityFax;
        CustomerServiceAddressLine1 = customerServiceAddressLine1;
        CustomerServiceAddressCity = customerServiceAddressCity;
        CustomerServiceAddressState = customerServiceAddressState;
        CustomerServiceAddressZip = customerServiceAddressZip;
        CustomerServiceEmail = customerServiceEmail;
        CustomerServiceFax = customerServiceFax;
        CustomerServiceHours = customerServiceHours;
        CustomerServicePhone = customerServicePhone;
        DeliveryRequirementAddressLine1 = deliveryRequirementAddressLine1;
        DeliveryRequirementAddressCity = deliveryRequirementAddressCity;
        DeliveryRequirementAddressState = deliveryRequirementAddressState;
        DeliveryRequirementAddressZip = deliveryRequirementAddressZip;
        OvernightMailAddressLine1 = overnightMailAddressLine1;
        OvernightMailAddressCity = overnightMailAddressCity;
        OvernightMailAddressState = overnightMailAddressState;
        OvernightMailAddressZip = overnightMailAddressZip;
        PaymentAddressLine1 = paymentAddressLine1;
        PaymentAddressCity = paymentAddressCity;
        PaymentAddressState = paymentAddressState;
        PaymentAddressZip = paymentAddressZip;
        RecordsDeptEmail = recordsDeptEmail;
        RegistrationEmail = registrationEmail;
        SMSFromService = smsFromService;
    }

    public string GetContactAddressSingleLineString(AddressTypeEnum addressType)
    {
        switch (addressType)
        {
            case AddressTypeEnum.CustomerService:
                return $"{CustomerServiceAddressLine1}, {CustomerServiceAddressCity}, {CustomerServiceAddressState} {CustomerServiceAddressZip}";
            case AddressTypeEnum.DeliveryRequirement:
                return $"{DeliveryRequirementAddressLine1}, {DeliveryRequirementAddressCity}, {DeliveryRequirementAddressState} {DeliveryRequirementAddressZip}";
            case AddressTypeEnum.OvernightMail:
                return $"{OvernightMailAddressLine1}, {OvernightMailAddressCity}, {OvernightMailAddressState} {OvernightMailAddressZip}";
            case AddressTypeEnum.Payment:
                return $"{PaymentAddressLine1}, {PaymentAddressCity}, {PaymentAddressState} {PaymentAddressZip}";
            // Reached for any value other than the four named cases, such as an integer cast to
            // the enum. The single string passed to ArgumentNullException becomes its parameter
            // name, not its message.
            default:
                throw new ArgumentNullException("Address Type is Null");
        }
    }
    public string GetContactAddressMultiLineString(AddressTypeEnum addressType)
    {
        switch (addressType)
        {
            case AddressTypeEnum.CustomerService:
                return $"{CustomerServiceAddressLine1}\n{CustomerServiceAddressCity}, {CustomerServiceAddressState} {CustomerServiceAddressZip}";
            case AddressTypeEnum.DeliveryRequirement:
                return $"{DeliveryRequirementAddressLine1}\n{DeliveryRequirementAddressCity}, {DeliveryRequirementAddressState} {DeliveryRequirementAddressZip}";
            case AddressTypeEnum.OvernightMail:
                return $"{OvernightMailAddressLine1}\n{OvernightMailAddressCity}, {OvernightMailAddressState} {OvernightMailAddressZip}";
            case AddressTypeEnum.Payment:
                return $"{PaymentAddressLine1}\n{PaymentAddressCity}, {PaymentAddressState} {PaymentAddressZip}";
            // An unlisted enum value throws here just as in the single-line method, so a new
            // AddressTypeEnum member needs a case added to both methods.
            default:
                throw new ArgumentNullException("Address Type is Null");
        }
    }
}

/// <summary>
/// Seven brand and terms name strings stored as given. Company, CompanyFullName, CompanyShortName
/// and CompanyName are independent values, and nothing here derives one from another.
/// </summary>
public class CorporateIdentity
{
    public string BrandID { get; }
    public string Company { get; }
    public string CompanyFullName { get; }
    public string CompanyShortName { get; }
    public string TermsFullName { get; }
    public string TermsShortName { get; }
    public string CompanyName { get; }
    public CorporateIdentity(string brandID, string company, string companyFullName, string companyShortName, string termsFullName, string termsShortName, string companyName)
    {
        BrandID = brandID;
        Company = company;
        CompanyFullName = companyFullName;
        CompanyShortName = companyShortName;
        TermsFullName = termsFullName;
        TermsShortName = termsShortName;
        CompanyName = companyName;
    }
}

/// <summary>
/// Holds one string per form type, ten in all, each filled from the matching positional argument.
/// Nothing in this class reads or checks them.
/// </summary>
public class DocusignPowerform
{
    public string ChangeOfBeneficiary { get; }
    public string DividendRequest { get; }
    public string PolicyChange { get; }
    public string PolicyChangeRemoveRating { get; }
    public string PolicyLoanRequest { get; }
    public string PolicySurrender { get; }
    public string BankAccountEFT { get; }
    public string CreditCard { get; }
    public string RecurringCreditCard { get; }
    public string ElectronicFundsTransfer { get; }
    public DocusignPowerform(string _changeOfBeneficiary, string _dividendRequest, string _policyChange, string _policyChangeRemoveRating, string _policyLoanRequest, string _policySurrender, string _bankAccountEFT, string _creditCard, string _recurringCreditCard, string _electronicFundsTransfer)
    {
        ChangeOfBeneficiary = _changeOfBeneficiary;
        DividendRequest = _dividendRequest;
        PolicyChange = _policyChange;
        PolicyChangeRemoveRating = _policyChangeRemoveRating;
        PolicyLoanRequest = _policyLoanRequest;
        PolicySurrender = _policySurrender;
        BankAccountEFT = _bankAccountEFT;
        CreditCard = _creditCard;
        RecurringCreditCard = _recurringCreditCard;
        ElectronicFundsTransfer = _electronicFundsTransfer;
    }
}

/// <summary>
/// GlobalVariables keeps a reference to this object, not a copy. Reassigning Domain or
/// EstateGuruDomain through GlobalVariables.CymeTia therefore changes what every later reader of
/// that same instance sees.
/// </summary>
public class CymeTia
{
    public string ClientId { get; }
    public string RedirectUri { get; }
    public string Scopes { get; }
    public string Domain { get; set; }
    public string RegisterToken { get; }
    public string EstateGuruDomain { get; set; }
    public CymeTia(string clientId, string redirectUri, string scopes, string domain, string registerToken, string estateGuruDomain)
    {
        ClientId = clientId;
        RedirectUri = redirectUri;
        Scopes = scopes;
        Domain = domain;
        RegisterToken = registerToken;
        EstateGuruDomain = estateGuruDomain;
    }
}

/// <summary>
/// Wraps a single URL string, stored as given without any check.
/// </summary>
public class Banking
{
    public string OneIncURL { get; }
    public Banking(string oneIncURL)
    {
        OneIncURL = oneIncURL;
    }
}
