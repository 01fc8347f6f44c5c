/*
 * Shows the activation result. The route's success text is parsed into a flag, and the detail code
 * is mapped to a message, as HTML markup with customer-service phone and email links taken from
 * global contact settings.
 */
using My.AppMain.Components;
using My.Shared.Helpers;

namespace My.AppMain.Pages
{
    public class ActivationThankYouBase : ComponentBase
    {
        protected PageGnome Gnome { get; set; } = default!;
        [Parameter] public string ActivationSuccess { get; set; } = default!;
        [Parameter] public string Detail { get; set; } = default!;
        protected bool success;
        protected string activationMessage = default!;

        [Inject]
        protected IGlobalVariables GlobalVariables { get; set; } = default!;

        protected override void OnParametersSet()
        {
            // The parse ignores case, so "True" and "true" both succeed. Text that does not parse
            // leaves success false.
            Boolean.TryParse(ActivationSuccess, out success);

            // With no detail, activationMessage keeps its default value.
            if (!string.IsNullOrEmpty(Detail))
            {
                activationMessage = ParseActivationMessage(Detail);
            }
        }

        private string ParseActivationMessage(string rawMessage)
        {
            string mess = "";
            // These strings are HTML anchors, a tel: link and a mailto: link, and are placed
            // inside the message markup.
            string customerServiceObject = "<a href=\"tel:" + this.GlobalVariables.ContactInfo.CustomerServicePhone +"\" class=\"alert-link\">" + this.GlobalVariables.ContactInfo.CustomerServicePhone + "</a>";
            string customerServiceEmail = "<a href=\"mailto:" + this.GlobalVariables.ContactInfo.CustomerServiceEmail + "\" class=\"alert-link\">" + this.GlobalVariables.ContactInfo.CustomerServiceEmail + "</a>.";

            // A null message returns an empty string. Any code other than the two known codes gets
            // the generic contact-customer-service text.
            if (rawMessage != null)
            {
                if (rawMessage.Contains("PC03001001"))
                {
                    mess = "The activation code you have entered is invalid.   Please try again.";
                }
                else if (rawMessage.Contains("PC03001002"))
                {
                    mess = "Your userid is locked.  Please contact customer service at " + customerServiceObject + " or email " + customerServiceEmail + ".";
                }
                else
                {
                    mess = "Please contact customer service at " + customerServiceObject + " or email " + customerServiceEmail + ".";
                }
            }
                
            return mess;
        }
    }
}
