/*
 * Gives the tests the applier that the typography module registers with layout, plus helpers that
 * load fonts, build glyph lines and read out glyph codes. Names ending in .ttf load from the test
 * fonts folder; other names select fonts the applier ships, which are loaded once and cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.IO.Util;
using iText.Layout.Renderer;
using iText.Layout.Renderer.Typography;
using iText.Typography.Shaping;

namespace iText.Typography {
    /// <summary>The applier as the host holds it, and the fonts the tests shape with.</summary>
    internal static class TestSupport {
        /// <summary>
        /// Filled on the first request for a shipped font name and reused after that.
        /// </summary>
        private static IDictionary<String, byte[]> shippedFonts;

        internal static AbstractTypographyApplier Applier() {
            // Registers on every call, before reading the instance that layout uses.
            TypographyApplier.RegisterForLayout();
            return TypographyUtils.typographyApplierInstance;
        }

        internal static TrueTypeFont Font(String name) {
            if (name.EndsWith(".ttf")) {
                return new TrueTypeFont(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "fonts", name)));
            }
            // Loads the shipped fonts only once; later calls reuse the cached dictionary.
            shippedFonts ??= Applier().LoadShippedFonts();
            return new TrueTypeFont(shippedFonts[name]);
        }

        internal static GlyphLine Line(FontProgram font, String text) {
            // Creates one glyph per UTF-32 code point, so a surrogate pair becomes one glyph.
            return new GlyphLine(TextUtil.ConvertToUtf32(text).Select(c => font.GetGlyph(c)).ToList());
        }

        internal static int[] Codes(GlyphLine line) {
            // Reads only the line's active range, from its start up to but not including its end.
            return Enumerable.Range(line.GetStart(), line.GetEnd() - line.GetStart()).Select(i => line.Get(i).GetCode()).ToArray();
        }

        internal static int Code(FontProgram font, String character) {
            // Uses only the first code point of the string.
            return font.GetGlyph(Char.ConvertToUtf32(character, 0)).GetCode();
        }

        /// <summary>The glyph codes that the font's own lookups of one feature give for the text.</summary>
        internal static int[] ByFeature(TrueTypeFont font, String scriptTag, String feature, String text) {
            IDictionary<String, IList<OpenTableLookup>> features = new Dictionary<String, IList<OpenTableLookup>>();
            font.ExtractFeatures(new List<String> { scriptTag }, features);
            GlyphLine line = Line(font, text);
            // Runs every lookup of the feature in the order the font lists them.
            foreach (OpenTableLookup lookup in features[feature]) {
                lookup.TransformLine(line);
                // Resets the position to the line's start, so each lookup begins at the first
                // glyph.
                line.SetIdx(line.GetStart());
            }
            return Codes(line);
        }
    }
}
