/*
 * Gives each Indic character category a small char code, maps every code to a distinct letter, and
 * builds one regular expression for a syllable from those letters. The pattern holds only these
 * letters and regex syntax, so it can only match text in which each glyph is written as its
 * category letter. GetSyllableRegex reads the letters through GetCategoryRegexChar, which relies
 * on the map the static constructor fills before first use. Separate predicates test whether a
 * code point lies in a given script's 128-code-point block.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font.Otf;

namespace iText.Typography.Ordering.Indic
{
    public sealed class IndicCategory
    {
        /// <summary>
        /// The codes are char constants with values 0x00 to 0x12 in declared order, then OT_CM2 at
        /// 0x1F. Each is widened to int when used as a map key or passed to GetCategoryRegexChar.
        /// </summary>
        public const char OT_X = '\u0000';

        //consonant
        public const char OT_C = '\u0001';

        //vowel
        public const char OT_V = '\u0002';

        public const char OT_N = '\u0003';

        //halant
        public const char OT_H = '\u0004';

        //zero width non-joiner
        public const char OT_ZWNJ = '\u0005';

        //zero width joiner
        public const char OT_ZWJ = '\u0006';

        public const char OT_M = '\u0007';

        public const char OT_SM = '\u0008';

        public const char OT_VD = '\u0009';

        //anusvara
        public const char OT_A = '\u000A';

        //placeholder
        public const char OT_PLACEHOLDER = '\u000B';

        //dotted circle
        public const char OT_DOTTEDCIRCLE = '\u000C';

        public const char OT_RS = '\u000D';

        public const char OT_Coeng = '\u000E';

        public const char OT_Repha = '\u000F';

        public const char OT_Ra = '\u0010';

        public const char OT_CM = '\u0011';

        public const char OT_Symbol = '\u0012';

        /// <summary>
        /// This is 0x1F, not 0x13, so codes 0x13 to 0x1E get no letter, and only the twenty
        /// constants listed in the static constructor can be looked up.
        /// </summary>
        public const char OT_CM2 = '\u001F';

        // Static fields
        private static readonly IDictionary<int, char?> categoryRegexChars;

        /// <summary>
        /// Runs once before first use. The letters must stay pairwise distinct, and case matters:
        /// z/Z, a/A, r/R, c/C, s/S, v/V and h/H each name different categories, so case-insensitive
        /// matching would merge them.
        /// </summary>
        static IndicCategory()
        {
            categoryRegexChars = new LinkedDictionary<int, char?>();
            categoryRegexChars.Put(OT_X, 'X');
            categoryRegexChars.Put(OT_C, 'C');
            categoryRegexChars.Put(OT_V, 'V');
            categoryRegexChars.Put(OT_N, 'N');
            categoryRegexChars.Put(OT_H, 'H');
            categoryRegexChars.Put(OT_ZWNJ, 'z');
            categoryRegexChars.Put(OT_ZWJ, 'Z');
            categoryRegexChars.Put(OT_M, 'M');
            categoryRegexChars.Put(OT_SM, 'S');
            categoryRegexChars.Put(OT_VD, 'D');
            categoryRegexChars.Put(OT_A, 'A');
            categoryRegexChars.Put(OT_PLACEHOLDER, 'P');
            categoryRegexChars.Put(OT_DOTTEDCIRCLE, 'o');
            categoryRegexChars.Put(OT_RS, 'r');
            categoryRegexChars.Put(OT_Coeng, 'v');
            categoryRegexChars.Put(OT_Repha, 'a');
            categoryRegexChars.Put(OT_Ra, 'R');
            categoryRegexChars.Put(OT_CM, 'c');
            categoryRegexChars.Put(OT_Symbol, 'h');
            categoryRegexChars.Put(OT_CM2, 's');
        }

        // Constructors
        private IndicCategory()
        {
        }

        // Methods
        public static char GetCategoryRegexChar(int category)
        {
            // Looks up the letter and unboxes the nullable char; for example OT_Coeng (0x0E)
            // yields 'v'.
            return (char) categoryRegexChars.Get(category);
        }

        /// <summary>
        /// Builds the pattern anew on every call by string concatenation; nothing is cached. Small
        /// groups are built first and then nested into five syllable kinds, so each later string
        /// depends on the earlier ones.
        /// </summary>
        public static String GetSyllableRegex()
        {
            //build categories
            //consonant
            String consonant = GetCategoryRegexChar(OT_C).ToString();

            //vowel
            String vowel = GetCategoryRegexChar(OT_V).ToString();

            //number
            String number = GetCategoryRegexChar(OT_N).ToString();

            //halant
            String halant = GetCategoryRegexChar(OT_H).ToString();

            //zero-width non joiner
            String zwnj = GetCategoryRegexChar(OT_ZWNJ).ToString();

            //zero-width joiner
            String zwj = GetCategoryRegexChar(OT_ZWJ).ToString();

            //modifier vowel
            String modVowel = GetCategoryRegexChar(OT_M).ToString();

            //stress mark
            String stressMark = GetCategoryRegexChar(OT_SM).ToString();

            //vowel dependent
            String vowelDep = GetCategoryRegexChar(OT_VD).ToString();

            //anusvara
            String anusvara = GetCategoryRegexChar(OT_A).ToString();

            //placeholder
            String placeHolder = GetCategoryRegexChar(OT_PLACEHOLDER).ToString();

            //dotted circle
            String dottedCircle = GetCategoryRegexChar(OT_DOTTEDCIRCLE).ToString();

            String raStub = GetCategoryRegexChar(OT_RS).ToString();

            //coeng
            String coeng = GetCategoryRegexChar(OT_Coeng).ToString();

            //repha
            String repha = GetCategoryRegexChar(OT_Repha).ToString();

            //Ra
            String ra = GetCategoryRegexChar(OT_Ra).ToString();

            //conjoiner
            String conjoiner = GetCategoryRegexChar(OT_CM).ToString();

            //symbolCM
            String symbolCM = GetCategoryRegexChar(OT_Symbol).ToString();

            String specialCM = GetCategoryRegexChar(OT_CM2).ToString();

            //build groups
            String consonantOrRa = "((" + consonant + "|" + ra + "))";
            // With the letters above this is "(((z?r)?(NN?)?))": an optional ZWNJ-then-RS pair
            // followed by one or two 'N'. Every part is optional, so it can also match the empty
            // string.
            String numberGroup = "(((" + zwnj + "?" + raStub + ")?(" + number + number + "?)?))";
            String raVariant = "(" + zwj + "|" + zwnj + ")";
            String halantOrCoeng = "(" + halant + "|" + coeng + ")";
            String reph = "((" + ra + halant + "|" + repha + "))";
            String consonantGroup = "(" + consonantOrRa + zwj + "?" + numberGroup + "?)";
            String forcedRa = "(" + zwj + halant + zwj + ra + ")";
            String symbol = "(" + symbolCM + number + "?)";
            // This allows up to three ZWJ/ZWNJ letters, one 'M' and an optional 'N', then either
            // an 'H' or the forced-Ra sequence "ZHZR".
            String modVowelGroup = "(" + raVariant + "{0,3}" + modVowel + number + "?(" + halant + "|" + forcedRa + ")?)";
            // The ? after {0,3} makes the anusvara repeat lazy, so it takes as few 'A' as the rest
            // of the overall match allows. At most two 'D' follow.
            String syllableTail = "((" + raVariant + "?" + stressMark + stressMark + "?" + zwnj + "?)?" + anusvara + "{0,3}?" + vowelDep + "{0,2})";
            String halantGroup = "((" + raVariant + "?" + halantOrCoeng + "(" + zwj + number + "?)?))";
            String finalHalantGroup = "(" + halantGroup + "|" + halantOrCoeng + zwnj + ")";
            String medialGroup = "(" + conjoiner + "?" + specialCM + "?)";
            String halantOrModVowelGroup = "((" + finalHalantGroup + "|(" + halantOrCoeng + zwj + ")?" + modVowelGroup + "{0,4})(" + coeng + "(" + consonantGroup + "|" + vowel + "))?)";
            //syllable kinds
            String consonantSyllable = "(" + repha + "?(" + consonantGroup + halantGroup + "){0,4}" + consonantGroup + medialGroup + halantOrModVowelGroup + syllableTail + ")";
            // After the optional reph and 'V', either a single ZWJ ends the syllable, or up to
            // four halant-plus-consonant pairs continue into the same medial, matra and tail
            // groups as a consonant syllable.
            String vowelSyllable = "(" + reph + "?" + vowel + numberGroup + "?(" + zwj + "|(" + halantGroup + consonantGroup + "){0,4}" + medialGroup + halantOrModVowelGroup + syllableTail + "))";
            String standaloneCluster = "((" + repha + "?" + placeHolder + "|" + reph + "?" + dottedCircle + ")" + numberGroup + "?(" + halantGroup + consonantGroup + "){0,4}" + medialGroup + halantOrModVowelGroup + syllableTail + ")";
            String symbolCluster = "(" + symbol + syllableTail + ")";
            // Every component here is optional, so this last alternative can match an empty
            // string. .NET tries alternatives left to right, so it is reached only where the four
            // before it fail at that position.
            String brokenCluster = "(" + reph + "?" + numberGroup + "?(" + halantGroup + consonantGroup + "){0,4}" + medialGroup + halantOrModVowelGroup + syllableTail + ")";
            //top-level regular expression
            return "(" + consonantSyllable + "|" + vowelSyllable + "|" + standaloneCluster + "|" + symbolCluster + "|" + brokenCluster + ")";
        }

        public static bool IsDeva(int u)
        {
            return InHalfBlock(u, 0x900);
        }

        public static bool IsBeng(int u)
        {
            return InHalfBlock(u, 0x980);
        }

        public static bool IsGuru(int u)
        {
            return InHalfBlock(u, 0xa00);
        }

        public static bool IsGujr(int u)
        {
            return InHalfBlock(u, 0xa80);
        }

        public static bool IsOrya(int u)
        {
            return InHalfBlock(u, 0xb00);
        }

        public static bool IsTaml(int u)
        {
            return InHalfBlock(u, 0xb80);
        }

        public static bool IsTelu(int u)
        {
            return InHalfBlock(u, 0xc00);
        }

        public static bool IsKnda(int u)
        {
            return InHalfBlock(u, 0xc80);
        }

        public static bool IsMlym(int u)
        {
            return InHalfBlock(u, 0xd00);
        }

        public static bool IsSinh(int u)
        {
            return InHalfBlock(u, 0xd80);
        }

        public static bool IsKhmr(int u)
        {
            return InHalfBlock(u, 0x1780);
        }

        /// <summary>
        /// Clears the low seven bits and compares the result with the block start, so each test
        /// covers exactly base to base+0x7F. For example, 0x94D &amp; ~0x7F = 0x900 passes IsDeva,
        /// while 0x980 stays 0x980 and passes only IsBeng.
        /// </summary>
        private static bool InHalfBlock(int u, int @base)
        {
            return (u & ~0x7f) == @base;
        }
    }
}
