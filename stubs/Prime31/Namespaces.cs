// Marker types for the Prime31 plug-in namespaces (Prime31, and its REST kit P31RestKit) that src/ imports with `using`
// but takes no type from: a namespace exists for the compiler only while some type is declared in it (or in a namespace
// below it, which is why P31RestKit itself needs none).
namespace Prime31 { internal static class NamespaceMarker { } }
namespace P31RestKit.Network { internal static class NamespaceMarker { } }
namespace P31RestKit.Signals { internal static class NamespaceMarker { } }
