/*
 * Adds an extension on the Application Insights client that reports an exception as exception
 * telemetry, with the caller's message, the exception type name and its stack trace.
 */
using BlazorApplicationInsights.Interfaces;
using BlazorApplicationInsights.Models;

namespace My.AppMain
{
    public static class GlobalExtentions
    {
        public static async Task TrackError(this IApplicationInsights appInsights, Exception ex, string message)
        {
            // The caller's message replaces ex.Message in both the error and the Developer Message
            // property, so the exception's own message is not sent.
            await appInsights.TrackException(new ExceptionTelemetry()
            {
                Exception = new Error()
                {
                    Message = message,
                    Name = ex.GetType().Name,
                    Stack = ex.StackTrace,
                },
                Properties = new Dictionary<string, object>() { { "Developer Message", message } }
            });
        }
    }
}
