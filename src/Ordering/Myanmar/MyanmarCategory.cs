/*
 * Defines the Myanmar glyph category codes and, in a static table, a distinct regex letter for
 * each mapped code. GetSyllableRegex looks those letters up and joins them into one alternation
 * that recognizes a consonant syllable, a lone joiner, a punctuation cluster or a broken cluster.
 * Because the pattern is spelled only in those letters, it can match only text written in the same
 * letters, one per glyph category. The static constructor fills the table before any member is
 * used, so GetCategoryRegexChar and GetSyllableRegex always see it complete.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;

namespace iText.Typography.Ordering.Myanmar {
    public sealed class MyanmarCategory {
        /**
         * Category {@code X} represents any character that is not part of any of the
         * classes below.
         */
        public const char OT_X = '\x00';

        public const char OT_A = '\x0A';

        public const char OT_As = '\x12';

        public const char OT_C = '\x01';

        public const char OT_D = '\x13';

        public const char OT_D0 = '\x14';

        public const char OT_DB = '\x03';

        public const char OT_GB = '\x0B';

        public const char OT_H = '\x04';

        public const char OT_IV = '\x02';

        /** Myanmar medial Ha (ှ) */
        public const char OT_MH = '\x15';

        /** Myanmar medial Ra (ြ) */
        public const char OT_MR = '\x16';

        /** Myanmar medial Wa (ွ) */
        public const char OT_MW = '\x17';

        /** Myanmar medial Ya (ျ) */
        public const char OT_MY = '\x18';

        public const char OT_PT = '\x19';

        public const char OT_V = '\x08';

        public const char OT_VAbv = '\x1A';

        public const char OT_VBlw = '\x1B';

        public const char OT_VPre = '\x1C';

        public const char OT_VPst = '\x1D';

        public const char OT_VS = '\x1E';

        public const char OT_ZWJ = '\x06';

        public const char OT_ZWNJ = '\x05';

        public const char OT_Ra = '\x10';

        /** Myanmar punctuation */
        public const char OT_P = '\x1F';

        public const char OT_M = '\x07';

        /// <summary>
        /// OT_SM has the same code as OT_V, so both resolve to the letter V in the table and in the
        /// pattern.
        /// </summary>
        public const char OT_SM = '\x08';

        /// <summary>
        /// Keyed by numeric category code; every value is a different letter, so one pattern letter
        /// stands for exactly one code.
        /// </summary>
        private static readonly IDictionary<int, char?> categoryRegexChars = new LinkedDictionary<int, char?>();

        static MyanmarCategory() {
            CommonsRuntime.Put(categoryRegexChars, OT_A, 'A');
            CommonsRuntime.Put(categoryRegexChars, OT_As, 's');
            CommonsRuntime.Put(categoryRegexChars, OT_C, 'C');
            CommonsRuntime.Put(categoryRegexChars, OT_D, 'D');
            CommonsRuntime.Put(categoryRegexChars, OT_D0, '0');
            CommonsRuntime.Put(categoryRegexChars, OT_DB, 'B');
            CommonsRuntime.Put(categoryRegexChars, OT_GB, 'G');
            CommonsRuntime.Put(categoryRegexChars, OT_H, 'H');
            CommonsRuntime.Put(categoryRegexChars, OT_IV, 'I');
            CommonsRuntime.Put(categoryRegexChars, OT_MH, 'M');
            CommonsRuntime.Put(categoryRegexChars, OT_MR, 'R');
            CommonsRuntime.Put(categoryRegexChars, OT_MW, 'W');
            CommonsRuntime.Put(categoryRegexChars, OT_MY, 'Y');
            CommonsRuntime.Put(categoryRegexChars, OT_PT, 'P');
            CommonsRuntime.Put(categoryRegexChars, OT_V, 'V');
            CommonsRuntime.Put(categoryRegexChars, OT_VAbv, 'b');
            CommonsRuntime.Put(categoryRegexChars, OT_VBlw, 'l');
            CommonsRuntime.Put(categoryRegexChars, OT_VPre, 'r');
            CommonsRuntime.Put(categoryRegexChars, OT_VPst, 't');
            CommonsRuntime.Put(categoryRegexChars, OT_VS, 'S');
            CommonsRuntime.Put(categoryRegexChars, OT_ZWJ, 'Z');
            CommonsRuntime.Put(categoryRegexChars, OT_ZWNJ, 'N');
            CommonsRuntime.Put(categoryRegexChars, OT_Ra, 'a');
            CommonsRuntime.Put(categoryRegexChars, OT_P, 'p');
            CommonsRuntime.Put(categoryRegexChars, OT_X, 'X');
        }

        private MyanmarCategory() {
        }

        /// <summary>Get a category defined as a regex character.</summary>
        /// <param name="category">the constant</param>
        /// <returns>the regex character</returns>
        /// <seealso cref="MyanmarCategory"/>
        public static char GetCategoryRegexChar(int category) {
            // The char constants widen to int at the call, and the table is looked up by that
            // numeric code.
            return ((char)CommonsRuntime.Get(categoryRegexChars, category));
        }

        /// <summary>
        /// Get a regular-expression that breaks the given string
        /// with the expected syllables (broken at different places).
        /// </summary>
        /// <returns>the generated regular expression</returns>
        public static String GetSyllableRegex() {
            /* Single Character classes */
            String anusvara = GetCategoryRegexChar(OT_A).ToString();
            // None of the table's letters is a regex metacharacter, so they are concatenated below
            // without escaping.
            String asat = GetCategoryRegexChar(OT_As).ToString();
            String consonant = GetCategoryRegexChar(OT_C).ToString();
            String digit = GetCategoryRegexChar(OT_D).ToString();
            String digitZero = GetCategoryRegexChar(OT_D0).ToString();
            String dotBelow = GetCategoryRegexChar(OT_DB).ToString();
            String genericBase = GetCategoryRegexChar(OT_GB).ToString();
            String virama = GetCategoryRegexChar(OT_H).ToString();
            String independentVowel = GetCategoryRegexChar(OT_IV).ToString();
            String mh = GetCategoryRegexChar(OT_MH).ToString();
            String mr = GetCategoryRegexChar(OT_MR).ToString();
            String mw = GetCategoryRegexChar(OT_MW).ToString();
            String my = GetCategoryRegexChar(OT_MY).ToString();
            String pt = GetCategoryRegexChar(OT_PT).ToString();
            String visarga = GetCategoryRegexChar(OT_V).ToString();
            String va = GetCategoryRegexChar(OT_VAbv).ToString();
            String vb = GetCategoryRegexChar(OT_VBlw).ToString();
            String vPre = GetCategoryRegexChar(OT_VPre).ToString();
            String vPst = GetCategoryRegexChar(OT_VPst).ToString();
            String variationSelector = GetCategoryRegexChar(OT_VS).ToString();
            String zwj = GetCategoryRegexChar(OT_ZWJ).ToString();
            String zwnj = GetCategoryRegexChar(OT_ZWNJ).ToString();
            String ra = GetCategoryRegexChar(OT_Ra).ToString();
            String punctuation = GetCategoryRegexChar(OT_P).ToString();
            /* Multi-character classes and expressions */
            String joiners = "(" + zwj + "|" + zwnj + ")";
            /* Ra */
            String kinzi = "((" + ra + asat + virama + "))";
            String consonantOrRa = "(" + consonant + "|" + ra + ")";
            // Medials may each appear at most once and only in the order Ya, Ra, Wa, Ha, then
            // asat; for example "YW" matches but "WY" does not.
            String medialGroup = "(" + my + "?" + mr + "?" + mw + "?" + mh + "?" + asat + "?)";
            // Pre-base, above and below vowels and anusvara may repeat, but only in that order,
            // optionally ending with a dot below and an asat.
            String mainVowelGroup = "(" + vPre + "*" + va + "*" + vb + "*" + anusvara + "*(" + dotBelow + asat + "?)?)";
            // Each post-base vowel group must begin with a post vowel; the complex tail allows any
            // number of these groups.
            String postVowelGroup = "(" + vPst + mh + "?" + asat + "*" + va + "*" + anusvara + "*(" + dotBelow + asat + "?)?)";
            String pwoToneGroup = "(" + pt + anusvara + "*" + dotBelow + "?" + asat + "?)";
            // Every part here is optional or starred, so this tail can match nothing and a bare
            // base is still a complete syllable.
            String complexSyllableTail = "(" + asat + "*" + medialGroup + mainVowelGroup + postVowelGroup + "*" + pwoToneGroup + "*" + visarga + "*" + joiners + "?)";
            // A tail is either a single virama or the complex tail; the virama alternative is
            // tried first.
            String syllableTail = "((" + virama + "|" + complexSyllableTail + "))";
            // Example: "CYb" is base C with no stacking, then a tail of medial Y and above vowel
            // b; stacking repeats virama plus consonant, Ra or independent vowel, so "CHCt" is
            // base C, stacked C, then post vowel t.
            String consonantSyllable = "(" + kinzi + "?(" + consonantOrRa + "|" + independentVowel + "|" + digit + "|" + genericBase + ")" + variationSelector + "?(" + virama + "(" + consonantOrRa + "|" + independentVowel + ")" + variationSelector + "?)*" + syllableTail + ")";
            // Punctuation forms a cluster only when a visarga follows it.
            String punctuationCluster = "(" + punctuation + visarga + ")";
            // A broken cluster has no base at all, so marks with no consonant before them still
            // fall into some match.
            String brokenCluster = "(" + kinzi + "?" + variationSelector + "?" + syllableTail + ")";
            // Alternatives are tried left to right, so at a given position a full consonant
            // syllable is preferred over a lone joiner or a broken cluster.
            return "(" + consonantSyllable + "|" + joiners + "|" + punctuationCluster + "|" + brokenCluster + ")";
        }
    }
}
