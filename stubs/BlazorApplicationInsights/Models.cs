// Stand-in for the BlazorApplicationInsights package's telemetry models: only the members the portal sets.
namespace BlazorApplicationInsights.Models
{
    public enum SeverityLevel { Verbose, Information, Warning, Error, Critical }

    public class Error
    {
        public string? Name { get; set; }
        public string? Message { get; set; }
        public string? Stack { get; set; }
    }

    public class ExceptionTelemetry
    {
        public Error? Exception { get; set; }
        public Dictionary<string, object>? Properties { get; set; }
    }

    public class TraceTelemetry
    {
        public string? IKey { get; set; }
        public string? Message { get; set; }
        public SeverityLevel? SeverityLevel { get; set; }
        public Dictionary<string, object>? Properties { get; set; }
    }
}

// The portal imports these namespaces without using a type from them.
namespace BlazorApplicationInsights.Models.Interfaces { internal static class NamespaceMarker { } }
namespace BlazorApplicationInsights.Models.Events { internal static class NamespaceMarker { } }
