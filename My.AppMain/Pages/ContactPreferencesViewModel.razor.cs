/*
 * Pairs the email reminder and SMS options edited on the contact preferences page.
 */
using My.Shared.Models;

namespace My.AppMain.Pages;

public class ContactPreferenceViewModel
{
    public ClientProcessingOption? EmailProcessingOption { get; set; }

    public CommunicationProcessingOption? SMSProcessingOption { get; set; }
}
