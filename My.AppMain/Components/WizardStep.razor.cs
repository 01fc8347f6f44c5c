/*
 * Defines a wizard step that adds itself to the cascaded Wizard parent during initialization and
 * renders nothing itself. It starts disabled until the wizard makes it active.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace My.AppMain.Components;

public class WizardStep : ComponentBase
{
    [CascadingParameter]
    protected internal Wizard Parent { get; set; } = null!;

    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    /// <summary>
    /// Disabled is not a parameter; only the wizard changes it, when it sets the active step.
    /// </summary>
    public bool Disabled {get; set;} = true;

    [Parameter]
    public string DisplayText { get; set; } = null!;

    [Parameter]
    public string DisplaySubText { get; set; } = null!;

    [Parameter]
    public string Ref { get; set; } = null!;

    protected override void OnInitialized()
    {
        // Registration order is initialization order, so the first step to initialize becomes the
        // wizard's initial active step. A missing cascaded parent makes this call throw.
        Parent.AddStep(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }
}
