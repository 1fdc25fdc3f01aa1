// Plays the host layout library's part: registers the plug-in and calls it as the host would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iText.Commons.Actions;
using iText.Commons.Actions.Sequence;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.IO.Util;
using iText.Kernel.Font;
using iText.Layout.Properties;
using iText.Layout.Renderer;
using iText.Typography.Config;
using iText.Typography.Shaping;

if (args.Length == 0) {
    Console.WriteLine("usage: Example <text> [font name or file] [--features a,b,...]");
    return 1;
}
String text = args[0];
// A second argument counts as the font only when it is not the flag, so "Example abc --features
// liga" leaves the font to be picked.
String fontArg = args.Length > 1 && args[1] != "--features" ? args[1] : null;
int featuresAt = Array.IndexOf(args, "--features");
// This stays null when the flag is missing or has no value after it; "liga,kern" gives two
// entries.
IList<String> features = featuresAt >= 0 && featuresAt + 1 < args.Length ? args[featuresAt + 1].Split(',') : null;

TypographyApplier.RegisterForLayout();
var applier = TypographyUtils.typographyApplierInstance;
// Every event the manager receives from here on is printed with its product name and type.
EventManager.GetInstance().Register(e => Console.WriteLine("event: " + e.GetProductName() + " " + e.GetEventType()));

int[] codePoints = TextUtil.ConvertToUtf32(text);
// This is 0 when the text has no letter, and it is used only to pick a shipped font.
int firstLetter = codePoints.FirstOrDefault(c => Char.IsLetter(Char.ConvertFromUtf32(c), 0));
IDictionary<String, byte[]> shipped = applier.LoadShippedFonts();
byte[] fontBytes;
String fontName;
if (fontArg == null) {
    // Each shipped font is parsed in turn, and the first one with a glyph for that letter is used.
    fontName = shipped.Keys.FirstOrDefault(name => new TrueTypeFont(shipped[name]).GetGlyph(firstLetter) != null);
    if (fontName == null) {
        Console.WriteLine("no shipped font has a glyph for U+" + firstLetter.ToString("X4"));
        return 1;
    }
    fontBytes = shipped[fontName];
} else if (shipped.ContainsKey(fontArg)) {
    fontName = fontArg;
    fontBytes = shipped[fontArg];
} else if (File.Exists(fontArg)) {
    fontName = fontArg;
    fontBytes = File.ReadAllBytes(fontArg);
} else {
    Console.WriteLine("no such font: " + fontArg);
    return 1;
}
TrueTypeFont font = new TrueTypeFont(fontBytes);
Console.WriteLine("font: " + fontName);

// For text of digits or punctuation only, no script is found and script is null.
UnicodeScript? script = codePoints.Select(c => UnicodeScriptUtil.Of(c))
    .FirstOrDefault(s => s != UnicodeScript.COMMON && s != UnicodeScript.INHERITED);
TypographyConfigurator configurator = null;
// Features are attached only to the one detected script, and the configurator stays null without
// both features and a script.
if (features != null && script != null) {
    AdvancedScriptsConfig config = new AdvancedScriptsConfig(new List<UnicodeScript> { script.Value });
    foreach (String feature in features) {
        config.GetFeaturesList().Add(feature);
    }
    configurator = new TypographyConfigurator().AddFeatureConfig(config);
}
Console.WriteLine("script: " + script + (script != null && applier.GetSupportedScripts(configurator).Contains(script.Value)
    ? " (supported)" : " (not supported)"));

IList<Glyph> glyphs = new List<Glyph>();
IList<int> kept = new List<int>();
// Code points the font lacks are dropped from both lists, so glyphs and kept stay index-aligned
// for the bidi and reordering steps.
foreach (int c in codePoints) {
    Glyph glyph = font.GetGlyph(c);
    if (glyph == null) {
        Console.WriteLine("the font has no glyph for U+" + c.ToString("X4") + ", left out");
    } else {
        glyphs.Add(glyph);
        kept.Add(c);
    }
}
SequenceId sequenceId = new SequenceId();
GlyphLine line = new GlyphLine(glyphs);
// Both steps change line in place, so kerning works on the shaped glyphs, and Print shows the line
// after each step.
Print("shaping", applier.ApplyOtfScript(font, line, script, configurator, sequenceId, null), line);
Print("kerning", applier.ApplyKerning(font, line, sequenceId, null), line);

byte[] levels = applier.GetBidiLevels(BaseDirection.DEFAULT_BIDI, kept.ToArray(), sequenceId, null);
Console.WriteLine("bidi levels: " + String.Join(" ", levels));
AbstractRenderer renderer = new AbstractRenderer();
renderer.SetProperty(Property.FONT, new PdfFont(font));
// These glyphs come fresh from the font for the kept code points, so reordering sees unshaped
// glyphs and not the shaped line.
IList<LineRenderer.RendererGlyph> rendererGlyphs = kept
    .Select(c => new LineRenderer.RendererGlyph(font.GetGlyph(c), renderer)).ToList();
int[] reorder = applier.ReorderLine(rendererGlyphs, levels, levels);
// The glyphs are listed in logical order, and reorder holds indices into that list.
Console.WriteLine("visual order: " + String.Join(" ", reorder) + "  ("
    + String.Join(" ", rendererGlyphs.Select(g => "U+" + g.GetGlyph().GetUnicode().ToString("X4"))) + ")");
// Breaks are found on the full text, including dropped characters, so their offsets can differ
// from positions in kept.
Console.WriteLine("possible breaks: " + String.Join(" ", applier.GetPossibleBreaks(text)));
return 0;

static void Print(String step, bool changed, GlyphLine line) {
    Console.WriteLine(step + ": " + (changed ? "changed" : "unchanged"));
    for (int i = line.GetStart(); i < line.GetEnd(); i++) {
        Glyph g = line.Get(i);
        Console.WriteLine("  glyph " + g.GetCode() + " '" + g.GetUnicodeString() + "' x advance " + g.GetXAdvance()
            + " x placement " + g.GetXPlacement() + " y placement " + g.GetYPlacement());
    }
}
