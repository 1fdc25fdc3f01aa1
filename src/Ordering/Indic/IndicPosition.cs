/*
 * Defines ordered position codes 0 to 15 for Indic glyphs and maps a matra to one of them from its
 * code point and side code. MatraPosition dispatches on the side. The per-side functions pick a
 * script with IndicCategory's block tests, checking in a fixed order and falling back to
 * POS_AFTER_SUB when no script matches.
 */
namespace iText.Typography.Ordering.Indic
{
    public sealed class IndicPosition
    {
        // Constructors
        private IndicPosition()
        {
        }

        // Fields
        public const int POS_START = 0;

        /// <summary>
        /// Values rise by one in declared order, from POS_START at 0 to POS_END at 15.
        /// </summary>
        public const int POS_RA_TO_BECOME_REPH = 1;

        public const int POS_PRE_M = 2;

        public const int POS_PRE_C = 3;

        public const int POS_BASE_C = 4;

        public const int POS_AFTER_MAIN = 5;

        public const int POS_ABOVE_C = 6;

        public const int POS_BEFORE_SUB = 7;

        public const int POS_BELOW_C = 8;

        public const int POS_AFTER_SUB = 9;

        public const int POS_BEFORE_POST = 10;

        public const int POS_POST_C = 11;

        public const int POS_AFTER_POST = 12;

        public const int POS_FINAL_C = 13;

        public const int POS_SMVD = 14;

        public const int POS_END = 15;

        // Methods
        public static int MatraPosLeft(int u)
        {
            // Ignores the code point: every left matra maps to POS_PRE_M.
            return POS_PRE_M;
        }

        public static int MatraPosRight(int u)
        {
            if (IndicCategory.IsDeva(u))
            {
                return POS_AFTER_SUB;
            }

            if (IndicCategory.IsBeng(u) || IndicCategory.IsGuru(u) || IndicCategory.IsGujr(u) || IndicCategory.IsOrya(u
                ) || IndicCategory.IsTaml(u))
            {
                return POS_AFTER_POST;
            }

            if (IndicCategory.IsTelu(u))
            {
                // Telugu splits at 0xC42: 0xC3E maps to POS_BEFORE_SUB and 0xC46 to POS_AFTER_SUB.
                return u > 0xC42 ? POS_AFTER_SUB : POS_BEFORE_SUB;
            }

            if (IndicCategory.IsKnda(u))
            {
                // Kannada checks an inclusive range: 0xCC3 to 0xCD6 give POS_AFTER_SUB, while
                // 0xCBE, below it, gives POS_BEFORE_SUB.
                return (u >= 0xCC3 && u <= 0xCD6) ? POS_AFTER_SUB : POS_BEFORE_SUB;
            }

            if (IndicCategory.IsMlym(u))
            {
                return POS_AFTER_POST;
            }

            if (IndicCategory.IsSinh(u))
            {
                return POS_AFTER_SUB;
            }

            if (IndicCategory.IsKhmr(u))
            {
                return POS_AFTER_POST;
            }

            return POS_AFTER_SUB;
        }

        public static int MatraPosTop(int u)
        {
            if (IndicCategory.IsDeva(u) || IndicCategory.IsGujr(u) || IndicCategory.IsTaml(u) || IndicCategory.IsSinh(u
                                                                                                                        ))
            {
                return POS_AFTER_SUB;
            }

            if (IndicCategory.IsGuru(u) || IndicCategory.IsKhmr(u))
            {
                return POS_AFTER_POST;
            }

            // Odia is the only script whose top matras map to POS_AFTER_MAIN.
            if (IndicCategory.IsOrya(u))
            {
                return POS_AFTER_MAIN;
            }

            if (IndicCategory.IsTelu(u) || IndicCategory.IsKnda(u))
            {
                return POS_BEFORE_SUB;
            }

            return POS_AFTER_SUB;
        }

        public static int MatraPosBottom(int u)
        {
            if (IndicCategory.IsDeva(u) || IndicCategory.IsBeng(u) || IndicCategory.IsOrya(u) || IndicCategory.IsSinh(
                    u))
            {
                return POS_AFTER_SUB;
            }

            if (IndicCategory.IsGuru(u) || IndicCategory.IsGujr(u) || IndicCategory.IsTaml(u) || IndicCategory.IsMlym(
                    u) || IndicCategory.IsKhmr(u))
            {
                return POS_AFTER_POST;
            }

            // Telugu and Kannada get POS_BEFORE_SUB for both top and bottom matras.
            if (IndicCategory.IsTelu(u) || IndicCategory.IsKnda(u))
            {
                return POS_BEFORE_SUB;
            }

            return POS_AFTER_SUB;
        }

        /// <summary>
        /// Compound sides arrive as the value of a simple side, so TOP_AND_RIGHT, for example,
        /// takes the RIGHT branch.
        /// </summary>
        public static int MatraPosition(int u, int side)
        {
            switch (side)
            {
                case IndicMatraCategory.INDIC_MATRA_CATEGORY_LEFT:
                {
                    return MatraPosLeft(u);
                }

                case IndicMatraCategory.INDIC_MATRA_CATEGORY_RIGHT:
                {
                    return MatraPosRight(u);
                }

                case IndicMatraCategory.INDIC_MATRA_CATEGORY_TOP:
                {
                    return MatraPosTop(u);
                }

                case IndicMatraCategory.INDIC_MATRA_CATEGORY_BOTTOM:
                {
                    return MatraPosBottom(u);
                }
            }

            // Any other side, such as OVERSTRUCK (5) or NOT_APPLICABLE (15), is returned unchanged
            // as the position, so 15 comes back equal to POS_END.
            return side;
        }
    }
}
