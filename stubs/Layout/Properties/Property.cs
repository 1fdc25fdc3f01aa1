// Stand-in for the host layout library: renderer property keys.
namespace iText.Layout.Properties {
    public static class Property {
        public const int FONT = 1;
    }
}
