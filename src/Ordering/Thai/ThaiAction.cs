/*
 * Five integer action codes, 0 to 4, in a class whose private constructor prevents instances.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiAction {
        public const int NOP = 0;
        public const int SD = 1;
        public const int SL = 2;
        public const int SDL = 3;
        public const int RD = 4;
        
        private ThaiAction() {
        }
    }
}
