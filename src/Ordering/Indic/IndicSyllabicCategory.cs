
/*
 * Gives each syllabic category name a small integer code, so code that uses them compares plain
 * ints. Several names share one code, and those categories cannot be told apart once they are
 * turned into a code.
 */
namespace iText.Typography.Ordering.Indic {
    // A set of syllabic categories.
    internal sealed class IndicSyllabicCategory {
//\cond DO_NOT_DOCUMENT
        internal const int INDIC_SYLLABIC_CATEGORY_OTHER = 0;
        internal const int INDIC_SYLLABIC_CATEGORY_AVAGRAHA = 18;
        internal const int INDIC_SYLLABIC_CATEGORY_BINDU = 8;
        internal const int INDIC_SYLLABIC_CATEGORY_BRAHMI_JOINING_NUMBER = 11;
        internal const int INDIC_SYLLABIC_CATEGORY_CANTILLATION_MARK = 10;
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT = 1;
        /// <summary>
        /// Shares code 1 with CONSONANT and CONSONANT_HEAD_LETTER, so any comparison treats a dead
        /// consonant exactly like a plain one.
        /// </summary>
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_DEAD = 1;
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_FINAL = 17;
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_HEAD_LETTER = 1;
        /// <summary>
        /// MEDIAL, FINAL and SUBJOINED consonants all share code 17.
        /// </summary>
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_MEDIAL = 17;
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_PLACEHOLDER = 11;
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_PRECEDING_REPHA = 15;
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_SUBJOINED = 17;
        internal const int INDIC_SYLLABIC_CATEGORY_CONSONANT_SUCCEEDING_REPHA = 3;
        internal const int INDIC_SYLLABIC_CATEGORY_GEMINATION_MARK = 8;
        internal const int INDIC_SYLLABIC_CATEGORY_INVISIBLE_STACKER = 4;
        internal const int INDIC_SYLLABIC_CATEGORY_JOINER = 6;
        /// <summary>
        /// Equals OTHER, as TONE_LETTER does, so these fall into the catch-all code 0.
        /// </summary>
        internal const int INDIC_SYLLABIC_CATEGORY_MODIFYING_LETTER = 0;
        internal const int INDIC_SYLLABIC_CATEGORY_NON_JOINER = 5;
        internal const int INDIC_SYLLABIC_CATEGORY_NUKTA = 3;
        /// <summary>
        /// Code 11 is shared with BRAHMI_JOINING_NUMBER, CONSONANT_PLACEHOLDER and NUMBER_JOINER.
        /// </summary>
        internal const int INDIC_SYLLABIC_CATEGORY_NUMBER = 11;
        internal const int INDIC_SYLLABIC_CATEGORY_NUMBER_JOINER = 11;
        internal const int INDIC_SYLLABIC_CATEGORY_PURE_KILLER = 4;
        internal const int INDIC_SYLLABIC_CATEGORY_REGISTER_SHIFTER = 13;
        internal const int INDIC_SYLLABIC_CATEGORY_TONE_LETTER = 0;
        internal const int INDIC_SYLLABIC_CATEGORY_TONE_MARK = 3;
        /// <summary>
        /// VIRAMA, PURE_KILLER and INVISIBLE_STACKER all map to 4.
        /// </summary>
        internal const int INDIC_SYLLABIC_CATEGORY_VIRAMA = 4;
        internal const int INDIC_SYLLABIC_CATEGORY_VISARGA = 8;
        internal const int INDIC_SYLLABIC_CATEGORY_VOWEL = 2;
        internal const int INDIC_SYLLABIC_CATEGORY_VOWEL_DEPENDENT = 7;
        internal const int INDIC_SYLLABIC_CATEGORY_VOWEL_INDEPENDENT = 2;

        /// <summary>
        /// The private constructor stops instances from being made; callers use only the constants.
        /// </summary>
        private IndicSyllabicCategory() {
        }
//\endcond
    }
}
