// The app imports these namespaces without using a type from them; a namespace only exists in C# if it holds a type, so each gets a placeholder.

namespace My.Shared.Infrastructure.SharedVariables { internal static class NamespaceMarker { } }
namespace My.Shared.Vault.Items.Dto { internal static class NamespaceMarker { } }
namespace My.Shared.Vault.Items.Request { internal static class NamespaceMarker { } }
namespace My.Shared.Validators { internal static class NamespaceMarker { } }
namespace My.Shared.Utilities { internal static class NamespaceMarker { } }
namespace My.Shared.Interfaces.Infrastructure { internal static class NamespaceMarker { } }
namespace My.Shared.Models.Requirement { internal static class NamespaceMarker { } }
namespace My.Shared.Services { internal static class NamespaceMarker { } }
namespace My.Shared.Policyholder { internal static class NamespaceMarker { } }
namespace My.Shared.Infrastructure.PayPal { internal static class NamespaceMarker { } }
namespace My.Shared.Helpers { internal static class NamespaceMarker { } }
namespace My.Shared.Enums { internal static class NamespaceMarker { } }
namespace My.Shared.Dtos { internal static class NamespaceMarker { } }
namespace My.Shared.Components.ReusablePages { internal static class NamespaceMarker { } }

// MyDocuments.razor.cs has `using static My.Shared.Infrastructure.Utilities.ApiService;`, which needs an accessible type.
namespace My.Shared.Infrastructure.Utilities { public static class ApiService { } }
