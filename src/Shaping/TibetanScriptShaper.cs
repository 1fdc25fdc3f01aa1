using System;
using System.Collections.Generic;
using iText.Commons.Utils;
using iText.IO.Font.Otf;

namespace iText.Typography.Shaping {
    /// <summary>
    /// Implements the shaping logic for the Tibetan script which uses the latest
    /// Second Edition of the Uniforum Tibetan Support for Universal Character Set.
    /// </summary>
    internal sealed class TibetanScriptShaper {
        private TibetanScriptShaper() {
        }
        
        // No instances.
        internal static bool ApplyTibetanScript(GlyphLine glyphLine,
            IDictionary<String, IList<OpenTableLookup>> scriptFeatures) {
            // Every glyph must fall in some segment between two break positions, so 0 and the line
            // size are added as outer bounds.
            IList<int> breaks = WordWrapper.GetPossibleBreaks(glyphLine.ToString());
            breaks.Insert(0, 0);
            if (!breaks.Contains(glyphLine.Size())) {
                breaks.Add(glyphLine.Size());
            }
            for (int i = 0; i < breaks.Count - 1; ++i) {
                // Each segment gets its own actual text, so the original Unicode of each piece is
                // kept after substitutions change glyphs.
                glyphLine.SetActualText(breaks[i], breaks[i + 1], glyphLine.ToUnicodeString(breaks[i], breaks[i + 1]));
            }

            // Uses | rather than || so all three stages run even when an earlier one already
            // changed the line.
            return Feature.ApplyFeaturesInOrder(glyphLine, scriptFeatures, JavaUtil.ArraysAsList("ccmp"), false) |
                Feature.ApplyFeaturesInOrder(glyphLine, scriptFeatures, JavaUtil.ArraysAsList("abvs", "blws", "calt", "liga"),
                    false) |
                Feature.ApplyFeaturesInOrder(glyphLine, scriptFeatures, JavaUtil.ArraysAsList("abvm", "blwm", "mkmk"), true);
        }
    }
}
