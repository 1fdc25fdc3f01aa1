/*
 * Mark type codes 0 to 2, counted by NUM_MARK_TYPES; NOT_MARK is 3, outside that range.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiMarkType {
        public const int AV = 0;
        public const int BV = 1;
        public const int T = 2;
        public const int NOT_MARK = 3;
        public const int NUM_MARK_TYPES = 3;
        
        private ThaiMarkType() {
        }
    }
}
