/*
 * Integer consonant type codes. NOT_CONSONANT equals NUM_CONSONANT_TYPES, so it lies outside the
 * counted range 0 to 3.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiConsonantType {
        public const int NC = 0;
        public const int AC = 1;
        public const int RC = 2;
        public const int DC = 3;
        public const int NOT_CONSONANT = 4;
        public const int NUM_CONSONANT_TYPES = 4;
        
        private ThaiConsonantType() {
        }
    }
}
