/*
 * Code-point helpers for Thai preprocessing. Masking bit 0x80 lets IsSaraAm and IsToneMark accept
 * two codes each; for example, 0x0EB3 & ~0x80 = 0x0E33. The conversions are fixed offsets: 0x0E33
 * gives 0x0E4D and 0x0E32.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiUtil {
        public static bool InRange(int u, int lo, int hi) {
            return u >= lo && u <= hi;
        }
        
        public static bool InRanges(int u, int lo1, int hi1, int lo2, int hi2, int lo3, int hi3) {
            return InRange(u, lo1, hi1) || InRange(u, lo2, hi2) || InRange(u, lo3, hi3);
        }
        
        public static bool IsSaraAm(int u) {
            return (u & ~0x80) == 0x0e33;
        }
        
        public static bool IsToneMark(int u) {
            return InRanges(u & ~0x80, 0x0E34, 0x0E37, 0x0E47, 0x0E4E, 0xe31, 0xe31);
        }
        
        public static int NikhahitFromSaraAm(int x) {
            return x - 0x0E33 + 0x0E4D;
        }
        
        public static int SaraAAFromSaraAm(int x) {
            return x - 1;
        }
    }
}
