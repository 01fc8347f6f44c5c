/*
 * Renders the policy-acceptance page as a hand-built render tree. It shows a PageGnome header,
 * then, when the base class reports no error and a policy ID is loaded, a policy summary card and
 * Yes/No buttons, plus the decline form or the redate notice when their flags are set.
 * BuildRenderTree calls private helpers in a fixed order; each helper appends to the same builder
 * and leaves its own open and close calls balanced. All state and handlers live in
 * AcceptPolicyBase. The render reads flags and policy data from it, and the buttons, radio
 * options, text box and form submit call back into its methods, after which the component
 * re-renders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;
using My.AppMain.Services;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Linq.Expressions;


namespace My.AppMain.Pages
{
	/// <summary>
	/// Marks the page as requiring an authenticated user and maps it to a route with two segments,
	/// a policy ID and an envelope ID.
	/// </summary>
	[Authorize]
	[Route("/accept-policy/{PolicyId}/{EnvelopeId}")]
	public class AcceptPolicy : AcceptPolicyBase
	{
		/// <summary>
		/// Sequence numbers here are literal constants, unique across all helpers and increasing in
		/// source order, which the render diff relies on to match frames between renders. New
		/// frames should get new constant numbers rather than computed ones.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageGnome>(0);
			builder.AddComponentParameter(1, "PageTitle", "Edelivery");
			builder.AddAttribute(2, "Title", (RenderFragment)(title => title.AddContent(3, "Accept your policy")));
			// The reference capture assigns Gnome only once PageGnome has rendered, so Gnome is
			// null during initialization before the first render.
			builder.AddComponentReferenceCapture(4, component => Gnome = (PageGnome)component);
			builder.CloseComponent();
			builder.AddMarkupContent(5, "\n\n");

			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "page-container page-container--narrow");

			// Without a loaded policy, or when the base class has set showError, only the empty
			// container div is emitted. Both modal flags are checked independently, so both modals
			// can appear at once.
			if (!showError && !string.IsNullOrEmpty(PolicyDetailToProcess.PolicyID))
			{
				RenderPolicySummary(builder);
				RenderAcceptChoice(builder);

				if (showDeclineModal)
				{
					RenderDeclineForm(builder);
				}

				if (showRedateModal)
				{
					RenderRedateModal(builder);
				}
			}

			builder.CloseElement();
		}

		/// <summary>
		/// Builds an intro paragraph and a card with the policy number, insured name, product kind,
		/// plan, coverage and status. Its four closing calls at the end close the row, the padded
		/// column, the card body and the card, in that order.
		/// </summary>
		private void RenderPolicySummary(RenderTreeBuilder builder)
		{
			builder.OpenElement(8, "p");
			builder.AddAttribute(9, "class", "fs-4");
			builder.AddMarkupContent(10, "\n            You must accept your policy before your life insurance can be activated. If you don't wish to accept your policy, select the 'No' button below and you will be asked to indicate the reason for your decline. ");
			// The company short name is inserted between two fixed markup strings so that it is
			// HTML-encoded as text rather than emitted as raw markup.
			builder.AddContent(11, GlobalVariables.CorporateIdentity.CompanyShortName);
			builder.AddMarkupContent(12, "\n            will be notified and we will either make the requested change or your agent will be in contact with you.\n        ");
			builder.CloseElement();
			builder.AddMarkupContent(13, "\n        ");

			builder.OpenElement(14, "div");
			builder.AddAttribute(15, "class", "card card-border-blue");
			builder.OpenElement(16, "div");
			builder.AddAttribute(17, "class", "card-body d-flex p-0");
			builder.AddMarkupContent(18, "<div class=\"col-md-1 d-flex align-items-center checkbox-background\"></div>\n                ");
			builder.OpenElement(19, "div");
			builder.AddAttribute(20, "class", "col-md-11 p-3");

			builder.OpenElement(21, "div");
			builder.AddAttribute(22, "class", "col-md-12");
			builder.OpenElement(23, "label");
			builder.OpenElement(24, "h2");
			builder.AddAttribute(25, "class", "mb-0 text-primary fw-bold");
			builder.AddContent(26, "Policy #");
			builder.AddContent(27, PolicyDetailToProcess.PolicyID);
			builder.CloseElement();
			builder.AddMarkupContent(28, "\n                            ");
			builder.OpenElement(29, "small");
			builder.AddContent(30, PolicyDetailToProcess.InsuredName);
			builder.AddContent(31, " / ");
			// Only a PolicyType of exactly "L" reads as life insurance. Any other value, including
			// null or lowercase "l", is shown as "Annuities".
			builder.AddContent(32, PolicyDetailToProcess.PolicyType == "L" ? "Life Insurance" : "Annuities");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(33, "\n                    ");

			builder.OpenElement(34, "div");
			builder.AddAttribute(35, "class", "row col-md-12  mt-2");

			builder.OpenElement(36, "div");
			builder.AddAttribute(37, "class", "me-3 col-md-4");
			builder.AddMarkupContent(38, "<small>Policy type</small><br>\n                            ");
			builder.OpenElement(39, "span");
			builder.AddAttribute(40, "class", "text-primary fw-semibold");
			builder.AddContent(41, PolicyDetailToProcess.PlanDescription);
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(42, "\n                        ");

			builder.OpenElement(43, "div");
			builder.AddAttribute(44, "class", "me-3 col-md-3");
			builder.AddMarkupContent(45, "<small>Coverage amount</small><br>\n                            ");
			builder.OpenElement(46, "span");
			builder.AddAttribute(47, "class", "text-primary fw-semibold");
			// With a numeric FaceAmount, the "c" specifier produces the current culture's currency
			// format, for example 250000 becomes "$250,000.00" under en-US.
			builder.AddContent(48, string.Format("{0:c}", PolicyDetailToProcess.FaceAmount));
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(49, "\n                        ");

			builder.OpenElement(50, "div");
			builder.AddAttribute(51, "class", "me-3 col-md-3");
			builder.AddMarkupContent(52, "<small>Status</small><br>\n                            ");
			builder.OpenElement(53, "span");
			builder.AddAttribute(54, "class", "text-primary fw-semibold");
			builder.AddContent(55, PolicyDetailToProcess.Status);
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Both buttons call the same base method and differ only in the boolean they pass: true
		/// for accept, false for decline.
		/// </summary>
		private void RenderAcceptChoice(RenderTreeBuilder builder)
		{
			builder.AddMarkupContent(56, "\n        ");
			builder.AddMarkupContent(57, "<p class=\"my-4\">\n            Do you accept this policy?\n        </p>\n        ");

			builder.OpenElement(58, "div");
			builder.AddAttribute(59, "class", "my-4 fs-4");

			builder.OpenElement(60, "button");
			builder.AddAttribute(61, "class", "btn btn-secondary btn-lg me-2");
			builder.AddAttribute(62, "aria-label", "Yes, I accept this policy");
			// Creating the callback with this as the receiver makes the component re-render after
			// the handler completes. That re-render is what lets a changed modal flag show or hide
			// a modal.
			builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ProcessPolicyBySelectedAction(true)));
			builder.AddMarkupContent(64, "\n                Yes\n            ");
			builder.CloseElement();
			builder.AddMarkupContent(65, "\n            ");

			builder.OpenElement(66, "button");
			builder.AddAttribute(67, "class", "btn btn-outline-primary btn-lg me-2");
			builder.AddAttribute(68, "aria-label", "No, I do not accept this policy");
			builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ProcessPolicyBySelectedAction(false)));
			builder.AddMarkupContent(70, "\n                No\n            ");
			builder.CloseElement();

			builder.CloseElement();
		}

		/// <summary>
		/// Wraps the decline dialog in an EditForm. Because the form uses OnSubmit,
		/// UpdateAcceptPolicyOption runs on every submit without the form running validation first.
		/// </summary>
		private void RenderDeclineForm(RenderTreeBuilder builder)
		{
			builder.OpenComponent<EditForm>(71);
			builder.AddComponentParameter(72, "Model", AcceptPolicyProcessingOption);
			builder.AddComponentParameter(73, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, (EditContext editContext) => UpdateAcceptPolicyOption()));
			// The EditContext passed to the child content is ignored; the dialog is built directly
			// into the form's builder.
			builder.AddAttribute(74, "ChildContent", (RenderFragment<EditContext>)(context => form => RenderDeclineDialog(form)));
			builder.CloseComponent();
		}

		/// <summary>
		/// Draws a Bootstrap-style modal that is visible through the "show" class and an inline
		/// display:block, with a separate backdrop div appended after it. Visibility therefore
		/// depends only on whether this method runs.
		/// </summary>
		private void RenderDeclineDialog(RenderTreeBuilder form)
		{
			form.OpenElement(75, "div");
			form.AddAttribute(76, "class", "modal fade show");
			form.AddAttribute(77, "tabindex", "-1");
			form.AddAttribute(78, "role", "dialog");
			form.AddAttribute(79, "style", "display:block; overflow-y: auto;");
			form.AddAttribute(80, "aria-modal", "true");
			form.OpenElement(81, "div");
			form.AddAttribute(82, "class", "modal-dialog modal-dialog-centered");
			form.AddAttribute(83, "role", "document");
			form.OpenElement(84, "div");
			form.AddAttribute(85, "class", "modal-content");

			form.OpenElement(86, "div");
			form.AddAttribute(87, "class", "modal-header");
			form.AddMarkupContent(88, "<h2 class=\"modal-title\">\n                                    You have choosen to decline your policy\n                                </h2>\n                                ");
			form.OpenElement(89, "button");
			form.AddAttribute(90, "type", "button");
			form.AddAttribute(91, "class", "btn-close");
			form.AddAttribute(92, "data-dismiss", "modal");
			form.AddAttribute(93, "aria-label", "Close");
			// The close button calls the base Cancel method through the callback; that call is how
			// this dialog gets dismissed.
			form.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Cancel()));
			form.CloseElement();
			form.CloseElement();
			form.AddMarkupContent(95, "\n                            ");

			form.OpenElement(96, "div");
			form.AddAttribute(97, "class", "modal-body");
			form.AddMarkupContent(98, "<p class=\"mb-4 fs-4\">\n                                    Please select the option that best describes why you are declining your policy at this time, and\n                                    how we may be of assitance to you. Once the information has been entered, please use the 'Submit and log out' button.\n                                    You will be logged out and we will contact you at the email address you provided.\n                                </p>");

			// Each loop pass reuses the same sequence numbers, which is how repeated content is
			// expressed. Without keys, options are matched by position when the list changes.
			foreach (var option in ExternalCodes.ExternalCodes)
			{
				form.OpenElement(99, "div");
				form.AddAttribute(100, "class", "form-check mb-2");
				form.OpenElement(101, "input");
				form.AddAttribute(102, "type", "radio");
				// The option key serves both as the input id and as the label's "for" value, so
				// clicking the label selects the radio. Keys must be unique for this pairing to
				// work.
				form.AddAttribute(103, "id", option.key);
				form.AddAttribute(104, "class", "form-check-input");
				// All radios share the name "declineChoice", so the browser allows only one to be
				// selected at a time.
				form.AddAttribute(105, "name", "declineChoice");
				// The foreach variable is a fresh variable on each pass, so each lambda passes its
				// own option to ShowReason, not the last one.
				form.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowReason(option)));
				form.CloseElement();
				form.AddMarkupContent(107, "\n                                        ");
				form.OpenElement(108, "label");
				form.AddAttribute(109, "class", "form-check-label");
				form.AddAttribute(110, "for", option.key);
				form.AddContent(111, option.value);
				form.CloseElement();
				form.CloseElement();
			}

			if (showDeclineReason)
			{
				// The reason box appears only after the base class sets showDeclineReason, which
				// ShowReason may do depending on the option.
				form.OpenComponent<InputText>(112);
				form.AddComponentParameter(113, "class", "form-control");
				form.AddComponentParameter(114, "id", "tbxReason");
				// InputText does not declare class, id or maxlength as parameters, so they are
				// passed through as extra attributes onto the rendered input element.
				form.AddComponentParameter(115, "maxlength", "100");
				form.AddComponentParameter(116, "Value", AcceptPolicyProcessingOption.DeclineReason);
				// Value, ValueChanged and ValueExpression together form a two-way binding on
				// DeclineReason. ValueExpression is required by InputText to identify the bound
				// field to the EditContext.
				form.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<string>(this, (string reason) => { AcceptPolicyProcessingOption.DeclineReason = reason; }));
				form.AddComponentParameter(118, "ValueExpression", (Expression<Func<string>>)(() => AcceptPolicyProcessingOption.DeclineReason));
				form.CloseComponent();
			}

			form.CloseElement();
			form.AddMarkupContent(119, "\n                            ");
			// This submit button sits inside the EditForm, so clicking it triggers the form's
			// OnSubmit handler.
			form.AddMarkupContent(120, "<div class=\"modal-footer\"><button type=\"submit\" class=\"btn btn-secondary\" aria-label=\"Submit and log out\">Submit and log out</button></div>");

			form.CloseElement();
			form.CloseElement();
			form.CloseElement();
			form.AddMarkupContent(121, "\n                <div class=\"modal-backdrop fade show\"></div>");
		}

		/// <summary>
		/// Informs the user that the chosen option leads to a redated policy. The only control is a
		/// button wired to HandleRedate, so this modal offers no close path other than that
		/// handler.
		/// </summary>
		private void RenderRedateModal(RenderTreeBuilder builder)
		{
			builder.OpenElement(122, "div");
			builder.AddAttribute(123, "class", "modal fade show");
			builder.AddAttribute(124, "tabindex", "-1");
			builder.AddAttribute(125, "role", "dialog");
			builder.AddAttribute(126, "style", "display:block; overflow-y: auto;");
			builder.AddAttribute(127, "aria-modal", "true");
			builder.OpenElement(128, "div");
			builder.AddAttribute(129, "class", "modal-dialog modal-dialog-centered");
			builder.AddAttribute(130, "role", "document");
			builder.OpenElement(131, "div");
			builder.AddAttribute(132, "class", "modal-content");
			builder.AddMarkupContent(133, "<div class=\"modal-header\"><h2 class=\"modal-title\">\n                                Important Message\n                            </h2></div>\n                        ");
			builder.AddMarkupContent(134, "<div class=\"modal-body\"><p class=\"fs-4\">The option you chose requires us to redate and reissue your policy. We will notify you via email when a new policy has been issued.</p></div>\n                        ");

			builder.OpenElement(135, "div");
			builder.AddAttribute(136, "class", "modal-footer");
			builder.OpenElement(137, "button");
			builder.AddAttribute(138, "type", "button");
			builder.AddAttribute(139, "class", "btn btn-secondary");
			// HandleRedate is passed as a method group, and the re-render after the callback uses
			// the same receiver rule as the other buttons.
			builder.AddAttribute(140, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRedate));
			builder.AddAttribute(141, "aria-label", "LOGOUT");
			builder.AddContent(142, "LOGOUT");
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(143, "\n            <div class=\"modal-backdrop fade show\"></div>");
		}
	}
}
