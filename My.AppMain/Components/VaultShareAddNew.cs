/*
 * Renders an "Add new person" button and, while ShowAddNewRecipient is true, a modal form that
 * collects a first name, last name, email and relationship into peopleDetails. The button calls
 * ShowNewRecipientModal and the close icon calls Cancel. A valid submit passes the form's
 * EditContext to AddPerson; these handlers and the fields are all inherited. Each input is two-way
 * bound to a peopleDetails property, and DataAnnotationsValidator checks the model before
 * AddPerson can run. An ErrorModal is always rendered, and its instance is kept in ErrorModalRef.
 */
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using My.AppMain.Infrastructure;
using My.Shared.Infrastructure;
using System.Timers;

namespace My.AppMain.Components
{
    /// <summary>
    /// Only overrides BuildRenderTree; every field and handler it references is inherited, so
    /// behaviour changes are made in the base type and layout changes here.
    /// </summary>
    public class VaultShareAddNew : VaultShareAddNewBase
    {
        /// <summary>
        /// The first argument of each builder call is a sequence number the renderer uses to match
        /// frames between renders. The numbers must stay fixed per call site and rise in source
        /// order, and they repeat only inside a loop body, as in the option loop below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "button");
            __builder.AddAttribute(1, "class", "btn btn-secondary btn-sm fw-bolder my-4");
            // The callback is created with this component as receiver, so after
            // ShowNewRecipientModal returns the component re-renders and the condition below is
            // evaluated again.
            __builder.AddAttribute(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ShowNewRecipientModal()));
            __builder.AddAttribute(3, "aria-label", "Add new person");
            __builder.AddMarkupContent(4, "<i class=\"fa-solid fa-plus me-2\"></i>Add new person");
            __builder.CloseElement();
            // When the flag is false the whole EditForm leaves the tree, dropping its EditContext
            // and any validation messages. Showing it again builds a fresh form around whatever
            // peopleDetails then holds.
            if (ShowAddNewRecipient)
            {
                __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.EditForm>(5);
                // OnValidSubmit fires only after validation succeeds; a failing submit leaves the
                // modal open and fills the ValidationMessage slots instead of calling AddPerson.
                __builder.AddComponentParameter(6, "OnValidSubmit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Forms.EditContext>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, AddPerson)));
                // EditForm needs a non-null Model. Assigning a different object to peopleDetails
                // makes it build a new EditContext, which clears earlier validation state.
                __builder.AddComponentParameter(7, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(peopleDetails));
                __builder.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                    // Hooks the model's data-annotation attributes into the EditContext. Without
                    // it every submit counts as valid and no checks run, whatever the labels say
                    // is required.
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(9);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(10, "\n        ");
                    __builder2.OpenElement(11, "div");
                    // Visibility comes from the show and d-block classes rather than from a script
                    // call, so taking the form out of the tree is what closes the modal.
                    __builder2.AddAttribute(12, "class", "modal fade show d-block");
                    __builder2.AddAttribute(13, "tabindex", "-1");
                    __builder2.AddAttribute(14, "role", "dialog");
                    __builder2.AddAttribute(15, "aria-modal", "true");
                    __builder2.OpenElement(16, "div");
                    __builder2.AddAttribute(17, "class", "modal-dialog modal-dialog-centered");
                    // Clicks inside the dialog box stop here and do not bubble up to the click
                    // handlers of enclosing elements.
                    __builder2.AddEventStopPropagationAttribute(18, "onclick", true);
                    __builder2.AddAttribute(19, "role", "document");
                    __builder2.OpenElement(20, "div");
                    __builder2.AddAttribute(21, "class", "modal-content");
                    __builder2.OpenElement(22, "div");
                    __builder2.AddAttribute(23, "class", "modal-header");
                    __builder2.OpenElement(24, "div");
                    __builder2.AddAttribute(25, "class", "modal-title w-100");
                    __builder2.OpenElement(26, "div");
                    __builder2.AddAttribute(27, "class", "fs-2 d-flex justify-content-between");
                    __builder2.AddMarkupContent(28, "<div>Add a new person</div>\n                                ");
                    __builder2.OpenElement(29, "a");
                    __builder2.AddAttribute(30, "class", "fs-4 fw-bold text-primary-dark text-decoration-none cursor-pointer pr-0");
                    // The close icon is an anchor, not a submit button, so it calls Cancel without
                    // triggering validation or AddPerson.
                    __builder2.AddAttribute(31, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Cancel()));
                    __builder2.AddAttribute(32, "aria-label", "Close add new person");
                    __builder2.AddMarkupContent(33, "<i class=\"fa-solid fa-xmark fa-lg\"></i>");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(34, "\n                    ");
                    __builder2.OpenElement(35, "div");
                    __builder2.AddAttribute(36, "class", "modal-body");
                    __builder2.OpenElement(37, "div");
                    __builder2.AddAttribute(38, "class", "row mb-3");
                    __builder2.OpenElement(39, "div");
                    __builder2.AddAttribute(40, "class", "col-sm-6 pb-2");
                    // Each label's for attribute must match the id given to the input beneath it,
                    // or the label will not focus that field.
                    __builder2.AddMarkupContent(41, "<label for=\"FirstName\" class=\"form-label\">First name</label>\n                                ");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputText>(42);
                    __builder2.AddComponentParameter(43, "class", "form-control");
                    __builder2.AddComponentParameter(44, "id", "FirstName");
                    // Value, ValueChanged and ValueExpression together form the two-way binding.
                    // Typing writes into peopleDetails.FirstName, and the expression tells the
                    // EditContext which field changed so field-level validation runs for that
                    // property. Renaming a property means changing all three.
                    __builder2.AddComponentParameter(45, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(peopleDetails.FirstName));
                    __builder2.AddComponentParameter(46, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => peopleDetails.FirstName = __value, peopleDetails.FirstName))));
                    __builder2.AddComponentParameter(47, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => peopleDetails.FirstName));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(48, "\n                                ");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<global::System.String>>(49);
                    __builder2.AddComponentParameter(50, "role", "alert");
                    __builder2.AddComponentParameter(51, "class", "offset-sm-3 col-sm-8");
                    // The For expression must point at the same property as the input's
                    // ValueExpression, or this message will not show that field's errors.
                    __builder2.AddComponentParameter(52, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => peopleDetails.FirstName));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(53, "\n                            ");
                    __builder2.OpenElement(54, "div");
                    __builder2.AddAttribute(55, "class", "col-sm-6 pb-2");
                    __builder2.AddMarkupContent(56, "<label for=\"LastName\" class=\"form-label\">Last name</label>\n                                ");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputText>(57);
                    __builder2.AddComponentParameter(58, "class", "form-control");
                    __builder2.AddComponentParameter(59, "id", "LastName");
                    __builder2.AddComponentParameter(60, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(peopleDetails.LastName));
                    __builder2.AddComponentParameter(61, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => peopleDetails.LastName = __value, peopleDetails.LastName))));
                    __builder2.AddComponentParameter(62, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => peopleDetails.LastName));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(63, "\n                                ");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<global::System.String>>(64);
                    __builder2.AddComponentParameter(65, "role", "alert");
                    __builder2.AddComponentParameter(66, "class", "offset-sm-3 col-sm-8");
                    __builder2.AddComponentParameter(67, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => peopleDetails.LastName));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(68, "\n                            ");
                    __builder2.OpenElement(69, "div");
                    __builder2.AddAttribute(70, "class", "col-sm-12 pb-2");
                    __builder2.AddMarkupContent(71, "<label for=\"EmailAddress\" class=\"form-label\">Email address (required)</label>\n                                ");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputText>(72);
                    __builder2.AddComponentParameter(73, "class", "form-control");
                    __builder2.AddComponentParameter(74, "id", "EmailAddress");
                    __builder2.AddComponentParameter(75, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(peopleDetails.Email));
                    // Same binding pattern as the name fields; the "(required)" in the label is
                    // only text, and any real check comes from the model's attributes through the
                    // validator.
                    __builder2.AddComponentParameter(76, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => peopleDetails.Email = __value, peopleDetails.Email))));
                    __builder2.AddComponentParameter(77, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => peopleDetails.Email));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(78, "\n                                ");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<global::System.String>>(79);
                    __builder2.AddComponentParameter(80, "role", "alert");
                    __builder2.AddComponentParameter(81, "class", "offset-sm-3 col-sm-8");
                    __builder2.AddComponentParameter(82, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => peopleDetails.Email));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(83, "\n                            ");
                    __builder2.OpenElement(84, "div");
                    __builder2.AddAttribute(85, "class", "col-sm-12 mb-3");
                    __builder2.AddMarkupContent(86, "<label for=\"RelationshipType\" class=\"form-label\">What's your relationship with this person? (required)</label>\n                                ");
                    // Binds a nullable relationship value, so a select with no choice holds null
                    // rather than a default enum member.
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputSelect<global::System.Nullable<global::My.Shared.Infrastructure.UserRelationshipTypes>>>(87);
                    __builder2.AddComponentParameter(88, "class", "form-select vault-form-inputs");
                    __builder2.AddComponentParameter(89, "id", "RelationshipType");
                    __builder2.AddComponentParameter(90, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::My.Shared.Infrastructure.UserRelationshipTypes>>(peopleDetails.RelationshipType));
                    __builder2.AddComponentParameter(91, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Nullable<global::My.Shared.Infrastructure.UserRelationshipTypes>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::My.Shared.Infrastructure.UserRelationshipTypes>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => peopleDetails.RelationshipType = __value, peopleDetails.RelationshipType))));
                    __builder2.AddComponentParameter(92, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.Nullable<global::My.Shared.Infrastructure.UserRelationshipTypes>>>>(() => peopleDetails.RelationshipType));
                    __builder2.AddAttribute(93, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // The empty-valued first option parses to null for the nullable binding,
                        // so choosing it clears any earlier choice.
                        __builder3.AddMarkupContent(94, "<option value>Select one:</option>");
                        // Options are built from the members of PersonalUserRelationshipTypes, in
                        // ascending order of their underlying values. The select itself is bound
                        // to UserRelationshipTypes, and the chosen option's text is parsed into
                        // that bound type on change.
                        foreach (object enumValue in Enum.GetValues(typeof(PersonalUserRelationshipTypes)))
                        {
                            __builder3.OpenElement(95, "option");
                            // The value attribute receives the member's name as text.
                            // ConvertToTitle, applied to the same name, supplies only what the
                            // user sees, so changing its output does not affect binding.
                            __builder3.AddAttribute(96, "value", enumValue);
                            __builder3.AddContent(97, ConvertToTitle(enumValue.ToString()));
                            __builder3.CloseElement();
                        }
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(98, "\n                                ");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<global::System.Nullable<global::My.Shared.Infrastructure.UserRelationshipTypes>>>(99);
                    __builder2.AddComponentParameter(100, "role", "alert");
                    __builder2.AddComponentParameter(101, "class", "offset-sm-3 col-sm-8");
                    __builder2.AddComponentParameter(102, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.Nullable<global::My.Shared.Infrastructure.UserRelationshipTypes>>>>(() => peopleDetails.RelationshipType));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(103, "\n                        ");
                    // The only submit control: a click submits the EditForm, which validates
                    // before deciding whether to call AddPerson.
                    __builder2.AddMarkupContent(104, "<div class=\"mb-2\"><button type=\"submit\" class=\"btn btn-primary\" aria-label=\"Add person and share this item\">Add person and share this item</button></div>");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    // The backdrop sits after the dialog inside the form, so it appears and
                    // disappears together with the modal.
                    __builder2.AddMarkupContent(105, "\n        <div class=\"modal-backdrop fade show\"></div>");
                }
                ));
                __builder.CloseComponent();
            }
            // Rendered outside the condition, so the error modal exists whether or not the form is
            // open.
            __builder.OpenComponent<ErrorModal>(106);
            // The reference is assigned after this render completes. ErrorModalRef is therefore
            // null until the first render finishes and is usable only from event handlers or
            // after-render code.
            __builder.AddComponentReferenceCapture(107, (__value) => {
                ErrorModalRef = (ErrorModal)__value;
            }
            );
            __builder.CloseComponent();
        }
    }
}
