/*
 * Renders the edit form for one vault file's details by building the Blazor render tree by hand.
 * An EditForm is bound to ItemDetails, with inputs for name, category, description, physical
 * location and instructions, each followed by its validation message. Each input writes back into
 * ItemDetails through its ValueChanged callback, and the submit buttons reach UpdateFileDetails
 * only after the data-annotations validator passes. Download and delete buttons call inherited
 * methods with VaultItem. The toaster, delete, download and error-modal components rendered after
 * the form are captured into inherited fields, which can be used once the first render has
 * finished.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using My.Shared.Infrastructure;
using My.Shared.Vault.Items.Dto;
using My.Shared.Vault.Items.Request;
using BlazorApplicationInsights;

namespace My.AppMain.Components
{
   /// <summary>
   /// Supplies only the markup; the bound model, the handlers, ConvertToTitle and the captured
   /// component fields are inherited members that this tree reads and assigns.
   /// </summary>
   public class VaultFileUpdate : VaultFileUpdateBase
   {
      /// <summary>
      /// Sequence numbers are fixed literals that the diffing algorithm uses to match frames
      /// between renders, so each must stay tied to its source position and increase through the
      /// method; a new frame needs an unused number rather than a computed one.
      /// </summary>
      protected override void BuildRenderTree(RenderTreeBuilder builder)
      {
         builder.OpenComponent<EditForm>(0);
         // EditForm raises OnValidSubmit only when validation of the EditContext built over Model
         // succeeds, so UpdateFileDetails is not called with a model that fails its data
         // annotations.
         builder.AddComponentParameter(1, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, UpdateFileDetails));
         builder.AddComponentParameter(2, "Model", ItemDetails);
         builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
         {
            // Without this validator the EditContext has no rules, the form would always count as
            // valid and none of the ValidationMessage components would show anything.
            form.OpenComponent<DataAnnotationsValidator>(4);
            form.CloseComponent();
            form.AddMarkupContent(5, "\n    ");
            form.OpenElement(6, "div");
            form.AddAttribute(7, "class", "row mb-3");
            form.AddMarkupContent(8, "<h4 class=\"text-primary\">File name and description</h4>\n        ");

            form.OpenElement(9, "div");
            form.AddAttribute(10, "class", "col-sm-12 col-lg-6 mb-3");
            form.AddMarkupContent(11, "<label for=\"FileName\" class=\"form-label\">File Name</label>\n            ");
            form.OpenComponent<InputText>(12);
            form.AddComponentParameter(13, "class", "form-control vault-form-inputs");
            form.AddComponentParameter(14, "id", "FileName");
            form.AddComponentParameter(15, "placeholder", "File Name");
            form.AddComponentParameter(16, "aria-label", "Enter file name");
            form.AddComponentParameter(17, "tabindex", "0");
            form.AddComponentParameter(18, "Value", ItemDetails.Name);
            form.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ItemDetails.Name = value));
            // InputBase requires ValueExpression to build the FieldIdentifier for
            // ItemDetails.Name; the same lambda passed to AddValidationMessage below is what ties
            // the message to this input.
            form.AddComponentParameter(20, "ValueExpression", (Expression<Func<string>>)(() => ItemDetails.Name));
            form.CloseComponent();
            form.AddMarkupContent(21, "\n            ");
            // The helper consumes sequence numbers 22 through 25, which is why the next frame
            // starts at 26; the same gap of four follows every AddValidationMessage call.
            AddValidationMessage(form, 22, () => ItemDetails.Name);
            form.CloseElement();
            form.AddMarkupContent(26, "\n        ");

            form.OpenElement(27, "div");
            form.AddAttribute(28, "class", "col-sm-12 col-lg-6 mb-3");
            form.AddMarkupContent(29, "<label for=\"Category\" class=\"form-label\">Category</label>\n            ");
            // Binding a nullable enum lets the leading empty option map to null, so the form can
            // show no category chosen until the user picks one.
            form.OpenComponent<InputSelect<ItemCategoryTypes?>>(30);
            form.AddComponentParameter(31, "class", "form-select vault-form-inputs");
            form.AddComponentParameter(32, "id", "Category");
            form.AddComponentParameter(33, "aria-label", "Select file category");
            form.AddComponentParameter(34, "tabindex", "0");
            form.AddComponentParameter(35, "Value", ItemDetails.Category);
            form.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<ItemCategoryTypes?>(this, value => ItemDetails.Category = value));
            form.AddComponentParameter(37, "ValueExpression", (Expression<Func<ItemCategoryTypes?>>)(() => ItemDetails.Category));
            form.AddComponentParameter(38, "ChildContent", (RenderFragment)(options =>
            {
               options.AddMarkupContent(39, "<option value>Select category</option>");
               // Each option's value attribute renders as the enum member name, which InputSelect
               // parses back into ItemCategoryTypes, while the visible label is ConvertToTitle of
               // that same name. Reusing sequence numbers 40 to 42 on every loop pass is expected,
               // since they identify the source position, not the item.
               foreach (object category in Enum.GetValues(typeof(ItemCategoryTypes)))
               {
                  options.OpenElement(40, "option");
                  options.AddAttribute(41, "value", category);
                  options.AddContent(42, ConvertToTitle(category.ToString()));
                  options.CloseElement();
               }
            }));
            form.CloseComponent();
            form.AddMarkupContent(43, "\n            ");
            AddValidationMessage(form, 44, () => ItemDetails.Category);
            form.CloseElement();
            form.AddMarkupContent(48, "\n        ");

            form.OpenElement(49, "div");
            form.AddAttribute(50, "class", "col-sm-12 col-lg-6 mb-3");
            form.AddMarkupContent(51, "<label for=\"Description\" class=\"form-label\">Add a description</label>\n            ");
            form.OpenComponent<InputText>(52);
            form.AddComponentParameter(53, "class", "form-control");
            form.AddComponentParameter(54, "id", "Description");
            form.AddComponentParameter(55, "placeholder", "Add a description");
            form.AddComponentParameter(56, "aria-label", "Enter description");
            form.AddComponentParameter(57, "tabindex", "0");
            form.AddComponentParameter(58, "Value", ItemDetails.Description);
            form.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ItemDetails.Description = value));
            form.AddComponentParameter(60, "ValueExpression", (Expression<Func<string>>)(() => ItemDetails.Description));
            form.CloseComponent();
            form.AddMarkupContent(61, "\n            ");
            AddValidationMessage(form, 62, () => ItemDetails.Description);
            form.CloseElement();
            form.AddMarkupContent(66, "\n        ");

            form.OpenElement(67, "div");
            form.AddAttribute(68, "class", "col-sm-12 col-lg-6 mb-3");
            form.AddMarkupContent(69, "<label for=\"Location\" class=\"form-label\">Is there a physical copy of this file somewhere?</label>\n            ");
            form.OpenComponent<InputText>(70);
            form.AddComponentParameter(71, "class", "form-control");
            form.AddComponentParameter(72, "id", "Location");
            form.AddComponentParameter(73, "aria-label", "Enter location of physical copy if any");
            form.AddComponentParameter(74, "tabindex", "0");
            form.AddComponentParameter(75, "Value", ItemDetails.Location);
            form.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ItemDetails.Location = value));
            form.AddComponentParameter(77, "ValueExpression", (Expression<Func<string>>)(() => ItemDetails.Location));
            form.CloseComponent();
            form.AddMarkupContent(78, "\n            ");
            AddValidationMessage(form, 79, () => ItemDetails.Location);
            form.CloseElement();
            form.AddMarkupContent(83, "\n        ");

            form.OpenElement(84, "div");
            form.AddAttribute(85, "class", "col-sm-12");
            form.AddAttribute(86, "rows", "3");
            form.AddMarkupContent(87, "<label for=\"Instruction\" class=\"form-label\">Any special instructions for this file?</label>\n            ");
            form.OpenComponent<InputTextArea>(88);
            form.AddComponentParameter(89, "class", "form-control");
            form.AddComponentParameter(90, "id", "Instruction");
            form.AddComponentParameter(91, "aria-label", "Enter any special instructions");
            form.AddComponentParameter(92, "tabindex", "0");
            form.AddComponentParameter(93, "Value", ItemDetails.Instruction);
            form.AddComponentParameter(94, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ItemDetails.Instruction = value));
            form.AddComponentParameter(95, "ValueExpression", (Expression<Func<string>>)(() => ItemDetails.Instruction));
            form.CloseComponent();
            form.AddMarkupContent(96, "\n            ");
            AddValidationMessage(form, 97, () => ItemDetails.Instruction);
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(101, "\n\n    ");

            // Visible only below the md breakpoint: a compact stack with download, delete and a
            // full-width save button. The wider layout further down has no download button.
            form.OpenElement(102, "div");
            form.AddAttribute(103, "class", "d-sm-block d-md-none");
            form.OpenElement(104, "div");
            form.AddAttribute(105, "class", "col-sm-12 mb-1");
            form.OpenElement(106, "div");
            form.AddAttribute(107, "class", "d-flex");
            form.AddAttribute(108, "role", "group");
            form.AddAttribute(109, "aria-label", "Download and delete actions");
            form.OpenElement(110, "button");
            // type="button" keeps these action buttons from submitting the enclosing form, so
            // clicking them skips validation and UpdateFileDetails.
            form.AddAttribute(111, "type", "button");
            form.AddAttribute(112, "class", "btn btn-outline-primary btn-sm fw-bold me-1 w-100");
            form.AddAttribute(113, "aria-label", "Download file");
            // The lambda reads VaultItem when clicked, not when rendered, so it acts on whatever
            // item the component holds at that moment.
            form.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadFile(VaultItem)));
            form.AddAttribute(115, "tabindex", "0");
            form.AddMarkupContent(116, "<i class=\"fa-solid fa-download me-2 text-secondary\"></i>");
            form.AddMarkupContent(117, "<span>Download</span>");
            form.CloseElement();
            form.AddMarkupContent(118, "\n                ");
            form.OpenElement(119, "button");
            form.AddAttribute(120, "type", "button");
            form.AddAttribute(121, "class", "btn btn-outline-danger btn-sm fw-bold w-100");
            // A null Name concatenates as empty text, giving the label "Delete ".
            form.AddAttribute(122, "aria-label", "Delete " + ItemDetails.Name);
            form.AddAttribute(123, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDeleteConfirmation(VaultItem)));
            form.AddAttribute(124, "tabindex", "0");
            form.AddMarkupContent(125, "<i class=\"fa-solid fa-trash-can me-2\"></i>");
            form.AddMarkupContent(126, "<span class=\"pe-2\">Delete</span>");
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(127, "\n        ");
            // Each layout carries its own submit button; whichever is visible triggers the same
            // validation and OnValidSubmit path.
            form.AddMarkupContent(128, "<div class=\"col-sm-12 d-grid gap-2 mt-1\"><button type=\"submit\" class=\"btn btn-secondary btn-sm fw-bold\" aria-label=\"Save changes\" tabindex=\"0\">Save Changes</button></div>");
            form.CloseElement();
            form.AddMarkupContent(129, "\n\n    ");

            form.OpenElement(130, "div");
            form.AddAttribute(131, "class", "d-none d-md-block");
            form.OpenElement(132, "div");
            form.AddAttribute(133, "class", "d-flex justify-content-end gap-2");
            form.AddMarkupContent(134, "<button type=\"submit\" class=\"btn btn-secondary fw-bold\" aria-label=\"Save changes\" tabindex=\"0\">Save Changes</button>\n            ");
            form.OpenElement(135, "button");
            form.AddAttribute(136, "type", "button");
            form.AddAttribute(137, "class", "btn btn-outline-danger fw-bold");
            form.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDeleteConfirmation(VaultItem)));
            form.AddAttribute(139, "aria-label", "Delete " + ItemDetails.Name);
            form.AddAttribute(140, "tabindex", "0");
            form.AddMarkupContent(141, "<i class=\"fa-solid fa-trash-can me-2\"></i>Delete file\n            ");
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
         }));
         builder.CloseComponent();
         builder.AddMarkupContent(142, "\n\n");

         builder.OpenComponent<Toaster>(143);
         // Reference captures are assigned only after this render completes, so the captured
         // fields are null during the first render and any code that uses them earlier must allow
         // for that.
         builder.AddComponentReferenceCapture(144, value => Toaster = (Toaster)value);
         builder.CloseComponent();
         builder.AddMarkupContent(145, "\n");

         builder.OpenComponent<VaultItemDelete>(146);
         // VaultItems and OnUpdateUI are passed straight through, so the delete component works on
         // the same collection and calls back through the same callback this component holds.
         builder.AddComponentParameter(147, "VaultItems", VaultItems);
         builder.AddComponentParameter(148, "OnUpdateUI", OnUpdateUI);
         builder.AddComponentReferenceCapture(149, value => VaultItemDeleteComponent = (VaultItemDelete)value);
         builder.CloseComponent();
         builder.AddMarkupContent(150, "\n");

         builder.OpenComponent<VaultFileDownload>(151);
         builder.AddComponentReferenceCapture(152, value => VaultFileDownloadComponent = (VaultFileDownload)value);
         builder.CloseComponent();
         builder.AddMarkupContent(153, "\n");

         builder.OpenComponent<ErrorModal>(154);
         builder.AddComponentReferenceCapture(155, value => ErrorModalRef = (ErrorModal)value);
         builder.CloseComponent();
      }

      /// <summary>
      /// Renders a ValidationMessage for the field named by forExpression, using four sequence
      /// numbers from sequence to sequence + 3. The role and class attributes are not declared
      /// parameters of ValidationMessage; it captures them as unmatched attributes and applies them
      /// to its rendered messages. The expression must name the same member as the input's
      /// ValueExpression, otherwise the FieldIdentifier differs and no message appears.
      /// </summary>
      private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> forExpression)
      {
         builder.OpenComponent<ValidationMessage<TValue>>(sequence);
         builder.AddAttribute(sequence + 1, "role", "alert");
         builder.AddAttribute(sequence + 2, "class", "offset-sm-3 col-sm-8");
         builder.AddComponentParameter(sequence + 3, "For", forExpression);
         builder.CloseComponent();
      }
   }
}
