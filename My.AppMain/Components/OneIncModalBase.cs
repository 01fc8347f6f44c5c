/*
 * Hosts a payment and wallet modal that a JavaScript module drives. OnInitializedAsync imports the
 * module and creates a .NET object reference. MakePayment and ManageWallet pass that reference,
 * the target div and the request data to the script, and the script calls back into the
 * JSInvokable methods. Each completion or error callback deserializes the JSON text it receives,
 * logs the result's public properties to Application Insights and the raw event to Segment tagged
 * with the last customer id, then raises the matching public Action. DisposeAsync asks the script
 * to clean up and then releases the object reference.
 */
using BlazorApplicationInsights.Interfaces;
using BlazorApplicationInsights.Models;
using My.AppMain.Infrastructure;
using My.AppMain.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Reflection;
using System.Text.Json;

namespace My.AppMain.Components
{
    public class OneIncModalBase : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IApplicationInsights AppInsights { get; set; }

        [Inject]
        private ISegment Segment { get; set; }

        /// <summary>
        /// Passed to the script as the host element for the modal on every MakePayment and
        /// ManageWallet call.
        /// </summary>
        protected ElementReference oneIncDiv;

        /// <summary>
        /// These Action fields are set by the parent and raised with ?.Invoke, so an unset field
        /// just skips that notification.
        /// </summary>
        public Action OneIncLoadedEvent;

        public Action OneIncUnloadedEvent;

        public Action<OneIncSaveCompleteResponse> OneIncSaveCompleteEvent;

        public Action<OneIncPaymentCompleteResponse> OneIncPaymentCompleteEvent;

        public Action<OneIncErrorResponse> OneIncErrorEvent;

        /// <summary>
        /// Lets the script call the JSInvokable methods on this instance; it is created in
        /// OnInitializedAsync and disposed in Cleanup.
        /// </summary>
        private DotNetObjectReference<OneIncModalBase> objectReference;

        private IJSObjectReference module;

        /// <summary>
        /// Set by each MakePayment or ManageWallet request and read later by the callbacks, so
        /// telemetry is tagged with the customer of the most recent request.
        /// </summary>
        private string customerId;

        private const string ONEINC_JAVASCRIPT_MODULE_PATH = "./_content/My.AppMain/Components/OneIncModal.razor.js";
        private const string ONEINC_MAKEPAYMENT_METHOD_IDENTIFIER = "makePayment";
        private const string ONEINC_MANAGEWALLET_METHOD_IDENTIFIER = "manageWallet";
        private const string ONEINC_CLEANUP_METHOD_IDENTIFIER = "cleanup";

        public async Task MakePayment(SchedulePaymentBase.SchedulePay paymentInfo)
        {
            customerId = paymentInfo.customerId;
            // The module field is assigned only in OnInitializedAsync, so this call needs
            // initialization to have completed.
            await module.InvokeVoidAsync(ONEINC_MAKEPAYMENT_METHOD_IDENTIFIER, objectReference, oneIncDiv, paymentInfo);
        }

        public async Task ManageWallet(OneIncData oneIncData)
        {
            customerId = oneIncData.customerId;
            await module.InvokeVoidAsync(ONEINC_MANAGEWALLET_METHOD_IDENTIFIER, objectReference, oneIncDiv, oneIncData);
        }

        [JSInvokable]
        public void OneIncLoadedEventFired()
        {
            OneIncLoadedEvent?.Invoke();
        }

        [JSInvokable]
        public void OneIncUnloadedEventFired()
        {
            OneIncUnloadedEvent?.Invoke();
        }

        [JSInvokable]
        public void OneIncSaveCompleteEventFired(string oneIncEventText)
        {
            OneIncSaveCompleteResponse response = JsonSerializer.Deserialize<OneIncSaveCompleteResponse>(oneIncEventText);
            var properties = CreatePropertyDictionary(response);
            AppInsights.TrackTrace(new TraceTelemetry { IKey = "OneIncSaveCompleteEventFired", Message = "OneIncModal save complete", Properties = properties, SeverityLevel = SeverityLevel.Verbose });
            // Segment receives the raw JSON text rather than the deserialized object, labelled
            // with the stored customer id.
            Segment.TrackEvent("OneIncSaveCompleteEventFired", new SegmentTrackData(null, null, $"Customer Id: {customerId}", oneIncEventText));
            OneIncSaveCompleteEvent?.Invoke(response);
        }

        [JSInvokable]
        public void OneIncPaymentCompleteEventFired(string oneIncEventText)
        {
            OneIncPaymentCompleteResponse response = JsonSerializer.Deserialize<OneIncPaymentCompleteResponse>(oneIncEventText);
            var properties = CreatePropertyDictionary(response);
            AppInsights.TrackTrace(new TraceTelemetry { IKey = "OneIncPaymentCompleteEventFired", Message = "OneIncModal payment complete", Properties = properties, SeverityLevel = SeverityLevel.Verbose });
            Segment.TrackEvent("OneIncPaymentCompleteEventFired", new SegmentTrackData(null, null, $"Customer Id: {customerId}", oneIncEventText));
            OneIncPaymentCompleteEvent?.Invoke(response);
        }

        [JSInvokable]
        public void OneIncErrorEventFired(string oneIncEventText)
        {
            OneIncErrorResponse response = JsonSerializer.Deserialize<OneIncErrorResponse>(oneIncEventText);
            var properties = CreatePropertyDictionary(response);
            AppInsights.TrackTrace(new TraceTelemetry { IKey = "OneIncErrorEventFired", Message = "OneIncModal error", Properties = properties, SeverityLevel = SeverityLevel.Verbose });
            Segment.TrackEvent("OneIncErrorEventFired", new SegmentTrackData(null, null, $"Customer Id: {customerId}", oneIncEventText));
            OneIncErrorEvent?.Invoke(response);
        }

        public async ValueTask DisposeAsync()
        {
            await Cleanup();
        }

        protected override async Task OnInitializedAsync()
        {
            objectReference = DotNetObjectReference.Create(this);
            module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", ONEINC_JAVASCRIPT_MODULE_PATH);
        }

        private async Task Cleanup()
        {
            // The script's cleanup runs before the reference is disposed, so any callback the
            // script fires while tearing down still reaches this instance.
            await module.InvokeVoidAsync(ONEINC_CLEANUP_METHOD_IDENTIFIER);
            objectReference?.Dispose();
        }

        /// <summary>
        /// Maps each public instance property of the static type T, not the runtime type, to its
        /// current value for telemetry. For example, a response with properties A and B yields {
        /// "A": valueA, "B": valueB }, and a null object yields an empty dictionary.
        /// </summary>
        private Dictionary<string, object> CreatePropertyDictionary<T>(T obj)
        {
            var properties = new Dictionary<string, object>();

            // Check if the object is null
            if (obj == null)
            {
                return properties;
            }

            PropertyInfo[] propertyInfos = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var propertyInfo in propertyInfos)
            {
                var propertyName = propertyInfo.Name;
                var propertyValue = propertyInfo.GetValue(obj, null);
                properties[propertyName] = propertyValue;
            }

            return properties;
        }

    }
}
