/*
 * Small Myanmar helpers: an inclusive range test, where InRange(5, 5, 9) is true, and a consonant
 * test delegated to IndicUtil.
 */
using iText.IO.Font.Otf;
using iText.Typography.Ordering.Indic;

namespace iText.Typography.Ordering.Myanmar {
    public class MyanmarUtil {
        private MyanmarUtil() {
        }

        public static bool InRange(int u, int lo, int hi) {
            return u >= lo && u <= hi;
        }

        public static bool IsConsonant(Glyph glyph, int category) {
            return IndicUtil.IsConsonant(glyph, category);
        }
    }
}
