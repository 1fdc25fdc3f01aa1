/*
 * Integer codes 0 to 2 for below states; NUM_BELOW_STATES gives their count of 3.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiBelowState {
        public const int B0 = 0;
        public const int B1 = 1;
        public const int B2 = 2;
        public const int NUM_BELOW_STATES = 3;
        
        private ThaiBelowState() {
        }
    }
}
