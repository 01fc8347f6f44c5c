/*
 * Renders a minimal fixed navigation bar that shows only the logo, centered in a flex row and
 * linked to the home page through GlobalVariables.ToRootDomainHref. It derives from OneNavBase but
 * overrides BuildRenderTree without calling the base version, so this markup is all it produces.
 * The tree is a nav, two nested divs and one anchor, with sequence numbers 0 to 10 and one
 * CloseElement per opened element.
 */
using My.AppMain;
using My.AppMain.Components;
using System.Security.Policy;
using Microsoft.AspNetCore.Components.Rendering;

namespace My.Norrivan.Shared
{
    public class SlimOneNav : OneNavBase
    {
        /// <summary>
        /// Inline SVG logo inserted raw by AddMarkupContent. It is not encoded, so it must stay
        /// well-formed. It is a separate copy of the logo constant in OneNavFooter, so editing one
        /// does not update the other.
        /// </summary>
        private const string LogoMarkup = "<svg class=\"logo\" viewBox=\"0 0 290 87\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\"><g stroke=\"none\" stroke-width=\"1\" fill-rule=\"evenodd\"><path d=\"M282.379,7.08 L282.379,5 L283.767,5 C284.476,5 285.231,5.154 285.231,5.986 C285.231,7.019 284.46,7.08 283.597,7.08 L282.379,7.08 Z M282.379,7.944 L283.551,7.944 L285.323,10.857 L286.464,10.857 L284.553,7.898 C285.539,7.774 286.294,7.25 286.294,6.048 C286.294,4.722 285.509,4.136 283.921,4.136 L281.362,4.136 L281.362,10.857 L282.379,10.857 L282.379,7.944 Z M278.865,7.482 C278.865,4.722 280.946,2.641 283.613,2.641 C286.249,2.641 288.329,4.722 288.329,7.482 C288.329,10.287 286.249,12.353 283.613,12.353 C280.946,12.353 278.865,10.287 278.865,7.482 Z M283.613,13.323 C286.787,13.323 289.501,10.857 289.501,7.482 C289.501,4.136 286.787,1.67 283.613,1.67 C280.406,1.67 277.693,4.136 277.693,7.482 C277.693,10.857 280.406,13.323 283.613,13.323 L283.613,13.323 Z\"></path>\n                        <path d=\"M67.902,85.891 L114.88,85.891 C145.665,85.395 155.877,73.243 155.877,62.827 C155.877,48.69 140.558,42.49 128.303,40.754 L128.303,40.506 C134.43,38.894 150.916,35.67 150.916,21.906 C150.916,2.562 121.154,2.066 112.984,2.066 L67.902,2.066 L67.902,5.166 C74.614,5.537 80.741,5.786 80.741,13.97 L80.741,73.987 C80.741,81.551 76.072,82.047 67.902,82.791 L67.902,85.891 Z M104.084,11.862 C104.231,9.01 104.376,5.786 111.817,5.786 C123.634,5.786 126.843,13.102 126.843,21.782 C126.843,34.43 123.634,39.638 104.084,39.638 L104.084,11.862 Z M104.084,43.358 L108.461,43.358 C117.944,43.73 130.783,45.591 130.783,63.323 C130.783,70.887 128.886,81.923 112.838,81.923 C106.711,81.923 104.084,79.939 104.084,74.359 L104.084,43.358 L104.084,43.358 Z\"></path>\n                        <path d=\"M65.262,26.94 L65.262,0.659 L60.949,0.659 C60.23,2.961 59.511,4.777 56.205,4.777 C52.036,4.777 45.28,0.78 33.78,0.78 C6.465,0.78 2.008,17.252 2.008,24.639 C2.008,30.21 2.008,40.626 26.591,50.557 L36.223,54.432 C45.567,58.187 52.324,61.093 52.324,69.207 C52.324,70.782 51.605,82.772 34.355,82.772 C16.097,82.772 7.759,69.087 4.885,56.854 L0.715,56.854 L0.715,86.769 L4.885,86.769 C5.459,84.831 6.178,82.651 9.197,82.651 C13.654,82.651 20.122,86.769 33.78,86.769 C60.23,86.769 69.43,72.114 69.43,61.456 C69.43,48.256 58.505,41.231 53.617,39.173 L32.485,30.331 C20.41,25.245 17.678,22.58 17.678,16.04 C17.678,8.168 25.585,4.535 33.06,4.535 C50.024,4.535 58.649,18.463 61.237,26.94 L65.262,26.94\"></path>\n                        <path d=\"M224.116,56.591 L220.697,56.591 C215.273,70.534 212.666,80.776 194.861,80.776 C186.961,80.776 186.301,81.079 186.301,75.156 L186.301,16.916 C186.301,6.058 192.537,4.644 200.792,4.274 L200.792,1.189 L151.128,1.189 L151.128,4.274 C156.433,4.644 163.849,6.181 163.849,14.325 L163.849,74.046 C163.849,81.572 157.73,81.942 151.128,82.806 L151.128,85.891 L219.282,85.891 L224.116,56.591\"></path>\n                        <path d=\"M259.891,71.451 L259.891,17.012 C259.891,6.154 266.127,4.74 274.381,4.37 L274.381,1.285 L224.716,1.285 L224.716,4.37 C230.023,4.74 237.438,6.277 237.438,14.421 C237.438,14.421 237.357,70.868 237.438,70.868 L237.438,72.756 C237.438,80.899 230.023,82.436 224.716,82.806 L224.716,85.891 L274.381,85.891 L274.381,82.806 C266.19,82.439 259.985,81.044 259.892,70.408 L259.891,71.451\"></path></g></svg>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The nav carries an explicit navigation role, and the bar's padding classes are set
            // here rather than on the inner divs.
            builder.OpenElement(0, "nav");
            builder.AddAttribute(1, "class", "onenav-fixed-bar ps-4 pe-3");
            builder.AddAttribute(2, "role", "navigation");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex align-items-baseline w-100");
            // flex-grow-1 lets this div take the remaining width of the row, so text-center
            // centers the logo across the whole bar rather than within a narrow box.
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "flex-grow-1 text-center");
            builder.OpenElement(7, "a");
            builder.AddAttribute(8, "href", GlobalVariables.ToRootDomainHref("home"));
            // The anchor contains only the SVG, which has no text, so this aria-label supplies the
            // link's accessible name.
            builder.AddAttribute(9, "aria-label", "NORRIVAN Home Page");
            builder.AddMarkupContent(10, LogoMarkup);
            // Four closes unwind the anchor, the centering div, the row div and the nav, in
            // reverse order of opening. Removing one would leave the tree unbalanced.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
