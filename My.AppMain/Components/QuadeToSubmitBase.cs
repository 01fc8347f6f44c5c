/*
 * Carries only a ButtonText parameter for its markup and defines no behavior.
 */
using Microsoft.AspNetCore.Components;

namespace My.AppMain.Components
{
    public class QuadeToSubmitBase : ComponentBase
    {
        [Parameter]
        public string ButtonText { get; set; }
    }
}
