// Stand-in for the host layout library: makes the namespace exist.
namespace iText.IO.Font.Constants {
    // A namespace without types is not visible to other assemblies, and src imports this one.
    internal static class NamespaceMarker {
    }
}
