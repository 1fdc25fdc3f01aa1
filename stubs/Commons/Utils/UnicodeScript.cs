// Stand-in for the host layout library: the Unicode scripts the plug-in knows; UNKNOWN for the rest.
namespace iText.Commons.Utils {
    public enum UnicodeScript {
        COMMON, INHERITED, ARABIC, ARMENIAN, BENGALI, CYRILLIC, DEVANAGARI, GEORGIAN, GREEK, GUJARATI, GURMUKHI,
        HANGUL, HEBREW, HIRAGANA, KANNADA, KATAKANA, KHMER, LAO, LATIN, MALAYALAM, MYANMAR, OGHAM, ORIYA, RUNIC,
        SINHALA, TAMIL, TELUGU, THAI, TIBETAN, UNKNOWN
    }
}
