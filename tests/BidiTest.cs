/*
 * Checks the bidi levels and line reordering of the registered typography applier, with one
 * expected level per code point. Levels feeds the reordering tests too, and Glyphs wraps a font's
 * glyphs as renderer glyphs for ReorderLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.IO.Util;
using iText.Kernel.Font;
using iText.Layout.Properties;
using iText.Layout.Renderer;
using Xunit;
using static iText.Typography.TestSupport;

namespace iText.Typography {
    public class BidiTest {
        /// <summary>
        /// Returns one level per UTF-32 code point; the two trailing arguments are passed as null.
        /// </summary>
        private static byte[] Levels(BaseDirection direction, String text) {
            return Applier().GetBidiLevels(direction, TextUtil.ConvertToUtf32(text), null, null);
        }

        [Fact]
        public void LevelsFollowTheBaseDirection() {
            String text = "abc אבג 123";
            // The Latin letters and the space after them stay at 0, the Hebrew letters and the
            // space after them take 1, and the digits take 2.
            byte[] leftToRight = { 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2 };
            Assert.Equal(leftToRight, Levels(BaseDirection.LEFT_TO_RIGHT, text));
            Assert.Equal(new byte[] { 2, 2, 2, 1, 1, 1, 1, 1, 2, 2, 2 }, Levels(BaseDirection.RIGHT_TO_LEFT, text));
            // With DEFAULT_BIDI the first strong character sets the paragraph direction; here it
            // is Latin, so the result matches the explicit left-to-right case.
            Assert.Equal(leftToRight, Levels(BaseDirection.DEFAULT_BIDI, text));
            // Hebrew comes first here, so the paragraph runs right to left: the Hebrew letters and
            // the space take 1 and the Latin letters take 2.
            Assert.Equal(new byte[] { 1, 1, 1, 2, 2, 2 }, Levels(BaseDirection.DEFAULT_BIDI, "אב abc"));
            Assert.Empty(Levels(BaseDirection.DEFAULT_BIDI, ""));
        }

        [Fact]
        public void BracketPairsTakeTheDirectionOfTheirContent() {
            // Without the bracket pair rule the closing bracket would take the paragraph's level 1.
            Assert.Equal(new byte[] { 2, 2, 2, 2, 1 }, Levels(BaseDirection.RIGHT_TO_LEFT, "a(b)ג"));
            // In a left-to-right paragraph, brackets around Hebrew stay at level 1 with their
            // content, while the space and the Latin letter fall to 0.
            Assert.Equal(new byte[] { 1, 1, 1, 1, 1, 0, 0 }, Levels(BaseDirection.LEFT_TO_RIGHT, "א(ב)ג a"));
        }

        [Fact]
        public void ReorderLineReversesRightToLeftRunsAndMirrorsBrackets() {
            TrueTypeFont font = Font("DejaVuSans.ttf");
            String text = "א(ב) x";
            IList<LineRenderer.RendererGlyph> line = Glyphs(font, text);
            byte[] levels = Levels(BaseDirection.LEFT_TO_RIGHT, text);
            // The four glyphs at level 1 are reversed: visual slot 0 shows logical index 3, down
            // to slot 3, which shows index 0. The space and x at level 0 keep indices 4 and 5.
            Assert.Equal(new[] { 3, 2, 1, 0, 4, 5 }, Applier().ReorderLine(line, levels, levels));
            // Reversal gives ) ב ( א, and mirroring swaps each bracket, which gives ( ב ) א.
            Assert.Equal(new[] { '(', 'ב', ')', 'א', ' ', 'x' }, line.Select(g => (char) g.GetGlyph().GetUnicode()));
            // Mirroring replaces the glyph code as well as the Unicode value.
            Assert.Equal(Code(font, "("), line[0].GetGlyph().GetCode());
        }

        [Fact]
        public void ReorderLineMovesAnchorDeltasWithTheirGlyphsAndNeedsParagraphLevels() {
            TrueTypeFont font = Font("DejaVuSans.ttf");
            IList<LineRenderer.RendererGlyph> line = Glyphs(font, "אבג");
            Glyph attached = line[1].GetGlyph();
            // A delta of -1 ties the middle glyph to the glyph before it.
            attached.SetAnchorDelta(-1);
            byte[] levels = { 1, 1, 1 };
            // With null as the last argument, ReorderLine returns null and leaves the line as it
            // was.
            Assert.Null(Applier().ReorderLine(line, levels, null));
            Assert.Same(attached, line[1].GetGlyph());
            Applier().ReorderLine(line, levels, levels);
            // After the reversal the anchor glyph comes after the attached glyph, so the delta
            // flips to +1. The original Glyph object still holds -1, so the reordered line holds a
            // changed copy.
            Assert.Equal(1, line[1].GetGlyph().GetAnchorDelta());
            Assert.Equal(-1, attached.GetAnchorDelta());
        }

        private static IList<LineRenderer.RendererGlyph> Glyphs(TrueTypeFont font, String text) {
            // All glyphs share one renderer whose FONT property wraps the font under test.
            AbstractRenderer renderer = new AbstractRenderer();
            renderer.SetProperty(Property.FONT, new PdfFont(font));
            return TextUtil.ConvertToUtf32(text).Select(c => new LineRenderer.RendererGlyph(font.GetGlyph(c), renderer))
                .ToList();
        }
    }
}
