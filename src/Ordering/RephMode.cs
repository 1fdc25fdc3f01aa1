/*
 * Holder of four integer reph mode constants numbered 0 to 3; its private constructor prevents
 * instances.
 */
namespace iText.Typography.Ordering {
    internal sealed class RephMode {
        internal const int REPH_MODE_IMPLICIT = 0;

        internal const int REPH_MODE_EXPLICIT = 1;

        internal const int REPH_MODE_VIS_REPHA = 2;

        internal const int REPH_MODE_LOG_REPHA = 3;

        private RephMode() {
        }
        // do not construct
    }
}
