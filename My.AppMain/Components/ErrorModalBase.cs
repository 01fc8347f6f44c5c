/*
 * Shows an error modal whose visibility and message the markup binds to. Show without an argument
 * uses the standard system-error text. Show with a message stores that text and makes the modal
 * visible, and Close hides it. Both request a re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using My.AppMain.Infrastructure;
using My.AppMain.Models;
using My.AppMain.Models.Okta;
using My.AppMain.Services;
using My.Shared.Enums;
using My.Shared.Extensions;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Net.Http.Json;
using System.Text.Json;

namespace My.AppMain.Components
{
    public class ErrorModalBase : ComponentBase
    {
        private const string STANDARD_MESSAGE = "Sorry, there was a system error. Please try again later.";

        protected bool isVisible { get; set; } = default!;

        protected string message {get; set;} = default!;

        /// <summary>
        /// Public, so that a holder of a reference to this component can open it with the default
        /// text.
        /// </summary>
        public void Show()
        {
            Show(STANDARD_MESSAGE);
        }

        public void Show(string message)
        {
            this.message = message;
            ShowError();
        }

        protected void ShowError()
        {
            isVisible = true;
            StateHasChanged();
        }

        protected void Close()
        {
            isVisible = false;
            StateHasChanged();
        }

    }
}
