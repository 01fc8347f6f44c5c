using Microsoft.AspNetCore.Components;

namespace My.AppMain.Components
{
    /// <summary>
    /// Cymetia promo card. It receives the registration link and a content variant.
    /// </summary>
    public class CymeTiaCardBase : ComponentBase
    {
        [Parameter]
        public int ContentVersion { get; set; } = default!;

        [Inject]protected IGlobalVariables GlobalVariables { get; set; } = default!;

        [Parameter]
        public string RegistrationLink { get; set; } = default!;
    }
}
