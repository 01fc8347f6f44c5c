/*
 * Keeps the list of a wizard's steps. Each WizardStep registers itself through AddStep while
 * initializing, so Steps follows initialization order. After the first render, the first
 * registered step becomes active and enabled. StepHasChanged reports a step to the parent as a
 * one-based number.
 */
using Microsoft.AspNetCore.Components;

namespace My.AppMain.Components;

public class WizardBase : ComponentBase
{
    [Inject]
    protected IGlobalVariables GlobalVariables { get; set; } = null!;

    protected internal List<WizardStep> Steps = new List<WizardStep>();

    [Parameter]
    public string Id { get; set; } = null!;

    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    [Parameter]
    public WizardStep ActiveStep { get; set; } = null!;

    [Parameter]
    public EventCallback<int> OnStepChanged { get; set; }

    public void SetActiveStep(string refString)
    {
        // First throws if no registered step has this Ref, and with duplicate Refs the earliest
        // registered one wins.
        ActiveStep = Steps.Where(x => x.Ref == refString).First();
        ActiveStep.Disabled = false;
    }

    protected internal void AddStep(WizardStep step)
    {
        Steps.Add(step);
    }

    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
        {
            // This needs at least one registered step, or indexing Steps[0] throws.
            SetActiveStep(Steps[0].Ref);
            StateHasChanged();
        }
    }

    protected async Task StepHasChanged(int index)
    {
        // For example, index 0 is passed on as step 1.
        await OnStepChanged.InvokeAsync(index + 1);
    }
}
