// Marker type for the I2 Localization plug-in's namespace (I2.Loc), which src imports with `using` but takes no type
// from: a namespace exists for the compiler only while some type is declared in it.
namespace I2.Loc { internal static class NamespaceMarker { } }
