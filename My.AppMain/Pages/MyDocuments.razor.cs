/*
 * Builds the authorized /my-documents page by hand, writing a Blazor render tree from state held
 * in MyDocumentBase: isLoading, Documents, docstyle, taxstyle, DocumentsStyle, TaxFormsStyle and
 * the captured Gnome and ErrorModalRef references. A PageGnome header comes first, and its title
 * and tab menu depend on GlobalVariables.CurrentProject. A page-container div follows with a
 * loading line, a no-documents message, or two sections of Documents filtered by Name as
 * "Documents" and "Tax Forms". Tabs or buttons call ToggleVisibility with "documents" or
 * "taxForms", and each row's download link calls GetPDFData with that row's item.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using My.Shared.Infrastructure;
using My.AppMain.Components;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components.Forms;
using BlazorApplicationInsights.Models.Interfaces;
using BlazorApplicationInsights;
using static My.Shared.Infrastructure.Utilities.ApiService;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace My.AppMain.Pages
{
	/// <summary>
	/// Only authenticated users can reach this route, so the page assumes a signed-in user whose
	/// documents the base class loads.
	/// </summary>
	[Authorize]
	[Route("/my-documents")]
	public class MyDocuments : MyDocumentBase
	{
		/// <summary>
		/// Sequence numbers are fixed literals so Blazor's diff can match frames between renders,
		/// and every OpenElement or OpenComponent must be paired with a Close call in the same
		/// branch.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The Main project puts the Documents and Tax Forms switch into PageGnome's SubMenu as
			// tabs, while every other project gets a plain title here and gets buttons inside the
			// content further down.
			if (GlobalVariables.CurrentProject == WasmProject.Main)
			{
				// These strings are captured by the click lambdas below and are the same values as
				// the id attributes of the two section divs.
				string document = "documents";
				string taxdocs = "taxForms";
				builder.OpenComponent<PageGnome>(0);
				builder.AddComponentParameter(1, "PageTitle", "My Documents and Tax Forms");
				builder.AddAttribute(2, "Title", (RenderFragment)(sub => sub.AddContent(3, " My Documents")));
				// The first tab starts with the "active" class, and data-bs-toggle marks both
				// links as Bootstrap tabs.
				builder.AddAttribute(4, "SubMenu", (RenderFragment)(sub =>
				{
					sub.OpenElement(5, "li");
					sub.AddAttribute(6, "class", "nav-item");
					sub.OpenElement(7, "a");
					sub.AddAttribute(8, "class", "nav-link active");
					sub.AddAttribute(9, "href", "javascript:void(0)");
					sub.AddAttribute(10, "data-bs-toggle", "tab");
					sub.AddAttribute(11, "aria-label", "Go to Life Insurance Documents section");
					// Creating the callback with this as receiver makes the component re-render
					// after ToggleVisibility runs, so the recomputed section styles take effect.
					sub.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleVisibility(document)));
					sub.AddContent(13, "Documents");
					sub.CloseElement();
					sub.CloseElement();
					sub.AddMarkupContent(14, "\n\t\t\t");
					sub.OpenElement(15, "li");
					sub.AddAttribute(16, "class", "nav-item");
					sub.OpenElement(17, "a");
					sub.AddAttribute(18, "class", "nav-link text-primary");
					sub.AddAttribute(19, "href", "javascript:void(0)");
					sub.AddAttribute(20, "data-bs-toggle", "tab");
					sub.AddAttribute(21, "aria-label", "Go to Tax forms section");
					sub.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleVisibility(taxdocs)));
					sub.AddContent(23, "Tax Forms");
					sub.CloseElement();
					sub.CloseElement();
				}));
				// Both header branches capture the PageGnome instance, so Gnome is set whichever
				// project is running, once the first render has happened.
				builder.AddComponentReferenceCapture(24, value => Gnome = (PageGnome)value);
				builder.CloseComponent();
			}
			else
			{
				// Outside Main the header has no SubMenu, and the title names both sections.
				builder.OpenComponent<PageGnome>(25);
				builder.AddComponentParameter(26, "PageTitle", "My Documents and Tax Forms");
				builder.AddAttribute(27, "Title", (RenderFragment)(sub => sub.AddContent(28, " My Documents and Tax Forms ")));
				builder.AddComponentReferenceCapture(29, value => Gnome = (PageGnome)value);
				builder.CloseComponent();
			}

			builder.OpenElement(30, "div");
			builder.AddAttribute(31, "class", "page-container");
			// isLoading is checked before the count so that an empty list during loading shows
			// "Loading..." rather than the no-documents message.
			if (isLoading)
			{
				builder.AddMarkupContent(32, "<p>Loading...</p>");
			}
			else if (Documents.Count == 0)
			{
				builder.OpenElement(33, "p");
				builder.AddContent(34, "You do not have any documents. If you believe this is in error, please contact customer service at ");
				builder.OpenElement(35, "a");
				// The tel: and mailto: hrefs are built from the raw ContactInfo values, which are
				// also shown as the link text.
				builder.AddAttribute(36, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);
				builder.AddContent(37, GlobalVariables.ContactInfo.CustomerServicePhone);
				builder.CloseElement();
				builder.AddContent(38, " ");
				builder.AddContent(39, GlobalVariables.ContactInfo.CustomerServiceHours);
				builder.AddContent(40, " or email ");
				builder.OpenElement(41, "a");
				builder.AddAttribute(42, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
				builder.AddContent(43, GlobalVariables.ContactInfo.CustomerServiceEmail);
				builder.CloseElement();
				builder.CloseElement();
			}
			else
			{
				string document = "documents";
				string taxdocs = "taxForms";
				// The button classes append docstyle and taxstyle so the base class can change
				// each button's look, for example to mark the selected section.
				if (GlobalVariables.CurrentProject != WasmProject.Main)
				{
					builder.OpenElement(44, "nav");
					builder.AddAttribute(45, "class", "mt-4 mb-5");
					builder.OpenElement(46, "button");
					builder.AddAttribute(47, "id", "doc");
					builder.AddAttribute(48, "class", "btn btn-outline-primary py-2 px-4 me-2 fw-bold fs-5 " + docstyle);
					builder.AddAttribute(49, "aria-label", "Go to Life Insurance Documents section");
					builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleVisibility(document)));
					builder.AddContent(51, "Documents");
					builder.CloseElement();
					builder.AddMarkupContent(52, "\n\t\t\t\t\t");
					builder.OpenElement(53, "button");
					builder.AddAttribute(54, "id", "tax");
					builder.AddAttribute(55, "class", "btn btn-outline-primary py-2 px-4 me-2 fw-bold fs-5 " + taxstyle);
					builder.AddAttribute(56, "aria-label", "Go to Tax forms section");
					builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleVisibility(taxdocs)));
					builder.AddContent(58, "Tax Forms");
					builder.CloseElement();
					builder.CloseElement();
				}

				// Both section divs are always rendered when documents exist, and only their
				// inline styles (DocumentsStyle, TaxFormsStyle) decide which one is visible, so
				// toggling changes styles rather than the tree.
				builder.OpenElement(59, "div");
				builder.AddAttribute(60, "id", "documents");
				builder.AddAttribute(61, "style", DocumentsStyle);
				builder.AddAttribute(62, "class", "row");
				// Only the Classic project adds section headings, each with an anchor id.
				if (GlobalVariables.CurrentProject == WasmProject.Classic)
				{
					builder.AddMarkupContent(63, "<h2 class=\"mb-3 mt-4\"><a id=\"life-insurance-documents\">Documents</a></h2>");
				}
				// The match on Name is exact and case-sensitive. With two items both named "Tax
				// Forms", this section shows its no-documents message while the tax section lists
				// both, and an item with any other Name appears in neither section.
				if (Documents.Count(o => o.Name == "Documents") > 0)
				{
					// Filtering into a list once gives the loop below a stable set of rows in the
					// order Documents holds them, with no sorting.
					List<UserDocuments> ex = Documents.Where(o => o.Name == "Documents").ToList();
					builder.OpenElement(64, "table");
					builder.AddAttribute(65, "class", "table");
					builder.AddMarkupContent(66, "<thead class=\"thead-dark\"><tr><th scope=\"col\">Year</th>\n\t\t\t\t\t\t\t<th scope=\"col\">Policy/Annuity #</th>\n\t\t\t\t\t\t\t<th scope=\"col\">Name</th>\n\t\t\t\t\t\t\t<th scope=\"col\">Date Created</th></tr></thead>\n\t\t\t\t\t");
					builder.OpenElement(67, "tbody");
					foreach (UserDocuments item in ex)
					{
						builder.OpenElement(68, "tr");
						builder.OpenElement(69, "th");
						builder.AddAttribute(70, "scope", "row");
						// The Year column comes from CreateDt, so it shows the year the document
						// was created.
						builder.AddContent(71, item.CreateDt.Year);
						builder.CloseElement();
						builder.AddMarkupContent(72, "\n\t\t\t\t\t\t\t\t");
						builder.OpenElement(73, "td");
						builder.AddContent(74, item.PolicyId);
						builder.CloseElement();
						builder.AddMarkupContent(75, "\n\t\t\t\t\t\t\t\t");
						builder.OpenElement(76, "td");
						builder.OpenElement(77, "div");
						builder.AddAttribute(78, "title", "Download");
						builder.AddAttribute(79, "style", "color:#0376ce; cursor:pointer !important");
						// Clicking anywhere in the name cell's div starts the download for this
						// row's item.
						builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetPDFData(item)));
						builder.OpenElement(81, "i");
						builder.AddAttribute(82, "class", "fa fa-download");
						builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetPDFData(item)));
						// Stopping propagation on the icon keeps a click on it from also reaching
						// the div's handler, which would otherwise call GetPDFData twice for one
						// click.
						builder.AddEventStopPropagationAttribute(173, "onclick", true);
						builder.AddAttribute(84, "aria-hidden", "true");
						builder.CloseElement();
						builder.AddContent(85, " ");
						builder.AddContent(86, item.Description);
						builder.CloseElement();
						builder.CloseElement();
						builder.AddMarkupContent(87, "\n\t\t\t\t\t\t\t\t");
						builder.OpenElement(88, "td");
						// ToShortDateString formats with the current culture, so the date layout
						// follows the user's culture settings.
						builder.AddContent(89, item.CreateDt.ToShortDateString());
						builder.CloseElement();
						builder.CloseElement();
					}
					builder.CloseElement();
					builder.CloseElement();
					builder.AddMarkupContent(90, "\n\t\t\t\t");
					builder.OpenElement(91, "div");
					builder.OpenElement(92, "p");
					builder.AddContent(93, "If the annual statement you require is not listed, please contact customer service at ");
					builder.OpenElement(94, "a");
					builder.AddAttribute(95, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.AddContent(96, GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.CloseElement();
					builder.AddContent(97, " ");
					builder.AddContent(98, GlobalVariables.ContactInfo.CustomerServiceHours);
					builder.AddContent(99, " or email ");
					builder.OpenElement(100, "a");
					builder.AddAttribute(101, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.AddContent(102, GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.CloseElement();
					builder.CloseElement();
					builder.AddMarkupContent(103, "\n\t\t\t\t\t");
					// The 60-day availability note appears only under the Documents table, not
					// under Tax Forms.
					builder.AddMarkupContent(104, "<p>If you selected to receive your policy electronically, it will be available on this page for up to 60 days from the 'Date Created'.</p>");
					builder.CloseElement();
				}
				else
				{
					builder.OpenElement(105, "p");
					builder.AddContent(106, "You do not have any documents. If you believe this is in error, please contact customer service at ");
					builder.OpenElement(107, "a");
					builder.AddAttribute(108, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.AddContent(109, GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.CloseElement();
					builder.AddContent(110, " ");
					builder.AddContent(111, GlobalVariables.ContactInfo.CustomerServiceHours);
					builder.AddContent(112, " or email ");
					builder.OpenElement(113, "a");
					builder.AddAttribute(114, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.AddContent(115, GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.CloseElement();
					builder.CloseElement();
				}
				builder.CloseElement();

				builder.AddMarkupContent(116, "\n\t\t");
				builder.OpenElement(117, "div");
				builder.AddAttribute(118, "id", "taxForms");
				builder.AddAttribute(119, "style", TaxFormsStyle);
				builder.AddAttribute(120, "class", "row");
				if (GlobalVariables.CurrentProject == WasmProject.Classic)
				{
					builder.AddMarkupContent(121, "<h2 class=\"mb-3 mt-4\"><a id=\"tax-forms\">Tax Forms</a></h2>");
				}
				// The tax section repeats the documents layout with three differences: the table
				// class is exec-table-1, the year cell is a td with scope row, and there is no
				// 60-day note.
				if (Documents.Count(o => o.Name == "Tax Forms") > 0)
				{
					List<UserDocuments> pd = Documents.Where(o => o.Name == "Tax Forms").ToList();
					builder.OpenElement(122, "table");
					builder.AddAttribute(123, "class", "exec-table-1");
					builder.AddMarkupContent(124, "<thead><tr><th scope=\"col\">Year</th>\n\t\t\t\t\t\t\t<th scope=\"col\">Policy/Annuity #</th>\n\t\t\t\t\t\t\t<th scope=\"col\">Name</th>\n\t\t\t\t\t\t\t<th scope=\"col\">Date Created</th></tr></thead>\n\t\t\t\t\t");
					builder.OpenElement(125, "tbody");
					foreach (UserDocuments item in pd)
					{
						builder.OpenElement(126, "tr");
						builder.OpenElement(127, "td");
						builder.AddAttribute(128, "scope", "row");
						builder.AddContent(129, item.CreateDt.Year);
						builder.CloseElement();
						builder.AddMarkupContent(130, "\n\t\t\t\t\t\t\t\t");
						builder.OpenElement(131, "td");
						builder.AddContent(132, item.PolicyId);
						builder.CloseElement();
						builder.AddMarkupContent(133, "\n\t\t\t\t\t\t\t\t");
						builder.OpenElement(134, "td");
						builder.OpenElement(135, "div");
						builder.AddAttribute(136, "title", "Download");
						builder.AddAttribute(137, "style", "color:#0376ce; cursor:pointer !important");
						builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetPDFData(item)));
						builder.OpenElement(139, "i");
						builder.AddAttribute(140, "class", "fa fa-download");
						builder.AddAttribute(141, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetPDFData(item)));
						builder.AddEventStopPropagationAttribute(174, "onclick", true);
						builder.AddAttribute(142, "aria-hidden", "true");
						builder.CloseElement();
						builder.AddContent(143, " ");
						builder.AddContent(144, item.Description);
						builder.CloseElement();
						builder.CloseElement();
						builder.AddMarkupContent(145, "\n\t\t\t\t\t\t\t\t");
						builder.OpenElement(146, "td");
						builder.AddContent(147, item.CreateDt.ToShortDateString());
						builder.CloseElement();
						builder.CloseElement();
					}
					builder.CloseElement();
					builder.CloseElement();
					builder.AddMarkupContent(148, "\n\t\t\t\t");
					builder.OpenElement(149, "div");
					builder.OpenElement(150, "p");
					builder.AddContent(151, "If the annual statement you require is not listed, please contact customer service at ");
					builder.OpenElement(152, "a");
					builder.AddAttribute(153, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.AddContent(154, GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.CloseElement();
					builder.AddContent(155, " ");
					builder.AddContent(156, GlobalVariables.ContactInfo.CustomerServiceHours);
					builder.AddContent(157, " or email ");
					builder.OpenElement(158, "a");
					builder.AddAttribute(159, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.AddContent(160, GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.CloseElement();
					builder.CloseElement();
					builder.CloseElement();
				}
				else
				{
					builder.OpenElement(161, "p");
					// This markup is static text with a leading newline and no user data.
					builder.AddMarkupContent(162, "\n\t\t\t\t\tYou do not have any tax documents. If you believe this is in error, please contact customer service at ");
					builder.OpenElement(163, "a");
					builder.AddAttribute(164, "href", "tel:" + GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.AddContent(165, GlobalVariables.ContactInfo.CustomerServicePhone);
					builder.CloseElement();
					builder.AddContent(166, " ");
					builder.AddContent(167, GlobalVariables.ContactInfo.CustomerServiceHours);
					builder.AddMarkupContent(168, " or\n\t\t\t\t\temail ");
					builder.OpenElement(169, "a");
					builder.AddAttribute(170, "href", "mailto:" + GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.AddContent(171, GlobalVariables.ContactInfo.CustomerServiceEmail);
					builder.CloseElement();
					builder.CloseElement();
				}
				builder.CloseElement();
			}

			// The FAQ banner is rendered for the Main project only, after the content and still
			// inside page-container.
			if (GlobalVariables.CurrentProject == WasmProject.Main)
			{
				builder.AddMarkupContent(172, "<div class=\"text-center my-5\"><h2><span class=\"fw-bolder text-primary\">Got Questions?</span> <span class=\"fw-normal dark-blue-shade\"> Visit our </span> <a href=\"faq\" aria-label=\"Frequently asked questions\" class=\"fw-semibold text-secondary\">frequently asked questions</a></h2></div>");
			}
			// The popup GetPDFData shows when a download fails.
			builder.OpenComponent<ErrorModal>(173);
			// ErrorModalRef is assigned only after this component has rendered, so it is available
			// to click handlers but not during the first render pass.
			builder.AddComponentReferenceCapture(174, value => ErrorModalRef = (ErrorModal)value);
			builder.CloseComponent();
			// This closes the page-container div, so the ErrorModal is nested inside it.
			builder.CloseElement();
		}
	}

}
