/*
 * Renders the form for creating a folder: a short hint, then an EditForm bound to ItemDetails with
 * a name field and a description field, each followed by its validation message. Inputs write
 * straight into ItemDetails, and the submit button reaches AddFolder only after the
 * data-annotations validator accepts the model. The error modal and toaster after the form are
 * captured into inherited fields once rendering finishes.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using My.Shared.Infrastructure;



namespace My.AppMain.Components
{
   public class VaultFolderAdd : VaultFolderAddBase
   {
      protected override void BuildRenderTree(RenderTreeBuilder builder)
      {
         builder.AddMarkupContent(0, "<div class=\"text-primary-dark mb-3\">Folders can help you organize your files.</div>\n\n");
         builder.OpenComponent<EditForm>(1);
         // AddFolder runs only on a valid submit; an invalid model leaves the form in place with
         // the messages produced by the DataAnnotationsValidator below.
         builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, AddFolder));
         builder.AddComponentParameter(3, "Model", ItemDetails);
         builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => form =>
         {
            form.OpenComponent<DataAnnotationsValidator>(5);
            form.CloseComponent();
            form.AddMarkupContent(6, "\n    ");
            form.OpenElement(7, "div");
            form.AddAttribute(8, "class", "row mb-3");

            form.OpenElement(9, "div");
            form.AddAttribute(10, "class", "col-sm-12");
            form.AddMarkupContent(11, "<label for=\"FolderName\" class=\"form-label\">Folder Name (required)</label>\n            ");
            form.OpenComponent<InputText>(12);
            form.AddComponentParameter(13, "class", "form-control");
            form.AddComponentParameter(14, "id", "FolderName");
            form.AddComponentParameter(15, "Value", ItemDetails.Name);
            form.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ItemDetails.Name = value));
            form.AddComponentParameter(17, "ValueExpression", (Expression<Func<string>>)(() => ItemDetails.Name));
            form.CloseComponent();
            form.AddMarkupContent(18, "\n            ");
            // The helper uses sequence numbers 19 to 22, so the next frame resumes at 23; the
            // description message likewise takes 34 to 37 and the following frame starts at 38.
            AddValidationMessage(form, 19, () => ItemDetails.Name);
            form.CloseElement();
            form.AddMarkupContent(23, "\n        ");

            form.OpenElement(24, "div");
            form.AddAttribute(25, "class", "col-sm-12");
            form.AddMarkupContent(26, "<label for=\"Description\" class=\"form-label\">Folder Description</label>\n            ");
            form.OpenComponent<InputText>(27);
            form.AddComponentParameter(28, "class", "form-control");
            form.AddComponentParameter(29, "id", "Description");
            form.AddComponentParameter(30, "Value", ItemDetails.Description);
            form.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ItemDetails.Description = value));
            form.AddComponentParameter(32, "ValueExpression", (Expression<Func<string>>)(() => ItemDetails.Description));
            form.CloseComponent();
            form.AddMarkupContent(33, "\n            ");
            AddValidationMessage(form, 34, () => ItemDetails.Description);
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(38, "\n    ");
            // As the only submit button this is the one path into AddFolder; the form has no
            // cancel or reset action.
            form.AddMarkupContent(39, "<button type=\"submit\" class=\"btn btn-primary\">Save folder</button>");
         }));
         builder.CloseComponent();
         builder.AddMarkupContent(40, "\n");

         builder.OpenComponent<ErrorModal>(41);
         // ErrorModalRef and Toaster stay null until this render completes and the captures run,
         // so inherited code must not rely on them earlier.
         builder.AddComponentReferenceCapture(42, value => ErrorModalRef = (ErrorModal)value);
         builder.CloseComponent();
         builder.AddMarkupContent(43, "\n");

         builder.OpenComponent<Toaster>(44);
         builder.AddComponentReferenceCapture(45, value => Toaster = (Toaster)value);
         builder.CloseComponent();
      }

      /// <summary>
      /// Same helper as in the file update form: it takes four sequence numbers starting at
      /// sequence, and the For expression must name the same member as the input's ValueExpression
      /// for the message to attach to that field.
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
