/*
 * Integer codes 0 to 3 for above states; NUM_ABOVE_STATES gives their count, and the class is
 * never instantiated.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiAboveState {
        public const int T0 = 0;
        public const int T1 = 1;
        public const int T2 = 2;
        public const int T3 = 3;
        public const int NUM_ABOVE_STATES = 4;
        
        private ThaiAboveState() {
        }
    }
}
