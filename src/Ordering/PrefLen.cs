/*
 * Integer preferred-length constants; DONT_CARE has the same value, 2, as PREF_LEN_2, so the two
 * cannot be told apart.
 */
namespace iText.Typography.Ordering {
    internal sealed class PrefLen {
        internal const int PREF_LEN_1 = 1;

        internal const int PREF_LEN_2 = 2;

        internal const int PREF_LEN_DONT_CARE = 2;

        private PrefLen() {
        }
    }
}
