/*
 * Plain data holders with no logic: two records carry card, bank, token and session fields for a
 * saved payment method and a completed payment, and an error record pairs a description with
 * per-field lists of messages.
 */
using System.Collections.Generic;

public class OneIncSaveCompleteResponse
{
    public string cardType { get; set; }
    /// <summary>
    /// Month and year are separate ints with no range check, so both stay 0 until they are set.
    /// </summary>
    public int cardExpirationMonth { get; set; }
    public int cardExpirationYear { get; set; }
    public string accountType { get; set; }
    public string bankName { get; set; }
    public string customerName { get; set; }
    public string holderZip { get; set; }
    public string sessionId { get; set; }
    /// <summary>
    /// The transaction date is kept as text and is not parsed here; the time zone is a separate
    /// string.
    /// </summary>
    public string transactionDate { get; set; }
    public string tokenId { get; set; }
    public string lastFourDigits { get; set; }
    public string timeZone { get; set; }
    public string paymentCategory { get; set; }
}

public class OneIncPaymentCompleteResponse
{
    public string cardType { get; set; }
    public string accountType { get; set; }
    public string bankName { get; set; }
    public string customerName { get; set; }
    public string holderZip { get; set; }
    public string authCode { get; set; }
    public string lastFourDigits { get; set; }
    public int cardExpirationMonth { get; set; }
    public int cardExpirationYear { get; set; }
    public string tokenId { get; set; }
    public string batchId { get; set; }
    public string transactionId { get; set; }
    public string sessionId { get; set; }
    public double paymentAmount { get; set; }
    public double convenienceFee { get; set; }
    /// <summary>
    /// The total is a stored value, not computed here from the payment amount and fee.
    /// </summary>
    public double totalPaymentAmount { get; set; }
    public bool acknowledgmentRequired { get; set; }
}

public class OneIncErrorResponse
{
    public string Description { get; set; }
    /// <summary>
    /// Details stays null unless assigned, and so does each of its sequences.
    /// </summary>
    public OneIncErrorDetails Details { get; set; }
}

public class OneIncErrorDetails
{
    /// <summary>
    /// A sequence per key lets several strings be kept for the same field.
    /// </summary>
    public IEnumerable<string> paymentCategory { get; set; }
    public IEnumerable<string> paymentUid { get; set; }
    public IEnumerable<string> fieldName { get; set; }
}
