/*
 * Shapes the active range of an Arabic glyph line with OpenType features in a fixed order: ccmp,
 * then the init, medi and fina positional forms, then rlig, then liga and mset, then curs, mark
 * and mkmk. The range is copied out, shaped on its own, and spliced back between the untouched
 * prefix and suffix. Positional forms come from splitting the copy into joining words, tagging
 * each word's first, middle and last non-mark glyphs, and then substituting the tagged glyphs one
 * at a time. Mark detection uses the font's GDEF glyph class table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;

namespace iText.Typography.Shaping {
    internal sealed class ArabicScriptShaper {
        /// <summary>
        /// The lookup into this table is a binary search, so the entries must stay in ascending
        /// order. Letters listed here never open a joining word, and they close any word they
        /// appear in once the marks that follow them are passed.
        /// </summary>
        private static readonly int[] ARABIC_LETTERS_WHICH_HAVE_ONLY_ISOLATED_AND_FINAL_FORMS = new int[] { 0x0627,
            0x0629, 0x062F, 0x0630, 0x0631, 0x0632, 0x0648, 0x06CA };

        private ArabicScriptShaper() {
        }

        /// <summary>
        /// Returns true if any stage changed the glyphs. Example: a 10-glyph line with range [2,6),
        /// whose 4 active glyphs shape into 3, ends up with 9 glyphs and range [2,5), and the
        /// prefix and suffix glyphs are unchanged.
        /// </summary>
        internal static bool ApplyArabicScript(TrueTypeFont font, GlyphLine glyphLine, IDictionary<String, IList
             <OpenTableLookup>> scriptFeatures) {
            GlyphLine tmp = glyphLine.Copy(glyphLine.GetStart(), glyphLine.GetEnd());

            bool transformed = Feature.TransformLine(CommonsRuntime.Get(scriptFeatures, "ccmp")
                , tmp);
            // Contributes false without touching the copy unless the features hold all three of
            // init, medi and fina.
            transformed |= ApplyInitMediFinaShaping(tmp, scriptFeatures, font.GetGdefTable());

            IList<OpenTableLookup> lookups = Feature.CollectLookups(scriptFeatures, JavaUtil.ArraysAsList("rlig"), false);
            // Earlier stages can add or remove glyphs and move the markers, so the range is reset
            // to the whole copy before each stage; without the reset, later features could skip
            // new or shifted glyphs.
            tmp.SetStart(0);
            tmp.SetEnd(tmp.Size());
            transformed |= Feature.TransformLine(lookups, tmp);

            // These lookups run in the listed feature order; only the positioning group below is
            // sorted by lookup-list index.
            lookups = Feature.CollectLookups(scriptFeatures, JavaUtil.ArraysAsList("liga", "mset"), false);
            tmp.SetStart(0);
            tmp.SetEnd(tmp.Size());
            transformed |= Feature.TransformLine(lookups, tmp);

            // Sorting puts the curs, mark and mkmk lookups in the font's lookup-list order, which
            // TransformLine expects.
            lookups = Feature.CollectLookups(scriptFeatures, JavaUtil.ArraysAsList("curs", "mark", "mkmk"), true);
            tmp.SetStart(0);
            tmp.SetEnd(tmp.Size());
            transformed |= Feature.TransformLine(lookups, tmp);

            GlyphLine newGlyphLine = new GlyphLine();
            if (glyphLine.GetStart() != 0) {
                newGlyphLine.Add(glyphLine.Copy(0, glyphLine.GetStart()));
            }

            // The start marker goes right after the prefix, so the shaped glyphs become the new
            // active range whatever their count.
            newGlyphLine.SetStart(newGlyphLine.Size());
            newGlyphLine.Add(tmp);
            newGlyphLine.SetEnd(newGlyphLine.Size());
            if (glyphLine.GetEnd() != glyphLine.Size()) {
                newGlyphLine.Add(glyphLine.Copy(glyphLine.GetEnd(), glyphLine.Size()));
            }
            glyphLine.ReplaceContent(newGlyphLine);

            return transformed;
        }

        private static bool ApplyInitMediFinaShaping(GlyphLine glyphLine, IDictionary<String, IList<OpenTableLookup
            >> scriptFeatures, OpenTypeGdefTableReader gdefTableReader) {
            IList<OpenTableLookup> initLookups = CommonsRuntime.Get(scriptFeatures, "init");
            IList<OpenTableLookup> mediLookups = CommonsRuntime.Get(scriptFeatures, "medi");
            IList<OpenTableLookup> finaLookups = CommonsRuntime.Get(scriptFeatures, "fina");

            if (initLookups == null || mediLookups == null || finaLookups == null) {
                return false;
            }

            // Each glyph is wrapped so it can carry a pending positional-form flag, which starts
            // as NONE.
            for (int i = 0; i < glyphLine.Size(); i++) {
                glyphLine.Set(i, new ArabicScriptShaper.ArabicGlyph(glyphLine.Get(i)));
            }
            IList<int> arabicWordBoundaries = SplitArabicGlyphLineIntoWords(glyphLine, gdefTableReader);

            // Apply required features
            for (int i = 0; i < arabicWordBoundaries.Count; i += 2) {
                // Boundaries come in pairs. A word with only one non-mark glyph gets no flag and
                // keeps its isolated form. For non-mark glyphs at 0, 2 and 3 with a mark at 1, the
                // tags are INIT, MEDI and FINA, and the mark keeps NONE.
                IList<int> nonMarkGlyphs = GetIndexesOfNonMarkGlyphs(glyphLine, arabicWordBoundaries[i], arabicWordBoundaries
                    [i + 1], gdefTableReader);
                if (nonMarkGlyphs.Count > 1) {
                    ((ArabicScriptShaper.ArabicGlyph)glyphLine.Get(nonMarkGlyphs[0])).feature = ArabicScriptShaper.ArabicFeatures
                        .INIT;
                    ((ArabicScriptShaper.ArabicGlyph)glyphLine.Get(nonMarkGlyphs[nonMarkGlyphs.Count - 1])).feature = 
                        ArabicScriptShaper.ArabicFeatures.FINA;
                }
                if (nonMarkGlyphs.Count > 2) {
                    for (int j = 1; j < nonMarkGlyphs.Count - 1; j++) {
                        ((ArabicScriptShaper.ArabicGlyph)glyphLine.Get(nonMarkGlyphs[j])).feature = ArabicScriptShaper.ArabicFeatures
                            .MEDI;
                    }
                }
            }

            int index = 0;
            bool transformed = false;
            // Each pass finds the first glyph that still carries a flag, clears the flag, points
            // the line's index at it and applies that form's lookups to that one glyph. The scan
            // then restarts from 0, because a substitution can change the line and saved positions
            // may no longer hold. Clearing the flag first keeps a restarted scan from picking the
            // same glyph again.
            while (index < glyphLine.Size()) {
                Glyph glyph = glyphLine.Get(index);
                // TransformOne works at the line's current index, so the index must be set before
                // any lookup runs.
                glyphLine.SetIdx(index);
                if (glyph is ArabicScriptShaper.ArabicGlyph) {
                    ArabicScriptShaper.ArabicGlyph arabicGlyph = (ArabicScriptShaper.ArabicGlyph)glyph;
                    if (arabicGlyph.feature == ArabicScriptShaper.ArabicFeatures.INIT) {
                        arabicGlyph.feature = ArabicScriptShaper.ArabicFeatures.NONE;
                        transformed |= Feature.TransformOne(initLookups, glyphLine);
                        index = 0;
                        continue;
                    }
                    if (arabicGlyph.feature == ArabicScriptShaper.ArabicFeatures.MEDI) {
                        arabicGlyph.feature = ArabicScriptShaper.ArabicFeatures.NONE;
                        transformed |= Feature.TransformOne(mediLookups, glyphLine);
                        index = 0;
                        continue;
                    }
                    if (arabicGlyph.feature == ArabicScriptShaper.ArabicFeatures.FINA) {
                        arabicGlyph.feature = ArabicScriptShaper.ArabicFeatures.NONE;
                        transformed |= Feature.TransformOne(finaLookups, glyphLine);
                        index = 0;
                        continue;
                    }
                }
                ++index;
            }
            return transformed;
        }

        // Now we simplify detection of the boundaries by making certain assumptions:
        // - there should be not gaps between words, only single space is accepted
        // - rigs from different spaces should not be linked together by rlig feature to simplify the analysis
        private static IList<int> GetIndexesOfNonMarkGlyphs(GlyphLine glyphLine, int start, int end, OpenTypeGdefTableReader
             gdefTableReader) {
            IList<int> indexesOfNonMarkGlyphs = new List<int>();
            for (int i = start; i < end; i++) {
                int code = glyphLine.Get(i).GetCode();
                if (!gdefTableReader.GetGlyphClassTable().IsMarkOtfClass(code)) {
                    indexesOfNonMarkGlyphs.Add(i);
                }
            }
            return indexesOfNonMarkGlyphs;
        }

        // All lists in the returned list have even size. Words with index 2*n start with indices.get(2*n), inclusively,
        // and ends with indices.get(2*n+1), exclusively.
        private static IList<int> SplitArabicGlyphLineIntoWords(GlyphLine glyphLine, OpenTypeGdefTableReader gdefTableReader
            ) {
            // Outside a word, an Arabic glyph that can take a medial form opens a word at its
            // index. Inside a word, a non-Arabic glyph closes the word before itself. A non-mark
            // letter that cannot be medial marks a hard stop, and the word then closes after the
            // first glyph not followed by a mark. Example: for a medial-capable letter, a table
            // letter, a mark and another letter, the word opens at 0, the hard stop is seen at 1,
            // the mark at 2 is kept, and the word is [0,3).
            IList<int> result = new List<int>();
            bool previousCanBeMedial = false;
            bool hasHardStop = false;
            for (int i = 0; i < glyphLine.Size(); i++) {
                Glyph glyph = glyphLine.Get(i);
                bool isMark = gdefTableReader.GetGlyphClassTable().IsMarkOtfClass(glyph.GetCode());
                // The look-ahead stops at the line's size, like the loop itself.
                bool nextIsMark = i + 1 < glyphLine.Size() && gdefTableReader.GetGlyphClassTable().IsMarkOtfClass(glyphLine
                    .Get(i + 1).GetCode());
                bool isArabic = IsArabic(glyph, isMark);
                if (previousCanBeMedial) {
                    // Marks never count as hard stops, so a mark after a joining letter keeps the
                    // word open.
                    bool hasHardStopNow = !isMark && !CanArabicLetterBeMedial(glyph.GetUnicodeString());
                    if ((!nextIsMark && (hasHardStopNow || hasHardStop)) || !isArabic) {
                        if (!isArabic) {
                            result.Add(i);
                        }
                        else {
                            // Next glyph is from the next boundary - just add 1 to the index.
                            result.Add(i + 1);
                        }
                        previousCanBeMedial = false;
                        hasHardStop = false;
                    }
                    else {
                        // Once set, the hard stop lasts until the word closes; a later joining
                        // letter does not clear it.
                        if (!hasHardStop) {
                            hasHardStop = hasHardStopNow;
                        }
                    }
                }
                else {
                    if (isArabic && CanArabicLetterBeMedial(glyph.GetUnicodeString())) {
                        result.Add(i);
                        previousCanBeMedial = true;
                    }
                }
            }
            // A word still open at the end of the line is closed at the line's size, which keeps
            // the list length even.
            if (result.Count % 2 != 0) {
                result.Add(glyphLine.Size());
            }
            return result;
        }

        private static bool IsArabic(Glyph glyph, bool isMark) {
            // Marks count as Arabic whatever their code point, so diacritics inside a word never
            // close it.
            if (isMark) {
                return true;
            }
            int unicode = glyph.GetUnicode();
            if (JavaUtil.IsValidCodePoint(unicode) && UnicodeScript.ARABIC == UnicodeScriptUtil.Of(unicode)) {
                return true;
            }
            // Tatweel
            return 0x0640 == unicode;
        }

        /// <summary> The shapeability is defined by forms[2] from Letters.txt in Unicode DUCET Algorithm.
        ///     https://www.microsoft.com/typography/otspec/ttochap1.htm#shapeability
        ///     "The Letters.txt file in DUCET defines the four presentation forms applicable
        ///      for each Arabic character and which of those forms that are shapeable."
        /// </summary>
        /// <param name="letter">letter String (one code point with possible accents).</param>
        /// <returns>true if letter can change its form from isolated form in text.</returns>
        private static bool CanArabicLetterBeMedial(String letter) {
            // Compatibility decomposition splits a precomposed letter into its base and its marks.
            // The letter then counts as non-medial if any UTF-16 unit of the decomposition is in
            // the table.
            String letterKD = StringUtil.Normalize(letter, NormalizationForm.FormKD);
            for (int i = 0; i < letterKD.Length; i++) {
                if (JavaUtil.ArraysBinarySearch(ARABIC_LETTERS_WHICH_HAVE_ONLY_ISOLATED_AND_FINAL_FORMS, (int
                    )letterKD[i]) >= 0) {
                    return false;
                }
            }
            return true;
        }

        private class ArabicGlyph : Glyph {
            /// <summary>
            /// Starts as NONE, the first enum member; only ApplyInitMediFinaShaping sets it, and it
            /// clears the flag before substituting.
            /// </summary>
            internal ArabicScriptShaper.ArabicFeatures feature;

            internal ArabicGlyph(Glyph glyph)
                : base(glyph) {
            }
        }

        private enum ArabicFeatures {
            NONE,
            INIT,
            MEDI,
            FINA
        }
    }
}
