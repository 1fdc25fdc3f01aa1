/*
 * Integer reph position constants in rising order: after-main 5, before-sub 7, after-sub 9,
 * before-post 10, after-post 12. Don't-care is 1, below all of them.
 */
namespace iText.Typography.Ordering {
    internal sealed class RephPosition {
        internal const int REPH_POS_AFTER_MAIN = 5;

        internal const int REPH_POS_BEFORE_SUB = 7;

        internal const int REPH_POS_AFTER_SUB = 9;

        internal const int REPH_POS_BEFORE_POST = 10;

        internal const int REPH_POS_AFTER_POST = 12;

        internal const int REPH_POS_DONT_CARE = 1;

        private RephPosition() {
        }
    }
}
