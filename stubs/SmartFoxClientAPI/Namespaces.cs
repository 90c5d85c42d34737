// Marker type for the SmartFoxServer 1.x client namespace SmartFoxClientAPI.Data, which src/ imports with `using` but
// takes no type from: a namespace exists for the compiler only while some type is declared in it.
namespace SmartFoxClientAPI.Data { internal static class NamespaceMarker { } }
