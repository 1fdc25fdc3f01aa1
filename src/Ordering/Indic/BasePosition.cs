/*
 * Three integer constants, 0 to 2, for base positions; the class cannot be instantiated.
 */
namespace iText.Typography.Ordering.Indic {
    internal sealed class BasePosition {
        internal const int BASE_POS_FIRST = 0;

        internal const int BASE_POS_LAST_SINHALA = 1;

        internal const int BASE_POS_LAST = 2;

        private BasePosition() {
        }
    }
}
