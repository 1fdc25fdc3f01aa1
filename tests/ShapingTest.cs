/*
 * Shapes short strings of several scripts with ApplyOtfScript and checks the glyph codes, their
 * order and their placements. Expected values come from running the font's own lookups directly
 * through ByFeature and Positioned, so no glyph ids are hard-coded. Most tests also check that the
 * shaped line still converts back to the original text, because each glyph keeps its Unicode
 * value.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.Typography.Config;
using Xunit;
using static iText.Typography.TestSupport;

namespace iText.Typography {
    public class ShapingTest {
        [Fact]
        public void ArabicLettersTakeTheirJoiningForms() {
            TrueTypeFont font = Font("NotoSansArabic-Regular");
            GlyphLine line = Line(font, "بيت");
            // ApplyOtfScript returns true when shaping changed the line. The three nulls leave the
            // default configuration in effect.
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.ARABIC, null, null, null));
            // In a three-letter joined word, the first letter takes its init form, the middle
            // letter medi and the last letter fina.
            Assert.Equal(new[] { ByFeature(font, "arab", "init", "ب")[0], ByFeature(font, "arab", "medi", "ي")[0],
                ByFeature(font, "arab", "fina", "ت")[0] }, Codes(line));
            // This makes sure the init form really differs from the nominal glyph, so the check
            // above can fail.
            Assert.NotEqual(Code(font, "ب"), Codes(line)[0]);
            Assert.Equal("بيت", line.ToString());
        }

        [Fact]
        public void ArabicLamAlefLigatesAndMarksSitOnTheirBase() {
            TrueTypeFont font = Font("NotoSansArabic-Regular");
            GlyphLine ligature = Line(font, "لا");
            Applier().ApplyOtfScript(font, ligature, UnicodeScript.ARABIC, null, null, null);
            // Lam and alef merge into one glyph whose Unicode string holds both letters.
            Assert.Equal(1, ligature.Size());
            Assert.Equal("لا", ligature.Get(0).GetUnicodeString());
            GlyphLine marked = Line(font, "بَت");
            Applier().ApplyOtfScript(font, marked, UnicodeScript.ARABIC, null, null, null);
            // The fatha at index 1 keeps its nominal code and only moves. The negative x placement
            // shifts it back over the preceding base.
            Assert.Equal(Code(font, "َ"), marked.Get(1).GetCode());
            Assert.True(marked.Get(1).GetXPlacement() < 0);
        }

        [Fact]
        public void ArabicLamAlefLigatesAcrossAMarkThatStaysAfterIt() {
            TrueTypeFont font = Font("NotoSansArabic-Regular");
            GlyphLine line = Line(font, "لَا");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.ARABIC, null, null, null));
            // The fatha between lam and alef does not block the ligature: the ligature takes index
            // 0 and the mark follows it, so three glyphs become two.
            Assert.Equal(2, line.Size());
            Assert.Equal("لا", line.Get(0).GetUnicodeString());
            Assert.Equal(Code(font, "َ"), line.Get(1).GetCode());
        }

        [Fact]
        public void LatinMarksArePositionedByTheFontsMarkLookups() {
            TrueTypeFont font = Font("DejaVuSans.ttf");
            GlyphLine line = Line(font, "a\u0301");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.LATIN, null, null, null));
            // The expected placement comes from the font's mark and mkmk lookups, applied in
            // lookup-list order.
            GlyphLine expected = Positioned(font, "latn", "a\u0301", "mark", "mkmk");
            // A non-zero placement makes sure the comparison below can fail.
            Assert.NotEqual(0, expected.Get(1).GetXPlacement());
            Assert.Equal(expected.Get(1).GetXPlacement(), line.Get(1).GetXPlacement());
            Assert.Equal(expected.Get(1).GetYPlacement(), line.Get(1).GetYPlacement());
        }

        [Fact]
        public void LatinGetsNoSubstitutionUnlessConfigured() {
            TrueTypeFont font = Font("DejaVuSans.ttf");
            GlyphLine plain = Line(font, "ffi");
            // The default Latin config has no ligature feature, so nothing changes and the call
            // returns false.
            Assert.False(Applier().ApplyOtfScript(font, plain, UnicodeScript.LATIN, null, null, null));
            Assert.Equal(Codes(Line(font, "ffi")), Codes(plain));
            GlyphLine configured = Line(font, "ffi");
            var configurator = new TypographyConfigurator().AddFeatureConfig(new LatinScriptConfig().SetLigaturesApplying(true));
            Assert.True(Applier().ApplyOtfScript(font, configured, UnicodeScript.LATIN, configurator, null, null));
            // With liga turned on, the three letters become the single glyph that the font's liga
            // lookups produce.
            Assert.Equal(ByFeature(font, "latn", "liga", "ffi"), Codes(configured));
            Assert.Single(Codes(configured));
        }

        [Fact]
        public void DevanagariPreBaseMatraMovesBeforeItsConsonant() {
            TrueTypeFont font = Font("NotoSerifDevanagari-Regular");
            GlyphLine line = Line(font, "कि");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.DEVANAGARI, null, null, null));
            // The i-matra moves in front of ka, and the line stays two glyphs long.
            Assert.Equal(2, line.Size());
            Assert.Equal("ि", line.Get(0).GetUnicodeString());
            Assert.Equal(Code(font, "क"), line.Get(1).GetCode());
            Assert.Equal("कि", line.ToString());
        }

        [Fact]
        public void DevanagariConjunctAndRephFollowTheFontsLookups() {
            TrueTypeFont font = Font("NotoSerifDevanagari-Regular");
            GlyphLine conjunct = Line(font, "क्षि");
            Applier().ApplyOtfScript(font, conjunct, UnicodeScript.DEVANAGARI, null, null, null);
            Assert.Equal("ि", conjunct.Get(0).GetUnicodeString());
            // Ka, virama and ssa merge through akhn into one conjunct glyph, and the pre-base
            // matra moves in front of it, so four code points become two glyphs.
            Assert.Equal(ByFeature(font, "dev2", "akhn", "क्ष"), new[] { conjunct.Get(1).GetCode() });
            GlyphLine reph = Line(font, "र्क");
            Applier().ApplyOtfScript(font, reph, UnicodeScript.DEVANAGARI, null, null, null);
            // Ra followed by virama becomes the reph glyph, which moves after the consonant it
            // precedes in the text.
            Assert.Equal(new[] { Code(font, "क"), ByFeature(font, "dev2", "rphf", "र्")[0] }, Codes(reph));
            Assert.Equal("र्क", reph.ToString());
        }

        [Fact]
        public void KhmerSplitVowelIsDecomposedWhenTheFontHasNoPositioningTable() {
            // Cloned so the byte change below stays in this copy.
            byte[] bytes = (byte[]) Applier().LoadShippedFonts()["NotoSerifKhmer-Regular"].Clone();
            // Renaming the GPOS entry of the table directory leaves a font with GSUB alone.
            bytes[System.Text.Encoding.Latin1.GetString(bytes, 0, 512).IndexOf("GPOS")] = (byte) 'X';
            TrueTypeFont font = new TrueTypeFont(bytes);
            Assert.Null(font.GetGposTable());
            GlyphLine line = Line(font, "កើ");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.KHMER, null, null, null));
            // Without GPOS, the vowel sign splits into two glyphs. Its pre-base part U+17C1 moves
            // in front of ka, which makes three glyphs from two code points.
            Assert.Equal(3, line.Size());
            Assert.Equal(new[] { Code(font, "\u17C1"), Code(font, "ក") }, Codes(line)[..2]);
            Assert.Equal("កើ", line.ToString());
        }

        [Fact]
        public void HebrewMarksArePositionedOnly() {
            TrueTypeFont font = Font("NotoSerifHebrew-Regular");
            GlyphLine line = Line(font, "שָׁ");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.HEBREW, null, null, null));
            // Hebrew shaping changes no glyph codes; only the marks get placements, from the
            // font's mark lookups.
            Assert.Equal(Codes(Line(font, "שָׁ")), Codes(line));
            GlyphLine expected = Positioned(font, "hebr", "שָׁ", "mark");
            Assert.NotEqual(0, expected.Get(1).GetXPlacement());
            Assert.Equal(expected.Get(1).GetXPlacement(), line.Get(1).GetXPlacement());
        }

        [Fact]
        public void MyanmarMedialRaMovesBeforeTheBase() {
            TrueTypeFont font = Font("NotoSansMyanmar-Regular");
            GlyphLine line = Line(font, "ကြ");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.MYANMAR, null, null, null));
            // The medial ra moves in front of the base consonant, while ToString still gives the
            // text in its logical order.
            Assert.Equal("ြ", line.Get(0).GetUnicodeString());
            Assert.Equal(Code(font, "က"), line.Get(1).GetCode());
            Assert.Equal("ကြ", line.ToString());
        }

        [Fact]
        public void MyanmarWithoutMym2FeaturesIsShapedAsOneClusterWithoutReordering() {
            TrueTypeFont myanmar = Font("NotoSansMyanmar-Regular");
            GlyphLine line = Line(myanmar, "ကြ");
            // The line is built with the Myanmar font but shaped with the Arabic font, which has
            // no mym2 features, so the glyphs keep their codes and their order.
            Applier().ApplyOtfScript(Font("NotoSansArabic-Regular"), line, UnicodeScript.MYANMAR, null, null, null);
            Assert.Equal(new[] { Code(myanmar, "က"), Code(myanmar, "ြ") }, Codes(line));
        }

        [Fact]
        public void ThaiSaraAmIsSplitIntoNikhahitAndSaraAa() {
            TrueTypeFont font = Font("NotoSerifThai-Regular");
            GlyphLine line = Line(font, "กำ");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.THAI, null, null, null));
            // Sara am splits into nikhahit and sara aa, so the two code points become three
            // glyphs.
            Assert.Equal(new[] { Code(font, "ก"), Code(font, "ํ"), Code(font, "า") }, Codes(line));
            Assert.Equal("กำ", line.ToString());
        }

        [Fact]
        public void ThaiNikhahitMovesBeforeToneMarks() {
            TrueTypeFont font = Font("NotoSerifThai-Regular");
            GlyphLine line = Line(font, "น้ำ");
            Applier().ApplyOtfScript(font, line, UnicodeScript.THAI, null, null, null);
            Assert.Equal(4, line.Size());
            // For no nu, mai tho and sara am, the split nikhahit goes in front of the tone mark
            // and sara aa goes last, which makes four glyphs.
            Assert.Equal(Code(font, "ํ"), line.Get(1).GetCode());
            Assert.Equal("้", line.Get(2).GetUnicodeString());
            Assert.Equal(Code(font, "า"), line.Get(3).GetCode());
            Assert.Equal("น้ำ", line.ToString());
        }

        [Fact]
        public void ThaiToneMarkSitsOnItsBasePastABelowVowel() {
            TrueTypeFont font = Font("NotoSerifThai-Regular");
            GlyphLine alone = Line(font, "ป่");
            Applier().ApplyOtfScript(font, alone, UnicodeScript.THAI, null, null, null);
            GlyphLine pastVowel = Line(font, "ปู่");
            Applier().ApplyOtfScript(font, pastVowel, UnicodeScript.THAI, null, null, null);
            // A non-zero placement makes sure the equality below can fail.
            Assert.NotEqual(0, alone.Get(1).GetXPlacement());
            // The tone mark gets the same placement whether or not the below vowel sits between it
            // and the base, so it is placed against the base.
            Assert.Equal(alone.Get(1).GetXPlacement(), pastVowel.Get(2).GetXPlacement());
        }

        [Fact]
        public void TibetanKeepsTheTextOfEachBreakSegment() {
            TrueTypeFont font = Font("NotoSerifTibetan-Regular.ttf");
            GlyphLine line = Line(font, "བཀྲ་ཤིས");
            Assert.True(Applier().ApplyOtfScript(font, line, UnicodeScript.TIBETAN, null, null, null));
            // Ka and the subjoined ra merge into the glyph that the font's blws lookups give, at
            // index 1.
            Assert.Equal(ByFeature(font, "tibt", "blws", "ཀྲ"), new[] { line.Get(1).GetCode() });
            IList<String> segments = new List<String>();
            ActualTextIterator parts = new ActualTextIterator(line);
            while (parts.HasNext()) {
                segments.Add(parts.Next().GetActualText());
            }
            // The actual text splits after the tsheg, and each segment keeps its own original
            // text.
            Assert.Equal(new[] { "བཀྲ་", "ཤིས" }, segments);
        }

        [Fact]
        public void ConfiguredFeaturesReplaceTheBuiltInShapingInTheirOrder() {
            TrueTypeFont font = Font("NotoSerifDevanagari-Regular");
            GlyphLine akhnFirst = Line(font, "क्षि");
            Applier().ApplyOtfScript(font, akhnFirst, UnicodeScript.DEVANAGARI, Devanagari("akhn", "half"), null, null);
            // A configured feature list replaces the built-in shaping: akhn runs first and forms
            // the conjunct, and the matra is not reordered, so it stays after.
            Assert.Equal(new[] { ByFeature(font, "dev2", "akhn", "क्ष")[0], Code(font, "ि") }, Codes(akhnFirst));
            GlyphLine halfFirst = Line(font, "क्षि");
            Applier().ApplyOtfScript(font, halfFirst, UnicodeScript.DEVANAGARI, Devanagari("half", "akhn"), null, null);
            // With half first, ka and virama become the half form, so akhn no longer matches and
            // ssa stays as its own glyph.
            Assert.Equal(new[] { ByFeature(font, "dev2", "half", "क्")[0], Code(font, "ष"), Code(font, "ि") },
                Codes(halfFirst));
        }

        [Fact]
        public void KerningFromTheFontGoesToTheFirstGlyphOfThePair() {
            TrueTypeFont font = Font("DejaVuSans.ttf");
            GlyphLine line = Line(font, "AVA");
            // Kerning goes into the x advance of the first glyph of each pair. In AVA, A takes the
            // A-V value, V takes the V-A value, and the last A takes 0.
            Assert.True(Applier().ApplyKerning(font, line, null, null));
            int kerning = font.GetKerning(font.GetGlyph('A'), font.GetGlyph('V'));
            Assert.NotEqual(0, kerning);
            Assert.Equal(new[] { kerning, font.GetKerning(font.GetGlyph('V'), font.GetGlyph('A')), 0 },
                new int[] { line.Get(0).GetXAdvance(), line.Get(1).GetXAdvance(), line.Get(2).GetXAdvance() });
        }

        private static TypographyConfigurator Devanagari(params String[] features) {
            // Fills the config's feature list directly, so the features run in exactly the order
            // given.
            AdvancedScriptsConfig config = new AdvancedScriptsConfig(new List<UnicodeScript> { UnicodeScript.DEVANAGARI });
            foreach (String feature in features) {
                config.GetFeaturesList().Add(feature);
            }
            return new TypographyConfigurator().AddFeatureConfig(config);
        }

        /// <summary>The line after the font's own lookups of the given positioning features.</summary>
        private static GlyphLine Positioned(TrueTypeFont font, String scriptTag, String text, params String[] features) {
            // Collects the lookups for the script tag. A feature the font lacks makes the
            // dictionary lookup below throw.
            IDictionary<String, IList<OpenTableLookup>> all = new Dictionary<String, IList<OpenTableLookup>>();
            font.ExtractFeatures(new List<String> { scriptTag }, all);
            List<OpenTableLookup> lookups = new List<OpenTableLookup>();
            foreach (String feature in features) {
                lookups.AddRange(all[feature]);
            }
            // Lookups are gathered in the order of the features argument, so sorting by
            // lookup-list index restores the order in which the font defines them.
            lookups.Sort((a, b) => a.GetIndexInLookupList().CompareTo(b.GetIndexInLookupList()));
            GlyphLine line = Line(font, text);
            foreach (OpenTableLookup lookup in lookups) {
                lookup.TransformLine(line);
            }
            return line;
        }
    }
}
