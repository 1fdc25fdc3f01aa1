/*
 * Integer codes for the side on which a matra sits; IndicPosition.MatraPosition switches on them.
 */
namespace iText.Typography.Ordering.Indic
{
    internal sealed class IndicMatraCategory
    {
        // Constructors
        private IndicMatraCategory()
        {
        }

        // Fields
        internal const int INDIC_MATRA_CATEGORY_NOT_APPLICABLE = 15;

        internal const int INDIC_MATRA_CATEGORY_LEFT = 3;

        internal const int INDIC_MATRA_CATEGORY_TOP = 6;

        internal const int INDIC_MATRA_CATEGORY_BOTTOM = 8;

        internal const int INDIC_MATRA_CATEGORY_RIGHT = 11;

        /// <summary>
        /// Compound sides reuse simple values, here and below. Every side that includes right
        /// equals RIGHT (11), TOP_AND_BOTTOM equals BOTTOM (8) and TOP_AND_LEFT equals TOP (6), so
        /// a switch on the value can only treat them as that simple side.
        /// </summary>
        internal const int INDIC_MATRA_CATEGORY_BOTTOM_AND_RIGHT = 11;

        internal const int INDIC_MATRA_CATEGORY_LEFT_AND_RIGHT = 11;

        internal const int INDIC_MATRA_CATEGORY_TOP_AND_BOTTOM = 8;

        internal const int INDIC_MATRA_CATEGORY_TOP_AND_BOTTOM_AND_RIGHT = 11;

        internal const int INDIC_MATRA_CATEGORY_TOP_AND_LEFT = 6;

        internal const int INDIC_MATRA_CATEGORY_TOP_AND_LEFT_AND_RIGHT = 11;

        internal const int INDIC_MATRA_CATEGORY_TOP_AND_RIGHT = 11;

        internal const int INDIC_MATRA_CATEGORY_OVERSTRUCK = 5;

        internal const int INDIC_MATRA_CATEGORY_VISUAL_ORDER_LEFT = 2;
    }
}
