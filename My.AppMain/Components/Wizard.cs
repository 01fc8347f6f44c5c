/*
 * Renders a row of step selectors above its ChildContent and passes itself down as a cascading
 * Wizard value so nested content can reach it. Steps drives the row: each step's DisplayText is
 * shown, disabled steps render without a click handler, and enabled ones call StepHasChanged with
 * the step's position in Steps. GlobalVariables.CurrentProject chooses between two layouts. For
 * JaltabexPortal it shows full-width bars with a circle icon and a sub-text hidden on small
 * screens; otherwise it shows a plain row of buttons.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using My.Shared.Infrastructure;
using System.Text.Json;

namespace My.AppMain.Components
{
    public class Wizard : WizardBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<Wizard>>(0);
            // The cascading value is the component instance itself, so descendants receive this
            // same Wizard object and see its current state.
            __builder.AddComponentParameter(1, "Value", this);
            __builder.AddComponentParameter(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The layout check runs on every render, so a change to CurrentProject takes
                // effect the next time this component renders.
                if (GlobalVariables.CurrentProject == WasmProject.JaltabexPortal)
                {
                    __builder2.OpenElement(3, "div");
                    __builder2.AddAttribute(4, "class", "d-flex flex-md-row w-100 mb-3");
                    foreach (var step in Steps)
                    {
                        if (step.Disabled)
                        {
                            __builder2.OpenElement(5, "div");
                            __builder2.AddAttribute(6, "class", "flex-even border-top border-3 text-primary py-2");
                            // A bare disabled attribute does not block clicks on a div; this
                            // branch is inert only because it attaches no onclick.
                            __builder2.AddAttribute(7, "disabled");
                            __builder2.OpenElement(8, "div");
                            __builder2.AddMarkupContent(9, "<i class=\"fa-regular fa-circle me-2\"></i> ");
                            __builder2.OpenElement(10, "span");
                            __builder2.AddAttribute(11, "class", "fw-bold");
                            __builder2.AddContent(12, step.DisplayText);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(13, "\n                        ");
                            __builder2.OpenElement(14, "div");
                            __builder2.AddAttribute(15, "class", "d-none d-md-block");
                            __builder2.AddContent(16, step.DisplaySubText);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        else
                        {
                            __builder2.OpenElement(17, "div");
                            __builder2.AddAttribute(18, "class", "flex-even border-top border-3 border-secondary py-2 text-primary");
                            // Each loop pass captures its own step, and IndexOf runs at click
                            // time, so the index reflects Steps as it is then. If the same step
                            // object appears twice, IndexOf returns its first position; a step no
                            // longer in Steps yields -1.
                            __builder2.AddAttribute(19, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, x => StepHasChanged(Steps.IndexOf(step))));
                            __builder2.OpenElement(20, "div");
                            __builder2.AddMarkupContent(21, "<i class=\"fa-solid fa-circle text-secondary me-2\"></i> ");
                            __builder2.OpenElement(22, "span");
                            __builder2.AddAttribute(23, "class", "fw-bold");
                            __builder2.AddContent(24, step.DisplayText);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(25, "\n                        ");
                            __builder2.OpenElement(26, "div");
                            __builder2.AddAttribute(27, "class", "d-none d-md-block");
                            __builder2.AddContent(28, step.DisplaySubText);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                    }
                    __builder2.CloseElement();
                }
                else
                {
                    __builder2.OpenElement(29, "div");
                    foreach (var step in Steps)
                    {
                        if (step.Disabled)
                        {
                            __builder2.OpenElement(30, "button");
                            __builder2.AddAttribute(31, "class", "me-1 btn btn-outline-secondary");
                            // On a button the disabled attribute does block clicks, and no handler
                            // is attached either.
                            __builder2.AddAttribute(32, "disabled");
                            __builder2.AddContent(33, step.DisplayText);
                            __builder2.CloseElement();
                        }
                        else
                        {
                            __builder2.OpenElement(34, "button");
                            __builder2.AddAttribute(35, "class", "me-1 btn btn-primary");
                            __builder2.AddAttribute(36, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, x => StepHasChanged(Steps.IndexOf(step))));
                            __builder2.AddContent(37, step.DisplayText);
                            __builder2.CloseElement();
                        }
                    }
                    __builder2.CloseElement();
                }
                // ChildContent renders after the step row and inside the cascading value, so
                // content nested in it can receive this Wizard.
                __builder2.AddContent(38, ChildContent);
            }
            ));
            __builder.CloseComponent();
        }
    }
}
