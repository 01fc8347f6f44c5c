/*
 * Renders a static style-guide page at /instyle that shows the site's styled elements: headers,
 * copy-to-clipboard, theme colours, buttons, headings, form controls, alerts, tooltips, popovers,
 * icons, an accordion, a modal, a table and several app components. BuildRenderTree writes the
 * whole page in one pass, mostly as raw markup blocks, and opens real components only where
 * parameters or behaviour are needed. Tooltips, popovers, collapse and the demo modal are driven
 * by Bootstrap data-bs-* attributes in the markup, not by C# handlers. The one piece of shared
 * state is the captured LSConnectModal reference, which is filled in during rendering and read
 * later by the Open Modal button's click handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using My.AppMain.Components;

namespace My.AppMain.Pages.Admin;

/// <summary>
/// Blazor route matching ignores case, so /InStyle also reaches this page.
/// </summary>
[Route("/instyle")]
public class InStyle : IndexBase
{
  /// <summary>
  /// Reference to the LSConnectModal rendered near the end of the page. It stays null until the
  /// page has rendered once and the reference capture has run, so it must not be read during the
  /// first build of the tree.
  /// </summary>
  private LSConnectModal LSConnectModal { get; set; }

  /// <summary>
  /// Passed unchanged as the RegistrationLink parameter to both cards at the bottom of the page.
  /// Being a compile-time constant, both cards always receive the same value.
  /// </summary>
  private const string RegistrationLink =
    "\nhttps://dev-link.cymetia.com/registration/00000000-0000-0000-0000-000000000000/step2?utm_source=mysbli&utm_medium=page&utm_campaign=thank_you&data=Q2xpZW50SUQ9MzkzMDkyOTYwMSZBZ2VuY3lJRD0mRmlyc3ROYW1lPUpvaG4mTGFzdE5hbWU9V2ljayZFbWFpbD1qY3VzaG1hbkBzYmxpLmNvbSZDZW50cmlhbj1GYWxzZQ==";

  /// <summary>
  /// Builds the page as one flat list of frames. Each sequence number is a fixed literal tied to
  /// its source position, and the renderer matches frames between renders by these numbers, so they
  /// must stay unique and increasing in this method. When adding or removing content, renumber the
  /// later calls rather than reusing a number for different content. Numbers inside the
  /// RenderFragment lambdas belong to their own nested builder and do not clash with the outer
  /// ones.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    // AddMarkupContent inserts raw HTML as one opaque frame. It is neither encoded nor parsed for
    // components or event handlers, so anything interactive on this page is built with OpenElement
    // or OpenComponent instead.
    builder.AddMarkupContent(0, "<h1 class=\"mb-3\">InStyle <span class=\"text-muted\">The site's custom styled elements</span></h1>\n");

    // Regular header: PageTitle is a plain string, while Title and Description are RenderFragments
    // whose lambdas write text into the child builder they are handed.
    builder.OpenComponent<PageGnome>(1);
    builder.AddComponentParameter(2, "PageTitle", "In Style");
    // The explicit RenderFragment cast gives the lambda a delegate type. A bare lambda has no type
    // of its own, so AddAttribute could not take it as an argument without the cast.
    builder.AddAttribute(3, "Title", (RenderFragment)(title => title.AddContent(4, "PageGnome Regular Page")));
    builder.AddAttribute(5, "Description", (RenderFragment)(description => description.AddContent(6, "Header brought to you by PageGnome")));
    builder.CloseComponent();
    builder.AddMarkupContent(7, "\n\n\n");

    // Wizard-style header: PageTitle and Description are omitted and WizardPrefix and WizardSuffix
    // are supplied instead. "Step 1" and "of 4" are literal text here, not values the page
    // computes.
    builder.OpenComponent<PageGnome>(8);
    builder.AddAttribute(9, "Title", (RenderFragment)(title => title.AddContent(10, "PageGnome Wizard")));
    builder.AddAttribute(11, "WizardPrefix", (RenderFragment)(prefix => prefix.AddContent(12, "Wizard h2 Step 1")));
    builder.AddAttribute(13, "WizardSuffix", (RenderFragment)(suffix => suffix.AddContent(14, "of 4: Test of wizard styles")));
    builder.CloseComponent();
    builder.AddMarkupContent(15, "\n\n");

    builder.AddMarkupContent(16, "<h2>Copy to Clipboard</h2>\n");
    builder.OpenElement(17, "div");
    builder.AddAttribute(18, "class", "mb-2");
    // The span's id is the same string that Copy2Clipboard receives as For just below, so renaming
    // one requires renaming the other.
    builder.AddMarkupContent(19, "<span id=\"span2copy\" class=\"me-2\">Text in a span</span>");
    // Opened as a component because markup content cannot host components. Its only parameter is
    // the target element id.
    builder.OpenComponent<Copy2Clipboard>(20);
    builder.AddComponentParameter(21, "For", "span2copy");
    builder.CloseComponent();
    builder.CloseElement();
    builder.AddMarkupContent(22, "\n");
    builder.OpenElement(23, "div");
    builder.AddAttribute(24, "class", "mb-4 row flex ");
    // The input's id, input2copy, is the string that the second Copy2Clipboard receives as For.
    builder.AddMarkupContent(25, "<div class=\"col-6\"><input type=\"text\" class=\"form-control\" id=\"input2copy\" value=\"Text in an input\"></div>\n\t");
    builder.OpenElement(26, "div");
    builder.AddAttribute(27, "class", "col-1 align-self-center");
    builder.OpenComponent<Copy2Clipboard>(28);
    builder.AddComponentParameter(29, "For", "input2copy");
    builder.CloseComponent();
    builder.CloseElement();
    builder.CloseElement();
    builder.AddMarkupContent(30, "\n\n");

    builder.AddMarkupContent(31, "<h2>Color Theme</h2>\n");
    // Colour swatches use Bootstrap's bg-* classes, so they follow whatever the site's theme sets
    // for primary, secondary, success and danger.
    builder.AddMarkupContent(32, "<div class=\"row\"><div class=\"col-md-4\"><div class=\"p-3 mb-3 bg-primary text-white\">Primary</div></div>\n\t<div class=\"col-md-4\"><div class=\"p-3 mb-3 bg-secondary text-white\">Secondary</div></div>\n\t<div class=\"col-md-4\"><div class=\"p-3 mb-3 bg-success text-white\">Success</div></div>\n\t<div class=\"col-md-4\"><div class=\"p-3 mb-3 bg-danger text-white\">Danger</div></div></div>\n\n");

    builder.AddMarkupContent(33, "<h2>Buttons</h2>\n");
    builder.AddMarkupContent(34, "<div class=\"mb-1\"><button type=\"button\" class=\"btn btn-primary\">Primary</button>\n\t<button type=\"button\" class=\"btn btn-secondary\">Secondary</button>\n\t<button type=\"button\" class=\"btn btn-success\">Success</button>\n\t<button type=\"button\" class=\"btn btn-danger\">Danger</button>\n\t<button type=\"button\" class=\"btn btn-link\">Link</button></div>\n");
    builder.AddMarkupContent(35, "<div class=\"mb-3\"><button type=\"button\" class=\"btn btn-outline-primary\">Primary</button>\n\t<button type=\"button\" class=\"btn btn-outline-secondary\">Secondary</button>\n\t<button type=\"button\" class=\"btn btn-outline-success\">Success</button>\n\t<button type=\"button\" class=\"btn btn-outline-danger\">Danger</button></div>\n\n");

    builder.AddMarkupContent(36, "<h2>Headings</h2>\n");
    builder.AddMarkupContent(37, "<h1>h1. Bootstrap heading</h1>\n");
    builder.AddMarkupContent(38, "<h2>h2. Bootstrap heading</h2>\n");
    builder.AddMarkupContent(39, "<h3>h3. Bootstrap heading</h3>\n");
    builder.AddMarkupContent(40, "<h4>h4. Bootstrap heading</h4>\n");
    builder.AddMarkupContent(41, "<h5>h5. Bootstrap heading</h5>\n");
    builder.AddMarkupContent(42, "<h6>h6. Bootstrap heading</h6>\n\n\n");
    // The name attribute makes this heading an in-page anchor, reachable as
    // #life-insurance-questions.
    builder.AddMarkupContent(43, "<h2><a name=\"life-insurance-questions\" class=\"header-anchor\">h2. hyperlink</a></h2>\n\n");

    builder.AddMarkupContent(44, "<h2 class=\"pt-3\">Form Inputs</h2>\n");
    // Writes the custom wizard and next tags directly in markup, using the same prefix/suffix text
    // pattern that the second PageGnome receives as parameters.
    builder.AddMarkupContent(45, "<h2><wizard>Wizard h2 Step 1 <next>of 4: This is where you're at</next></wizard></h2>\n");
    builder.AddMarkupContent(46, "<div><label for=\"Input1\" class=\"form-label\">*Input Label</label>\n\t<input type=\"text\" class=\"form-control\" id=\"Input1\"></div>\n");
    builder.OpenElement(47, "div");
    builder.AddMarkupContent(48, "<label for=\"Select1\" class=\"form-label\">*Select Label</label>\n\t");
    // The select is built frame by frame rather than as markup. The first option has no value
    // attribute, so per HTML its text is the submitted value. The others submit a language name
    // (English, French, German) while showing different text (One, Uno, Eins).
    builder.OpenElement(49, "select");
    builder.AddAttribute(50, "class", "form-select");
    builder.AddAttribute(51, "id", "Select1");
    builder.OpenElement(52, "option");
    builder.AddContent(53, "-- select one --");
    builder.CloseElement();
    builder.AddMarkupContent(54, "\n\t\t");
    builder.OpenElement(55, "option");
    builder.AddAttribute(56, "value", "English");
    builder.AddContent(57, "One");
    builder.CloseElement();
    builder.AddMarkupContent(58, "\n\t\t");
    builder.OpenElement(59, "option");
    builder.AddAttribute(60, "value", "French");
    builder.AddContent(61, "Uno");
    builder.CloseElement();
    builder.AddMarkupContent(62, "\n\t\t");
    builder.OpenElement(63, "option");
    builder.AddAttribute(64, "value", "German");
    builder.AddContent(65, "Eins");
    builder.CloseElement();
    builder.CloseElement();
    builder.CloseElement();
    builder.AddMarkupContent(66, "\n");
    // The invalid class and the validation-message div reproduce the look of a failed field
    // without any form or validator running.
    builder.AddMarkupContent(67, "<div class=\"mt-3\"><input type=\"text\" class=\"form-control invalid\">\n\t<div class=\"validation-message\">Input Has Failed</div></div>\n");
    // The two radios share the name flexRadioDefault, so selecting one clears the other. The
    // checkboxes are independent, and the second starts checked.
    builder.AddMarkupContent(68, "<div class=\"mt-3\"><div class=\"col-6 form-check\"><input class=\"form-check-input\" type=\"radio\" name=\"flexRadioDefault\" id=\"flexRadioDefault1\">\n\t\t<label class=\"form-check-label\" for=\"flexRadioDefault1\">\n\t\t\tOption 1\n\t\t</label></div>\n\t<div class=\"col-6 form-check\"><input class=\"form-check-input\" type=\"radio\" name=\"flexRadioDefault\" id=\"flexRadioDefault2\">\n\t\t<label class=\"form-check-label\" for=\"flexRadioDefault2\">\n\t\t\tOption 2\n\t\t</label></div>\n\t<div class=\"col-6 form-check\"><input class=\"form-check-input\" type=\"checkbox\" value id=\"flexCheckDefault\">\n\t\t<label class=\"form-check-label\" for=\"flexCheckDefault\">\n\t\t\tDefault checkbox\n\t\t</label></div>\n\t<div class=\"col-6 form-check\"><input class=\"form-check-input\" type=\"checkbox\" value id=\"flexCheckChecked\" checked>\n\t\t<label class=\"form-check-label\" for=\"flexCheckChecked\">\n\t\t\tChecked checkbox\n\t\t</label></div></div>\n");
    // form-switch draws these checkboxes as toggles. No handlers or bindings are attached, so the
    // page code never reads their state.
    builder.AddMarkupContent(69, "<div class=\"d-flex justify-content-between\"><div class=\"form-check form-switch\"><input class=\"form-check-input\" type=\"checkbox\" role=\"checkbox\" id=\"chkCollaborationEnabled\">\n        <label class=\"form-check-label\" for=\"chkCollaborationEnabled\">Enable Collaboration</label></div>\n    <div class=\"form-check form-switch\"><input class=\"form-check-input\" type=\"checkbox\" role=\"checkbox\" id=\"chkImmediateRelease\">\n        <label class=\"form-check-label\" for=\"chkImmediateRelease\">Enable Urgent Sharing</label></div></div>\n\n");

    builder.AddMarkupContent(70, "<h2 class=\"pt-3\">Alerts</h2>\n");
    builder.AddMarkupContent(71, "<div class=\"alert alert-primary\" role=\"alert\">\n\tA simple success alert—check it out!\n</div>\n");
    builder.AddMarkupContent(72, "<div class=\"alert alert-secondary\" role=\"alert\">\n\tA simple success alert—check it out!\n</div>\n");
    builder.AddMarkupContent(73, "<div class=\"alert alert-success\" role=\"alert\">\n\tA simple success alert—check it out!\n</div>\n");
    builder.AddMarkupContent(74, "<div class=\"alert alert-danger\" role=\"alert\">\n\tA simple danger alert—check it out!\n</div>\n\n");

    builder.AddMarkupContent(75, "<h2 class=\"pt-3\">Tooltips</h2>\n");
    // Bootstrap tooltips are opt-in: these data-bs-toggle and data-bs-placement attributes only
    // take effect once Bootstrap's tooltip script is initialised on the elements.
    builder.AddMarkupContent(76, "<div class=\"mb-2\"><button type=\"button\" class=\"btn btn-outline-secondary\" data-bs-toggle=\"tooltip\" data-bs-placement=\"top\" title=\"Tooltip on top\">\n\t\tTooltip on top\n\t</button>\n\t<button type=\"button\" class=\"btn btn-outline-secondary\" data-bs-toggle=\"tooltip\" data-bs-placement=\"right\" title=\"Tooltip on right\">\n\t\tTooltip on right\n\t</button>\n\t<button type=\"button\" class=\"btn btn-outline-secondary\" data-bs-toggle=\"tooltip\" data-bs-placement=\"bottom\" title=\"Tooltip on bottom\">\n\t\tTooltip on bottom\n\t</button>\n\t<button type=\"button\" class=\"btn btn-outline-secondary\" data-bs-toggle=\"tooltip\" data-bs-placement=\"left\" title=\"Tooltip on left\">\n\t\tTooltip on left\n\t</button></div>\n\n");

    builder.AddMarkupContent(77, "<h2 class=\"pt-3\">Popover</h2>\n");
    // Rendered with no parameters and no child content, directly before the popover buttons.
    builder.OpenComponent<BSPopper>(78);
    builder.CloseComponent();
    builder.AddMarkupContent(79, "\n");
    // data-bs-trigger="hover" opens this popover on hover. The buttons in the next block set no
    // trigger, so Bootstrap's default click trigger applies to them. data-bs-container="body"
    // attaches each popover to the body element rather than next to its button.
    builder.AddMarkupContent(80, "<div class=\"mb-3\"><button type=\"button\" class=\"btn btn-outline-primary\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-trigger=\"hover\" data-bs-placement=\"auto\" data-bs-content=\"Auto popover\">\n\t\tPopover on hover\n\t</button></div>\n");
    builder.AddMarkupContent(81, "<div class=\"mb-5\"><button type=\"button\" class=\"btn btn-outline-primary\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-placement=\"top\" data-bs-content=\"Top popover\">\n\t\tPopover on top\n\t</button>\n\t<button type=\"button\" class=\"btn btn-outline-primary\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-placement=\"right\" data-bs-content=\"Right popover\">\n\t\tPopover on right\n\t</button>\n\t<button type=\"button\" class=\"btn btn-outline-primary\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-placement=\"bottom\" data-bs-content=\"Bottom popover\">\n\t\tPopover on bottom\n\t</button>\n\t<button type=\"button\" class=\"btn btn-outline-primary\" data-bs-container=\"body\" data-bs-toggle=\"popover\" data-bs-placement=\"left\" data-bs-content=\"Left popover\">\n\t\tPopover on left\n\t</button></div>\n\n");

    builder.AddMarkupContent(82, "<h2 class=\"pt-3\">Custom SVG Icons</h2>\n");
    // The svg-* classes supply the icon images, and the width and height are set inline on each
    // element.
    builder.AddMarkupContent(83, "<div class=\"d-flex flex-row mb-2\"><i class=\"svg svg-chevron-down\" style=\"width: 25px; height:25px;\"></i>\n\t<i class=\"svg svg-chevron-up ms-2\" style=\"width: 25px; height:25px;\"></i>\n\t<i class=\"svg svg-logout ms-2\" style=\"width: 25px; height:25px;\"></i>\n\t<i class=\"svg svg-menu ms-2\" style=\"width: 25px; height:25px;\"></i></div>\n");
    builder.AddMarkupContent(84, "<button class=\"btn btn-primary\">Copy<i class=\"svg svg-copy-to-clipboard ms-2\" style=\"display:inline-block;width:18px;height:18px;\"></i></button>\n\n");
    builder.AddMarkupContent(85, "<p class=\"small\">\n\tThis is small text for legalese.  Can use class=\"small\" or the &lt;small&gt; tag.\n</p>\n");

    // Each item's data-bs-parent points at #accordionExample, so Bootstrap collapses the other
    // items when one opens. Only item #1 starts open, through its show class and
    // aria-expanded="true". The other items start collapsed.
    builder.AddMarkupContent(86, "<div class=\"accordion mt-3\" id=\"accordionExample\"><div class=\"accordion-item\"><h2 class=\"accordion-header\" id=\"headingOne\"><button class=\"accordion-button\" type=\"button\" data-bs-toggle=\"collapse\" data-bs-target=\"#collapseOne\" aria-expanded=\"true\" aria-controls=\"collapseOne\">\n\t\t\t\tAccordion Item #1\n\t\t\t</button></h2>\n\t\t<div id=\"collapseOne\" class=\"accordion-collapse collapse show\" aria-labelledby=\"headingOne\" data-bs-parent=\"#accordionExample\"><div class=\"accordion-body\"><strong>This is the first item's accordion body.</strong> It is shown by default, until the collapse plugin adds the appropriate classes that we use to style each element. These classes control the overall appearance, as well as the showing and hiding via CSS transitions. You can modify any of this with custom CSS or overriding our default variables. It's also worth noting that just about any HTML can go within the <code>.accordion-body</code>, though the transition does limit overflow.\n\t\t\t</div></div></div>\n\n\t<div class=\"accordion-item\"><h2 class=\"accordion-header\" id=\"headingTwo\"><button class=\"accordion-button collapsed\" type=\"button\" data-bs-toggle=\"collapse\" data-bs-target=\"#collapseTwo\" aria-expanded=\"false\" aria-controls=\"collapseTwo\">\n\t\t\t\tAccordion Item #2\n\t\t\t</button></h2>\n\t\t<div id=\"collapseTwo\" class=\"accordion-collapse collapse\" aria-labelledby=\"headingTwo\" data-bs-parent=\"#accordionExample\"><div class=\"accordion-body\"><strong>This is the second item's accordion body.</strong> It is hidden by default, until the collapse plugin adds the appropriate classes that we use to style each element. These classes control the overall appearance, as well as the showing and hiding via CSS transitions. You can modify any of this with custom CSS or overriding our default variables. It's also worth noting that just about any HTML can go within the <code>.accordion-body</code>, though the transition does limit overflow.\n\t\t\t</div></div></div>\n\t<div class=\"accordion-item\"><h2 class=\"accordion-header\" id=\"headingThree\"><button class=\"accordion-button collapsed\" type=\"button\" data-bs-toggle=\"collapse\" data-bs-target=\"#collapseThree\" aria-expanded=\"false\" aria-controls=\"collapseThree\">\n\t\t\t\tAccordion Item #3\n\t\t\t</button></h2>\n\t\t<div id=\"collapseThree\" class=\"accordion-collapse collapse\" aria-labelledby=\"headingThree\" data-bs-parent=\"#accordionExample\"><div class=\"accordion-body\"><strong>This is the third item's accordion body.</strong> It is hidden by default, until the collapse plugin adds the appropriate classes that we use to style each element. These classes control the overall appearance, as well as the showing and hiding via CSS transitions. You can modify any of this with custom CSS or overriding our default variables. It's also worth noting that just about any HTML can go within the <code>.accordion-body</code>, though the transition does limit overflow.\n\t\t\t</div></div></div></div>\n\n\n");

    // data-bs-target must match the id of the modal in the next markup block (exampleModalLive).
    // Otherwise the button opens nothing.
    builder.AddMarkupContent(87, "<button type=\"button\" class=\"btn btn-primary\" data-bs-toggle=\"modal\" data-bs-target=\"#exampleModalLive\">\n\tLaunch demo modal\n</button>\n\n\n");
    // The modal starts hidden through the fade class and display: none. Both the close button and
    // Close dismiss it through data-bs-dismiss. Save changes has no handler attached.
    builder.AddMarkupContent(88, "<div class=\"modal fade\" id=\"exampleModalLive\" tabindex=\"-1\" aria-labelledby=\"exampleModalLiveLabel\" aria-hidden=\"true\" style=\"display: none;\"><div class=\"modal-dialog\"><div class=\"modal-content\"><div class=\"modal-header\"><h2 class=\"modal-title\" id=\"exampleModalLiveLabel\">Modal title</h2>\n\t\t\t\t<button type=\"button\" class=\"btn-close\" data-bs-dismiss=\"modal\" aria-label=\"Close\"></button></div>\n\t\t\t<div class=\"modal-body\"><p>Woohoo, you're reading this text in a modal!</p></div>\n\t\t\t<div class=\"modal-footer\"><button type=\"button\" class=\"btn btn-secondary\" data-bs-dismiss=\"modal\">Close</button>\n\t\t\t\t<button type=\"button\" class=\"btn btn-primary\">Save changes</button></div></div></div></div>\n\n\n");

    // Rows carry cursor-pointer for the hover look only. No click handlers are attached to the
    // table.
    builder.AddMarkupContent(89, "<table class=\"table table-hover\"><thead><tr><th>Name</th>\n\t\t\t<th>Username</th>\n\t\t\t<th>Status</th>\n\t\t\t<th>Email</th>\n\t\t\t<th>Centrian?</th></tr></thead>\n\t<tbody><tr class=\"cursor-pointer\"><td>Amy</td>\n\t\t\t<td>AmyBuzz</td>\n\t\t\t<td>Active</td>\n\t\t\t<td>amy@company.example</td>\n\t\t\t<td>N</td></tr>\n\t\t<tr class=\"cursor-pointer\"><td>Danny Name</td>\n\t\t\t<td>DannyNoBuzz</td>\n\t\t\t<td>NEW</td>\n\t\t\t<td>Danny@company.example</td>\n\t\t\t<td>Y</td></tr>\n\t\t<tr class=\"cursor-pointer\"><td>Elvis Name</td>\n\t\t\t<td>ElvisNoBuzz</td>\n\t\t\t<td>ACTIVE</td>\n\t\t\t<td>Elvis@company.example</td>\n\t\t\t<td>N</td></tr>\n\t\t<tr class=\"cursor-pointer\"><td>Frank Name</td>\n\t\t\t<td>FrankNoBuzz</td>\n\t\t\t<td>RESET</td>\n\t\t\t<td>Frank@company.example</td>\n\t\t\t<td>N</td></tr>\n\t\t<tr class=\"cursor-pointer\"><td>Questlove</td>\n\t\t\t<td>QuestBuzz</td>\n\t\t\t<td>NEW</td>\n\t\t\t<td>no@yes.example</td>\n\t\t\t<td>Y</td></tr></tbody></table>\n\n");

    builder.AddMarkupContent(90, "<h2 class=\"pt-3\">QuadeTo Submit Button</h2>\n");
    // Rendered with ButtonText as its only parameter.
    builder.OpenComponent<QuadeToSubmit>(91);
    builder.AddComponentParameter(92, "ButtonText", "QuadeTo Submit Button");
    builder.CloseComponent();
    builder.AddMarkupContent(93, "\n\n");

    builder.AddMarkupContent(94, "<h2 class=\"pt-3\">LS Connect Modal</h2>\n");
    builder.OpenElement(95, "div");
    builder.AddAttribute(96, "class", "row");
    builder.OpenElement(97, "div");
    builder.AddAttribute(98, "class", "col-sm-4");
    builder.OpenElement(99, "button");
    builder.AddAttribute(100, "class", "btn btn-primary");
    // The lambda reads LSConnectModal when the button is clicked, not when the tree is built. By
    // that time the reference capture at sequence 105 has assigned the field. Passing this as the
    // receiver ties the callback to this page component.
    builder.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LSConnectModal.Open()));
    builder.AddContent(102, "Open Modal");
    builder.CloseElement();
    builder.CloseElement();
    builder.CloseElement();
    builder.AddMarkupContent(103, "\n");
    // Rendered after its button in the tree. The button's handler only needs the reference to
    // exist by the time of the click, not during the build.
    builder.OpenComponent<LSConnectModal>(104);
    // The capture action receives the component as object, so the cast is required before it can
    // be stored in the typed property.
    builder.AddComponentReferenceCapture(105, modal => LSConnectModal = (My.AppMain.Components.LSConnectModal)modal);
    builder.CloseComponent();
    builder.AddMarkupContent(106, "\n");

    // Two cards share the same registration link and differ only in ContentVersion (0, then 1), so
    // both content variants appear side by side.
    builder.OpenComponent<CymeTiaCard>(107);
    builder.AddComponentParameter(108, "ContentVersion", 0);
    builder.AddComponentParameter(109, "RegistrationLink", RegistrationLink);
    builder.CloseComponent();
    builder.AddMarkupContent(110, "\n");
    builder.OpenComponent<CymeTiaCard>(111);
    builder.AddComponentParameter(112, "ContentVersion", 1);
    builder.AddComponentParameter(113, "RegistrationLink", RegistrationLink);
    builder.CloseComponent();
  }
}
