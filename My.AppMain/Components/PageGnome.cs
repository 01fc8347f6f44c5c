/*
 * Builds a page's heading block from optional settings. The browser title, custom header, title,
 * description and sub-navigation go inside one outer div, and the wizard step line, error and
 * success alerts and a waiting overlay follow after it. Most parts render only when their value is
 * set, so a page shows just the pieces it fills in. Title, description and both alerts switch
 * layout on GlobalVariables.CurrentProject: for MyCI they sit in full-width bg-primaryLight bands
 * with a page-container, and otherwise they appear as plain headings or alerts. The nullable
 * directive turns off nullable warnings for the whole file and is restored at its end.
 */
#nullable disable
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace My.AppMain.Components;

public class PageGnome : PageGnomeBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Each sequence number is a fixed constant per call site and distinct across branches, so
        // the renderer can match elements between renders. New elements need new unused numbers
        // rather than renumbering by position.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "mb-5");
        // PageTitle is the only value tested for empty as well as null. An empty string skips the
        // PageTitle component, so this component then sets no document title.
        if(!string.IsNullOrEmpty(PageTitle)) {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(2);
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(4, PageTitle);
            }))
            ;
            __builder.CloseComponent();
        }
        // CustomHeader is checked only against null and wrapped in the same band and container
        // classes the MyCI title uses, so it renders in that band whatever the project.
        if(CustomHeader != null) {
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "pagegnome-header bg-primaryLight");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "page-container");
            __builder.OpenElement(9, "div");
            __builder.AddContent(10, CustomHeader);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        // Title, Description and the alerts all read GlobalVariables.CurrentProject, so
        // GlobalVariables must be set whenever any of them renders. An empty Title still passes
        // the null check and yields an empty h1.
        if(Title != null) {
            // With Title "Orders" and project MyCI, the text lands in an h1 nested in three divs
            // (band, page-container, flex row). For any other project it is a bare h1 whose class
            // comes from TitleMarginBottom.
            if(this.GlobalVariables.CurrentProject == My.Shared.Infrastructure.WasmProject.MyCI) {
                __builder.OpenElement(11, "div");
                __builder.AddAttribute(12, "class", "pagegnome-header bg-primaryLight");
                __builder.OpenElement(13, "div");
                __builder.AddAttribute(14, "class", "page-container");
                __builder.OpenElement(15, "div");
                __builder.AddAttribute(16, "class", "d-flex flex-wrap mx-auto pt-5 pb-4");
                __builder.OpenElement(17, "h1");
                __builder.AddAttribute(18, "class", "text-primary fw-bolder w-100");
                __builder.AddContent(19, Title);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            } else {
                __builder.OpenElement(20, "h1");
                __builder.AddAttribute(21, "class", TitleMarginBottom);
                __builder.AddContent(22, Title);
                __builder.CloseElement();
            }
        }
        if(Description != null) {
            // The MyCI description band carries mt-n4, a negative top margin that pulls it up
            // toward the band before it. The other branch renders the description as an h2
            // instead.
            if(this.GlobalVariables.CurrentProject == My.Shared.Infrastructure.WasmProject.MyCI) {
                __builder.OpenElement(23, "div");
                __builder.AddAttribute(24, "class", "pagegnome-header bg-primaryLight mt-n4");
                __builder.OpenElement(25, "div");
                __builder.AddAttribute(26, "class", "page-container");
                __builder.OpenElement(27, "div");
                __builder.AddAttribute(28, "class", "d-flex flex-wrap mx-auto py-2");
                __builder.OpenElement(29, "div");
                __builder.AddAttribute(30, "class", "mb-2 text-primary");
                __builder.AddContent(31, Description);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            } else {
                __builder.OpenElement(32, "h2");
                __builder.AddAttribute(33, "class", "mb-4");
                __builder.AddContent(34, Description);
                __builder.CloseElement();
            }
        }
        // SubMenu content becomes the direct children of a ul with nav classes, and
        // overflow-x-auto lets a wide menu scroll sideways.
        if(SubMenu != null) {
            __builder.OpenElement(35, "div");
            __builder.AddAttribute(36, "class", "bg-primaryLight subnav mx-auto pt-3");
            __builder.OpenElement(37, "div");
            __builder.AddAttribute(38, "class", "page-container");
            __builder.OpenElement(39, "ul");
            __builder.AddAttribute(40, "class", "nav navbar-expand overflow-x-auto");
            __builder.AddContent(41, SubMenu);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        // This closes the outer mb-5 div, so the wizard line, alerts and overlay below sit outside
        // it and below its bottom margin.
        __builder.CloseElement();
        // With WizardPrefix "Step", WizardCurrentStep 2 and WizardSuffix "of 3", the h2 reads
        // "Step 2 of 3", with the suffix inside a next element within the wizard element.
        if(WizardPrefix != null) {
            __builder.OpenElement(42, "div");
            __builder.AddAttribute(43, "class", "page-container");
            __builder.OpenElement(44, "h2");
            __builder.AddAttribute(45, "class", "mb-4");
            __builder.OpenElement(46, "wizard");
            __builder.AddContent(47, WizardPrefix);
            __builder.AddContent(48, " ");
            __builder.AddContent(49, WizardCurrentStep);
            __builder.AddContent(50, " ");
            __builder.OpenElement(51, "next");
            __builder.AddContent(52, WizardSuffix);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        // Error and success are independent flags, so both alerts can show at once, error first.
        // The MyCI branch only adds an inner page-container around the same two spans.
        if(DisplayError) {
            if(this.GlobalVariables.CurrentProject == My.Shared.Infrastructure.WasmProject.MyCI) {
                __builder.OpenElement(53, "div");
                __builder.AddAttribute(54, "class", "mb-4 alert alert-danger");
                __builder.OpenElement(55, "div");
                __builder.AddAttribute(56, "class", "page-container");
                __builder.OpenElement(57, "span");
                __builder.AddAttribute(58, "class", "fw-bold me-1");
                __builder.AddContent(59, ErrorTitle);
                __builder.CloseElement();
                __builder.OpenElement(60, "span");
                __builder.AddAttribute(61, "role", "alert");
                __builder.AddContent(62, ErrorDescription);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            } else {
                __builder.OpenElement(63, "div");
                __builder.AddAttribute(64, "class", "mb-4 alert alert-danger");
                __builder.OpenElement(65, "span");
                __builder.AddAttribute(66, "class", "fw-bold me-1");
                __builder.AddContent(67, ErrorTitle);
                __builder.CloseElement();
                __builder.OpenElement(68, "span");
                __builder.AddAttribute(69, "role", "alert");
                __builder.AddContent(70, ErrorDescription);
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
        if(DisplaySuccess) {
            // This mirrors the error alert with the success style, SuccessTitle and
            // SuccessDescription, including the same MyCI container difference.
            if(this.GlobalVariables.CurrentProject == My.Shared.Infrastructure.WasmProject.MyCI) {
                __builder.OpenElement(71, "div");
                __builder.AddAttribute(72, "class", "mb-4 alert alert-success");
                __builder.OpenElement(73, "div");
                __builder.AddAttribute(74, "class", "page-container");
                __builder.OpenElement(75, "span");
                __builder.AddAttribute(76, "class", "fw-bold me-1");
                __builder.AddContent(77, SuccessTitle);
                __builder.CloseElement();
                __builder.OpenElement(78, "span");
                __builder.AddAttribute(79, "role", "alert");
                __builder.AddContent(80, SuccessDescription);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            } else {
                __builder.OpenElement(81, "div");
                __builder.AddAttribute(82, "class", "mb-4 alert alert-success");
                __builder.OpenElement(83, "span");
                __builder.AddAttribute(84, "class", "fw-bold me-1");
                __builder.AddContent(85, SuccessTitle);
                __builder.CloseElement();
                __builder.OpenElement(86, "span");
                __builder.AddAttribute(87, "role", "alert");
                __builder.AddContent(88, SuccessDescription);
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
        // The overlay holds no bound values, so it is emitted as one static markup block. It comes
        // after everything else and appears whenever PageWaiting is true.
        if(PageWaiting) {
            __builder.AddMarkupContent(89, "<div class=\"waitingOverlay\"><div class=\"spinner\"><div class=\"spinner-border text-primary\" style=\"width: 5rem; height: 5rem;\"></div></div></div>");
        }
    }
}
#nullable restore
