/*
 * Demonstrates the Wizard component with a hand-written render tree: a PageGnome page header, a
 * Wizard holding four WizardStep children, and below them the content for whichever step
 * currentStep names. The step state and the StepChanged and SubmitStep handlers live in
 * WizardDemoBase; this class only renders. Whatever a SubmitStep handler sets currentStep to
 * decides the block shown on the next render. References to the header and the wizard are captured
 * into Gnome and Wiz during rendering.
 */
using My.AppMain.Components;
using My.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace My.AppMain.Pages.Admin;

/// <summary>
/// Routes /wizarddemo to this component.
/// </summary>
[Route("/wizarddemo")]
public class WizardDemo : WizardDemoBase
{
    /// <summary>
    /// Sequence numbers are fixed literals, one per source position, so the renderer can match
    /// frames between renders; new frames need unused numbers rather than a renumbering of existing
    /// ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageGnome>(0);
        builder.AddComponentParameter(1, "PageTitle", "Wizard Demo");
        // Title, WizardPrefix and WizardSuffix are passed as render fragments, each writing one
        // text node with its own sequence number.
        builder.AddAttribute(2, "Title", new RenderFragment(title => title.AddContent(3, "How to Wizard")));
        builder.AddAttribute(4, "WizardPrefix", new RenderFragment(prefix => prefix.AddContent(5, "Wizard Step")));
        builder.AddAttribute(6, "WizardSuffix", new RenderFragment(suffix => suffix.AddContent(7, "of 4: Test of wizard styles")));
        // Gnome is assigned when the rendered component is attached, not at construction, so it is
        // null until the first render has been applied.
        builder.AddComponentReferenceCapture(8, reference => Gnome = (PageGnome)reference);
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "mb-5");
        builder.OpenComponent<Wizard>(12);
        builder.AddComponentParameter(13, "Id", "DemoWizard");
        // StepChanged receives the step index as an int from the Wizard, and this component is the
        // callback's receiver.
        builder.AddComponentParameter(14, "OnStepChanged", EventCallback.Factory.Create<int>(this, StepChanged));
        // The four WizardStep children pass their DisplayText and Ref values to the Wizard through
        // ChildContent.
        builder.AddAttribute(15, "ChildContent", new RenderFragment(steps =>
        {
            steps.OpenComponent<My.AppMain.Components.WizardStep>(16);
            steps.AddComponentParameter(17, "DisplayText", "Step - 1");
            steps.AddComponentParameter(18, "Ref", "Step1");
            steps.CloseComponent();
            steps.AddMarkupContent(19, "\n        ");
            steps.OpenComponent<My.AppMain.Components.WizardStep>(20);
            steps.AddComponentParameter(21, "DisplayText", "Step - 2");
            steps.AddComponentParameter(22, "Ref", "Step2");
            steps.CloseComponent();
            steps.AddMarkupContent(23, "\n        ");
            steps.OpenComponent<My.AppMain.Components.WizardStep>(24);
            steps.AddComponentParameter(25, "DisplayText", "Step - 3");
            steps.AddComponentParameter(26, "Ref", "Step3");
            steps.CloseComponent();
            steps.AddMarkupContent(27, "\n        ");
            steps.OpenComponent<My.AppMain.Components.WizardStep>(28);
            steps.AddComponentParameter(29, "DisplayText", "Step - 4");
            steps.AddComponentParameter(30, "Ref", "Step4");
            steps.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(31, reference => Wiz = (Wizard)reference);
        builder.CloseComponent();
        builder.CloseElement();

        // The four checks are independent: exactly one block renders when currentStep holds Step1
        // to Step4, and none renders for any other value.
        if (currentStep == WizardDemoBase.WizardStep.Step1)
        {
            builder.AddMarkupContent(32, "<h4>You are on Step One</h4>\n    ");
            builder.OpenElement(33, "div");
            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "class", "btn btn-primary");
            // Clicking the button runs SubmitStep1 in the base class.
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitStep1));
            builder.AddContent(37, "Continue to step 2");
            builder.CloseElement();
            builder.CloseElement();
        }
        if (currentStep == WizardDemoBase.WizardStep.Step2)
        {
            builder.AddMarkupContent(38, "<h4>You are on Step Two</h4>\n    ");
            builder.OpenElement(39, "div");
            builder.OpenElement(40, "button");
            builder.AddAttribute(41, "class", "btn btn-primary");
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitStep2));
            builder.AddContent(43, "Continue to step 3");
            builder.CloseElement();
            builder.CloseElement();
        }
        if (currentStep == WizardDemoBase.WizardStep.Step3)
        {
            builder.AddMarkupContent(44, "<h4>You are on Step Three</h4>\n    ");
            builder.OpenElement(45, "div");
            builder.OpenElement(46, "button");
            builder.AddAttribute(47, "class", "btn btn-primary");
            builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitStep3));
            builder.AddContent(49, "Continue to step 4");
            builder.CloseElement();
            builder.CloseElement();
        }
        // The last step renders no button, so the demo offers no way forward from here.
        if (currentStep == WizardDemoBase.WizardStep.Step4)
        {
            builder.AddMarkupContent(50, "<h4>You have completed all the steps</h4>");
        }
    }
}
