// Stand-in for the host layout library: the base direction of a paragraph.
namespace iText.Layout.Properties {
    public enum BaseDirection {
        DEFAULT_BIDI,
        LEFT_TO_RIGHT,
        RIGHT_TO_LEFT
    }
}
