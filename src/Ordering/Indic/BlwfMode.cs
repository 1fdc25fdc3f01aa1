/*
 * Two integer constants for blwf modes; the private constructor prevents instances.
 */
namespace iText.Typography.Ordering.Indic {
    internal sealed class BlwfMode {
        // blwf
        internal const int BLWF_MODE_PRE_AND_POST = 0;

        internal const int BLWF_MODE_POST_ONLY = 1;

        private BlwfMode() {
        }
    }
}
