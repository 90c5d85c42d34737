// Stands in for the namespace of Unity's UI package (UnityEngine.UI), which files import without using its types.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
