/*
 * Renders a customer search page from a hand-built render tree: a page header component, a form of
 * six text inputs bound to searchFormData, and, once results holds a list, either a no-match
 * message or a table of users. Submitting a valid form calls GetResults, and clicking a name in
 * the table calls ImpersonateUser with that row's NorrivanClientId. Both methods come from
 * FindCustomerBase, as do searchFormData, results, Gnome and OnKeyDown. RenderSearchFields
 * supplies the form's child content and calls AddTextField once per field. Each field sits inside
 * its own render region, so the field's internal sequence numbers can repeat.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.Shared.Models;

namespace My.AppMain.Pages
{
    /// <summary>
    /// Only users who meet the CustomerService policy reach the page, which answers at either of
    /// the two routes.
    /// </summary>
    [Authorize(Policy = "CustomerService")]
    [Route("/FindCustomer")]
    [Route("/find-customer")]
    public class FindCustomer : FindCustomerBase
    {
        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can diff successive
        /// renders. The two result branches use distinct numbers (83 and 84), and every table row
        /// reuses the same numbers on each loop pass.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageGnome>(0);
            builder.AddComponentParameter(1, "PageTitle", "Find Customer");
            builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "Find Customer")));
            // After rendering, the header component's instance is stored in Gnome.
            builder.AddComponentReferenceCapture(4, value => Gnome = (PageGnome)value);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n\n");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "page-container");
            builder.AddMarkupContent(8, "<div class=\"mb-3\">To search, enter all or part of any field and press the search button. Results will <span class=\"fw-bold fst-italic\">start with</span> the characters entered for first name, last name and company/trust name, but be an <span class=\"fw-bold fst-italic\">exact match</span> on all other fields.</div>\n\n\t");

            builder.OpenComponent<EditForm>(9);
            // EditForm calls this only when validation of the model passes; creating the callback
            // with this as receiver makes the page re-render after GetResults returns.
            builder.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, (EditContext e) => GetResults()));
            builder.AddComponentParameter(11, "Model", searchFormData);
            // The EditContext handed to the fragment is ignored; the form's content is always
            // RenderSearchFields.
            builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => RenderSearchFields));
            builder.CloseComponent();

            // While results is null, nothing is drawn below the form; an empty list gives the
            // no-match message instead of an empty table.
            if (results != null)
            {
                if (results.Count == 0)
                {
                    builder.AddMarkupContent(83, "<div class=\"mb-3\">No customers meeting your search criteria were found. Please try again.</div>");
                }
                else
                {
                    builder.AddMarkupContent(84, "<div class=\"mb-3\">Click on a customer's name to see his/her accounts.</div>\n\t\t\t");
                    builder.OpenElement(85, "table");
                    builder.AddAttribute(86, "class", "table-hover");
                    builder.AddMarkupContent(87, "<thead><tr><th>Name</th>\n\t\t\t\t\t\t<th>Username</th>\n\t\t\t\t\t\t<th>Status</th>\n\t\t\t\t\t\t<th>Email</th>\n\t\t\t\t\t\t<th>Jaltabex?</th></tr></thead>\n\t\t\t\t");
                    builder.OpenElement(88, "tbody");
                    foreach (IdentityStoreUser user in results)
                    {
                        builder.OpenElement(89, "tr");
                        builder.OpenElement(90, "td");
                        builder.OpenElement(91, "a");
                        builder.AddAttribute(92, "class", "cursor-pointer");
                        // Each foreach iteration has its own user variable, so every row's click
                        // handler passes that row's client ID rather than the last row's.
                        builder.AddAttribute(93, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => ImpersonateUser(user.NorrivanClientId)));
                        builder.AddContent(94, user.DisplayName);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(95, "\n\t\t\t\t\t\t\t");
                        builder.OpenElement(96, "td");
                        builder.AddContent(97, user.UserName);
                        builder.CloseElement();
                        builder.AddMarkupContent(98, "\n\t\t\t\t\t\t\t");
                        builder.OpenElement(99, "td");
                        builder.AddContent(100, user.Status);
                        builder.CloseElement();
                        builder.AddMarkupContent(101, "\n\t\t\t\t\t\t\t");
                        builder.OpenElement(102, "td");
                        builder.AddContent(103, user.Email);
                        builder.CloseElement();
                        builder.AddMarkupContent(104, "\n\t\t\t\t\t\t\t");
                        builder.OpenElement(105, "td");
                        // The flag shows as Y or N rather than True or False.
                        builder.AddContent(106, user.JaltabexIND ? "Y" : "N");
                        builder.CloseElement();
                        // Closes the row; the td for the name was closed after its link above.
                        builder.CloseElement();
                    }
                    // Closes tbody, then the table.
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            // Closes the page-container div, which wraps the instructions, the form and any
            // results.
            builder.CloseElement();
        }

        private void RenderSearchFields(RenderTreeBuilder builder)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row g-1 g-sm-2 mb-3");

            // Base sequences sit ten apart, leaving room for the markup between fields. The setter
            // lambda writes typed text back into searchFormData, and the expression names the same
            // property; typing in Last Name, for example, runs value => searchFormData.LastName =
            // value.
            AddTextField(builder, 15, "col-6", "FirstName", "First Name:", searchFormData.FirstName, value => searchFormData.FirstName = value, () => searchFormData.FirstName);
            builder.AddMarkupContent(24, "\n\t\t\t");
            AddTextField(builder, 25, "col-6", "LastName", "Last Name:", searchFormData.LastName, value => searchFormData.LastName = value, () => searchFormData.LastName);
            builder.AddMarkupContent(34, "\n\t\t\t");
            AddTextField(builder, 35, "col-6", "EntityName", "Company/Trust Name:", searchFormData.Company, value => searchFormData.Company = value, () => searchFormData.Company);
            builder.AddMarkupContent(44, "\n\t\t\t");
            AddTextField(builder, 45, "col-6", "Email", "Email:", searchFormData.Email, value => searchFormData.Email = value, () => searchFormData.Email);
            builder.AddMarkupContent(54, "\n\t\t\t");
            AddTextField(builder, 55, "col-6", "Username", "Username:", searchFormData.UserName, value => searchFormData.UserName = value, () => searchFormData.UserName);
            builder.AddMarkupContent(64, "\n\t\t\t");
            // The client ID field alone gets extra bottom margin, setting it apart from the button
            // row.
            AddTextField(builder, 65, "col-6 mb-4", "ClientId", "Client ID:", searchFormData.NorrivanClientId, value => searchFormData.NorrivanClientId = value, () => searchFormData.NorrivanClientId);
            builder.AddMarkupContent(74, "\n\t\t\t");

            builder.OpenElement(75, "div");
            builder.OpenElement(76, "button");
            builder.AddAttribute(77, "type", "submit");
            builder.AddAttribute(78, "class", "btn btn-primary");
            builder.AddAttribute(79, "id", "SearchButton");
            builder.AddAttribute(80, "aria-label", "Search for users");
            // Key presses while the button has focus go to OnKeyDown; clicking the button submits
            // the form because its type is submit.
            builder.AddAttribute(81, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
            builder.AddContent(82, "Search");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders one labelled InputText with its two-way binding spelled out as Value,
        /// ValueChanged and ValueExpression, wrapped in a div with the given CSS class.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string cssClass, string id, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // Opening a region scopes the sequence numbers 0 to 8 below to this call, so all six
            // fields can share them without clashing.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            // The label goes in as raw markup, and its for attribute points at the id given to the
            // input on the next lines.
            builder.AddMarkupContent(2, $"<label for=\"{id}\" class=\"form-label\">{label}</label>\n\t\t\t\t");
            builder.OpenComponent<InputText>(3);
            builder.AddComponentParameter(4, "class", "form-control");
            builder.AddComponentParameter(5, "id", id);
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // InputText needs this expression to identify the bound field within the EditContext
            // for validation state.
            builder.AddComponentParameter(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
