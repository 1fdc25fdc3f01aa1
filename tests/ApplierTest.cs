/*
 * Tests TypographyApplier in its role as the host's typography plug-in. They cover its
 * registration in TypographyUtils, the scripts it reports with and without a configurator, the
 * fonts it ships, the line-break offsets it gives, and when it raises its usage event through
 * EventManager. The event tests share one singleton manager, so each test registers a handler that
 * keeps only events carrying its own fresh meta-info object. That filter lets the counts stay
 * exact however the tests are ordered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iText.Commons.Actions;
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Sequence;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.Layout.Properties;
using iText.Layout.Renderer;
using iText.Typography.Config;
using iText.Typography.Shaping;
using Xunit;
using static iText.Typography.TestSupport;

namespace iText.Typography {
    public class ApplierTest {
        /// <summary>
        /// The order matters twice: the shipped-font test expects the keys as Regular then Bold for
        /// each family in this order, and it pairs each family with the letter at the same position
        /// in LETTERS.
        /// </summary>
        private static readonly String[] FAMILIES = { "NotoSansArabic", "NotoSansGurmukhi", "NotoSansMyanmar",
            "NotoSansOriya", "NotoSerifBengali", "NotoSerifDevanagari", "NotoSerifGujarati", "NotoSerifHebrew",
            "NotoSerifKannada", "NotoSerifKhmer", "NotoSerifMalayalam", "NotoSerifMyanmar", "NotoSerifTamil",
            "NotoSerifTelugu", "NotoSerifThai" };

        /// <summary>
        /// One letter per family, in FAMILIES order. Font name i uses LETTERS[i / 2], so both
        /// weights of a family share a letter; for example, i = 3 (NotoSansGurmukhi-Bold) reads
        /// LETTERS[1].
        /// </summary>
        private static readonly String LETTERS = "بਕကକকकકאಕកകကகకก";

        /// <summary>
        /// An empty class whose only use is its identity: an instance tags the events of one test
        /// so that Collect can tell them apart.
        /// </summary>
        private sealed class TestMetaInfo : IMetaInfo {
        }

        [Fact]
        public void RegisterForLayoutPutsTheApplierWhereTheHostFindsIt() {
            TypographyApplier.RegisterForLayout();
            Assert.IsType<TypographyApplier>(TypographyUtils.typographyApplierInstance);
            Assert.True(TypographyUtils.typographyApplierInstance.IsPdfCalligraphInstance());
        }

        [Fact]
        public void SupportedScriptsAreTheShapedOnesPlusTheConfiguredOnes() {
            // These are the scripts reported with no configurator. Both sides are sorted before
            // comparing, so the order the applier returns them in is not under test.
            UnicodeScript[] shaped = { UnicodeScript.ARABIC, UnicodeScript.GREEK, UnicodeScript.CYRILLIC,
                UnicodeScript.LATIN, UnicodeScript.ARMENIAN, UnicodeScript.GEORGIAN, UnicodeScript.OGHAM,
                UnicodeScript.RUNIC, UnicodeScript.DEVANAGARI, UnicodeScript.BENGALI, UnicodeScript.GURMUKHI,
                UnicodeScript.GUJARATI, UnicodeScript.ORIYA, UnicodeScript.TAMIL, UnicodeScript.TELUGU,
                UnicodeScript.KANNADA, UnicodeScript.MALAYALAM, UnicodeScript.SINHALA, UnicodeScript.KHMER,
                UnicodeScript.HEBREW, UnicodeScript.MYANMAR, UnicodeScript.THAI, UnicodeScript.TIBETAN };
            var applier = Applier();
            Assert.Equal(shaped.OrderBy(s => s), applier.GetSupportedScripts().OrderBy(s => s));
            // An argument that is not a TypographyConfigurator must give the same set as no
            // configurator.
            Assert.Equal(shaped.OrderBy(s => s), applier.GetSupportedScripts("not a configurator").OrderBy(s => s));
            var configurator = new TypographyConfigurator()
                .AddFeatureConfig(new StandardScriptConfig(new List<UnicodeScript> { UnicodeScript.HANGUL }));
            // Assert.Equal compares sequences, so a script the applier returned twice, or HANGUL
            // being added to a set that already held it, would fail this.
            Assert.Equal(shaped.Append(UnicodeScript.HANGUL).OrderBy(s => s),
                applier.GetSupportedScripts(configurator).OrderBy(s => s));
        }

        [Fact]
        public void LoadShippedFontsGivesRegularAndBoldOfEachFamily() {
            IDictionary<String, byte[]> fonts = Applier().LoadShippedFonts();
            String[] names = FAMILIES.SelectMany(f => new[] { f + "-Regular", f + "-Bold" }).ToArray();
            // This compares sequences, so the dictionary must enumerate its keys in exactly the
            // order of names, not merely hold the same keys.
            Assert.Equal(names, fonts.Keys);
            String fontDir = AppContext.BaseDirectory;
            // Walks up from the test output directory until one holds src/font. If no ancestor
            // does, GetDirectoryName eventually returns null and Path.Combine throws, failing the
            // test.
            while (!Directory.Exists(Path.Combine(fontDir, "src", "font"))) {
                fontDir = Path.GetDirectoryName(fontDir.TrimEnd(Path.DirectorySeparatorChar));
            }
            for (int i = 0; i < names.Length; i++) {
                // The shipped bytes must match the repository's .ttf file byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(fontDir, "src", "font", names[i] + ".ttf")), fonts[names[i]]);
                int letter = LETTERS[i / 2];
                // Checks that each font has a glyph for its family's letter, which catches a name
                // mapped to a font of another script.
                Assert.NotNull(new TrueTypeFont(fonts[names[i]]).GetGlyph(letter));
            }
        }

        [Fact]
        public void PossibleBreaksFollowTheWords() {
            var applier = Applier();
            // The offsets are the positions after which a line may break, with the string's end
            // included. "Hello " ends at 6, "world-" ends at 12, and the string's end is 16.
            Assert.Equal(new[] { 6, 12, 16 }, applier.GetPossibleBreaks("Hello world-wide"));
            // Empty input gives no breaks at all, not a single break at 0.
            Assert.Empty(applier.GetPossibleBreaks(""));
        }

        [Fact]
        public void UsageEventGoesToTheEventManagerOncePerSequenceId() {
            var applier = Applier();
            IList<AbstractProductProcessITextEvent> events = Collect(out IMetaInfo meta);
            TrueTypeFont font = Font("NotoSerifDevanagari-Regular");
            SequenceId id = new SequenceId();
            // Shaping this text must report a change (true). The bidi call that follows uses the
            // same SequenceId.
            Assert.True(applier.ApplyOtfScript(font, Line(font, "कि"), UnicodeScript.DEVANAGARI, null, id, meta));
            applier.GetBidiLevels(BaseDirection.DEFAULT_BIDI, new[] { 0x915 }, id, meta);
            // Two calls under one SequenceId must produce exactly one event.
            AbstractProductProcessITextEvent e = Assert.Single(events);
            Assert.Equal("shape-scripts", e.GetEventType());
            Assert.Equal("pdfCalligraph", e.GetProductName());
            Assert.Same(id, e.GetSequenceId());
        }

        [Fact]
        public void WithoutSequenceIdEveryChangingCallRaisesTheEvent() {
            var applier = Applier();
            IList<AbstractProductProcessITextEvent> events = Collect(out IMetaInfo meta);
            // The font is looked up by its file name here, unlike the family-and-style names used
            // elsewhere.
            TrueTypeFont font = Font("DejaVuSans.ttf");
            applier.GetBidiLevels(BaseDirection.LEFT_TO_RIGHT, new[] { 0x61 }, null, meta);
            applier.GetBidiLevels(BaseDirection.LEFT_TO_RIGHT, new[] { 0x61 }, null, meta);
            Assert.True(applier.ApplyKerning(font, Line(font, "AV"), null, meta));
            // With no SequenceId, every call counts: the two bidi calls and the kerning of "AV"
            // make 3 events. Both bidi calls raise one even though their input is plain
            // left-to-right text.
            Assert.Equal(3, events.Count);
            Assert.False(applier.ApplyOtfScript(font, Line(font, "abc"), UnicodeScript.LATIN, null, null, meta));
            Assert.False(applier.ApplyOtfScript(font, Line(font, "123"), null, null, null, meta));
            Assert.False(applier.ApplyKerning(font, Line(font, "AB"), null, meta));
            // None of these three calls changes its line (each returns false), and none raises an
            // event, so the count stays at 3.
            Assert.Equal(3, events.Count);
        }

        /// <summary>
        /// Registers a handler on the shared EventManager that keeps only events whose meta-info is
        /// the new object handed back through meta. The handler stays registered for the rest of
        /// the run, and the identity check keeps other tests' events out of the list.
        /// </summary>
        private static IList<AbstractProductProcessITextEvent> Collect(out IMetaInfo meta) {
            // The handler captures the local own rather than meta because a C# lambda cannot
            // capture an out parameter; both hold the same object.
            IMetaInfo own = meta = new TestMetaInfo();
            List<AbstractProductProcessITextEvent> events = new List<AbstractProductProcessITextEvent>();
            EventManager.GetInstance().Register(e => {
                if (e.GetMetaInfo() == own) {
                    events.Add(e);
                }
            });
            return events;
        }
    }
}
