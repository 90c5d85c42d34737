// Marker types for the SmartFoxServer 2X client (Sfs2X) namespaces that src/ imports with `using` but takes no type from:
// a namespace exists for the compiler only while some type is declared in it (or in a namespace below it, which is why
// Sfs2X, Sfs2X.Entities and Sfs2X.Requests need none).
namespace Sfs2X.Core { internal static class NamespaceMarker { } }
namespace Sfs2X.Requests.Buddylist { internal static class NamespaceMarker { } }
