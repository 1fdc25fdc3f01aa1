/*
 * Shapes Thai text one cluster at a time, then rebuilds the glyph line around the shaped clusters.
 * Each cluster goes through Thai preprocessing, then the ccmp lookups, then positioning by the
 * Thai complex shaper. The shaper calls back into the mark, mkmk and liga lookups. The range
 * between the line's start and end is replaced by the clusters joined in order. The method returns
 * true if any step on any cluster reported a change.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Constants;
using iText.IO.Font.Otf;
using iText.Typography.Ordering.Thai;

namespace iText.Typography.Shaping {
    internal sealed class ThaiScriptShaper {
        private ThaiScriptShaper() {
        }

        // No instances.
        internal static bool ApplyThaiScript(TrueTypeFont font, GlyphLine glyphLine,
            IDictionary<String, IList<OpenTableLookup>> features) {
            bool modified = false;
            
            IList<ThaiCluster> clusters = ThaiShaper.SplitThaiGlyphLineIntoClusters(glyphLine);

            foreach (ThaiCluster curCluster in clusters) {
                // The flag tells preprocessing whether the features dictionary holds any entries
                // at all.
                if (ThaiShaper.PreprocessThaiText(font, curCluster, features.Count != 0)) {
                    modified = true;
                }
                
                if (Feature.TransformLine(CommonsRuntime.Get(features, "ccmp"),
                        curCluster)) {
                    modified = true;
                }
                
                ComplexShaper thaiComplexShaper = ComplexShaper.GetThaiInstance();
                
                modified |= thaiComplexShaper.PositionComplex(features, curCluster, font, (posFeatures, positionedCluster) =>
                    ApplyThaiPositioning(posFeatures, positionedCluster));
            }
            
            // Example: size 10, start 2, end 8 and clusters totalling 7 glyphs give a prefix of
            // 0..1, newStart 2 and newEnd 9, with old glyphs 8 and 9 appended after.
            GlyphLine replacingGlyphLine = glyphLine.Copy(0, glyphLine.GetStart());
            
            int newStart = replacingGlyphLine.Size();
            foreach (ThaiCluster curCluster in clusters) {
                replacingGlyphLine.Add(curCluster);
            }
            
            int newEnd = replacingGlyphLine.Size();
            for (int i = glyphLine.GetEnd(); i < glyphLine.Size(); ++i) {
                replacingGlyphLine.Add(glyphLine.Get(i));
            }
            
            replacingGlyphLine.SetStart(newStart);
            replacingGlyphLine.SetEnd(newEnd);
            // Writes the rebuilt content back into the caller's own line object.
            glyphLine.ReplaceContent(replacingGlyphLine);
            
            return modified;
        }
        
        private static bool ApplyThaiPositioning(IDictionary<String, IList<OpenTableLookup>> features,
            GlyphLine cluster) {
            IList<OpenTableLookup> orderedFeatures =
                Feature.CollectLookups(features, JavaUtil.ArraysAsList("mark", "mkmk", "liga"), true);
            return Feature.TransformLine(orderedFeatures, cluster);
        }
    }
}
