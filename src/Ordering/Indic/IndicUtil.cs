/*
 * Helpers for Indic category tests built on bit flags: each category number maps to one bit of a
 * long, and sets of categories are ORed masks that IsOneOf checks against. Alongside these are
 * inclusive code point range checks, a lookup against a fixed code point list, and a fixed table
 * converting one numbering of character types to another.
 */
namespace iText.Typography.Ordering.Indic {
    public class IndicUtil {
        private static readonly int[] raChars = new int[] { 2352, 2480, 2544, 2608, 2736, 2864, 2992, 3120, 3248, 3376
            , 3515, 6042 };

        public static readonly long MEDIAL_FLAGS = Flag(IndicCategory.OT_CM) | Flag(IndicCategory.OT_CM2);

        /// <summary>
        /// Includes MEDIAL_FLAGS, so every medial category also counts as a consonant.
        /// </summary>
        public static readonly long CONSONANT_FLAGS = Flag(IndicCategory.OT_C) | Flag(IndicCategory.OT_Ra) | MEDIAL_FLAGS
            | Flag(IndicCategory.OT_V) | Flag(IndicCategory.OT_PLACEHOLDER) | Flag(IndicCategory.OT_DOTTEDCIRCLE);

        public static readonly long JOINER_FLAGS = Flag(IndicCategory.OT_ZWJ) | Flag(IndicCategory.OT_ZWNJ);

        public static readonly long HALANT_OR_COENG_FLAGS = Flag(IndicCategory.OT_H) | Flag(IndicCategory.OT_Coeng);

        /// <summary>
        /// Both bounds are inclusive: InRange(5, 5, 5) is true.
        /// </summary>
        public static bool InRange(int u, int lo, int hi) {
            return (u >= lo) && (u <= hi);
        }

        public static bool InRanges(int u, int lo1, int hi1, int lo2, int hi2) {
            return InRange(u, lo1, hi1) || InRange(u, lo2, hi2);
        }

        public static bool InRanges(int u, int lo1, int hi1, int lo2, int hi2, int lo3
            , int hi3) {
            return InRange(u, lo1, hi1) || InRange(u, lo2, hi2) || InRange(u, lo3, hi3);
        }

        /// <summary>
        /// The category must lie in 0..63 to get its own bit; C# masks a long shift count to six
        /// bits, so Flag(64) equals Flag(0).
        /// </summary>
        public static long Flag(int category) {
            return 1L << category;
        }

        /// <summary>
        /// Covers category1 through category2 inclusive: FlagRange(2, 4) = Flag(5) - Flag(2) = 32 -
        /// 4 = 28, which sets bits 2, 3 and 4.
        /// </summary>
        public static long FlagRange(int category1, int category2) {
            return Flag(category2 + 1) - Flag(category1);
        }

        /// <summary>
        /// Linear scan over the fixed code point list; only exact matches count.
        /// </summary>
        public static bool IsRa(int u) {
            foreach (int ra in raChars) {
                if (u == ra) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shift binds tighter than &amp;, so this tests the category's bit against the mask. The
        /// same six-bit shift rule applies as in Flag.
        /// </summary>
        public static bool IsOneOf(int category, long flags) {
            return (1L << category & flags) != 0;
        }

        /// <summary>
        /// The answer is decided by the category through JOINER_FLAGS alone.
        /// </summary>
        public static bool IsJoiner(iText.IO.Font.Otf.Glyph glyph, int category) {
            return IsOneOf(category, JOINER_FLAGS);
        }

        /// <summary>
        /// The answer is decided by the category through CONSONANT_FLAGS alone.
        /// </summary>
        public static bool IsConsonant(iText.IO.Font.Otf.Glyph glyph, int category) {
            return IsOneOf(category, CONSONANT_FLAGS);
        }

        public static bool IsHalantOrCoeng(int category) {
            return IsOneOf(category, HALANT_OR_COENG_FLAGS);
        }

        /// <summary>
        /// Fixed one-to-one table: for example, 6 maps to 10 and 0 maps to 9. Any unlisted type
        /// returns 0, which is also what 14 maps to, so a result of 0 alone does not identify the
        /// input.
        /// </summary>
        public static int ConvertCharacterTypeToTypographyType(int type) {
            switch (type) {
                case 6: {
                    return 10;
                }

                case 18: {
                    return 16;
                }

                case 14: {
                    return 0;
                }

                case 26: {
                    return 23;
                }

                case 19: {
                    return 17;
                }

                case 8: {
                    return 13;
                }

                case 7: {
                    return 11;
                }

                case 21: {
                    return 18;
                }

                case 23: {
                    return 19;
                }

                case 15: {
                    return 1;
                }

                case 22: {
                    return 20;
                }

                case 9: {
                    return 14;
                }

                case 12: {
                    return 27;
                }

                case 1: {
                    return 5;
                }

                case 25: {
                    return 25;
                }

                case 3: {
                    return 6;
                }

                case 27: {
                    return 24;
                }

                case 5: {
                    return 12;
                }

                case 4: {
                    return 7;
                }

                case 10: {
                    return 15;
                }

                case 24: {
                    return 21;
                }

                case 28: {
                    return 26;
                }

                case 13: {
                    return 28;
                }

                case 17: {
                    return 3;
                }

                case 11: {
                    return 29;
                }

                case 20: {
                    return 22;
                }

                case 16: {
                    return 4;
                }

                case 2: {
                    return 8;
                }

                case 29: {
                    return 2;
                }

                case 0: {
                    return 9;
                }

                default: {
                    return 0;
                }
            }
        }
    }
}
