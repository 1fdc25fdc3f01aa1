using System;
using System.Collections.Generic;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font.Otf;
using iText.Typography.Ordering.Indic;

namespace iText.Typography.Shaping {
    /// <summary>This class represents single OpenType feature.</summary>
    internal sealed class Feature {
        private readonly String name;

        private readonly bool isGlobal;

        private readonly int mask;

        internal Feature(String name, bool isGlobal, int mask) {
            this.name = name;
            this.isGlobal = isGlobal;
            this.mask = mask;
        }

        internal String GetName() {
            return name;
        }

        // if sort is false the order of featuresToApply matter, if set to true it doesn't because of sorting.
        internal static bool ApplyFeaturesInOrder(GlyphLine glyphLine, IDictionary<String, IList<OpenTableLookup>> scriptFeatures
            , IList<String> featuresToApply, bool sort) {
            // With sort false, lookups run grouped by feature in list order; with sort true, in
            // lookup-list index order.
            return TransformLine(CollectLookups(scriptFeatures, featuresToApply, sort), glyphLine);
        }

        internal static IList<OpenTableLookup> CollectLookups(IDictionary<String, IList<OpenTableLookup>> scriptFeatures
            , IList<String> featuresToCollect, bool sortLookups) {
            // Features missing from the map and null entries are skipped, so an unknown name
            // yields an empty list.
            IList<OpenTableLookup> resultLookups = new List<OpenTableLookup>();
            foreach (String feature in featuresToCollect) {
                IList<OpenTableLookup> lookups = CommonsRuntime.Get(scriptFeatures, feature);
                if (lookups != null) {
                    foreach (OpenTableLookup lookup in lookups) {
                        if (lookup != null) {
                            resultLookups.Add(lookup);
                        }
                    }
                }
            }
            if (sortLookups) {
                JavaCollectionsUtil.Sort(resultLookups, new LookupIndexComparer());
            }
            return resultLookups;
        }

        // Applies the given lookups to the GlyphLine. The algorithm respects lookupFlag mask for the lookups.
        // Note that the input lookups must be sorted by their order in the source lookup list
        // (font.get(GSUB/GPOS).getLookupList()).
        // NOTE! lookup.TransformXXX methods don't change the glyphLine's position markers, so the state of the `GlyphLine`
        // after the invocation of this method could be changed.
        // Please, use GlyphLine.SetIdx(glyphLine.start) or TransformLine before using
        // this instance after the invocation of this method.
        internal static bool TransformLine(IList<OpenTableLookup> featureLookups, GlyphLine glyphLine) {
            return Transform(featureLookups, glyphLine, false);
        }

        // Applies the given lookups to the single Glyph. The algorithm ignores lookupFlag mask for the lookups.
        // Note that the input lookups must be sorted by their order in the source lookup list
        // (font.get(GSUB/GPOS).getLookupList()).
        // NOTE! lookup.TransformXXX methods don't change the glyphLine's position markers, so the state of the `GlyphLine`
        // after the invocation of this method could be changed.
        // Please, use GlyphLine.SetIdx(glyphLine.start) or TransformLine before using
        // this instance after the invocation of this method.
        internal static bool TransformOne(IList<OpenTableLookup> featureLookups, GlyphLine glyphLine) {
            return Transform(featureLookups, glyphLine, true);
        }

        // Applies the given lookups to the GlyphLine. The algorithm respects lookupFlag mask for the lookups.
        // Note that the input lookups must be sorted by their order in the source lookup list
        // (font.get(GSUB/GPOS).getLookupList()).
        // NOTE! lookup.TransformXXX methods don't change the glyphLine's position markers, so the state of the `GlyphLine`
        // after the invocation of this method could be changed.
        // Please, use GlyphLine.SetIdx(glyphLine.start) or TransformLine before using
        // this instance after the invocation of this method.
        internal static bool TransformLine(IList<OpenTableLookup> featureLookups, Feature feature, GlyphLine glyphLine
            ) {
            bool transformed = false;
            if (featureLookups != null) {
                foreach (OpenTableLookup lookup in featureLookups) {
                    if (lookup != null) {
                        // A global feature acts on the whole range; otherwise lookups run only on
                        // maximal runs of glyphs whose mask shares a bit with the feature mask.
                        if (feature.isGlobal) {
                            if (lookup.TransformLine(glyphLine)) {
                                transformed = true;
                            }
                        }
                        else {
                            int oStart = glyphLine.GetStart();
                            int oEnd = glyphLine.GetEnd();
                            int i = oStart;
                            while (i < oEnd) {
                                // Non-global features assume every glyph in the range is an
                                // IndicGlyph, otherwise the cast throws.
                                while (i < oEnd && (((IndicCluster.IndicGlyph)glyphLine.Get(i)).mask & feature.mask) == 0) {
                                    i++;
                                }
                                if (i < oEnd) {
                                    int end = i + 1;
                                    while (end < oEnd && (((IndicCluster.IndicGlyph)glyphLine.Get(end)).mask & feature.mask) != 0) {
                                        ++end;
                                    }
                                    glyphLine.SetStart(i);
                                    glyphLine.SetEnd(end);
                                    if (lookup.TransformLine(glyphLine)) {
                                        transformed = true;
                                    }
                                    // The outer end moves by the change in run length, so glyphs
                                    // inserted or removed by the lookup keep later runs aligned.
                                    oEnd += glyphLine.GetEnd() - end;
                                    i = glyphLine.GetEnd();
                                    // The caller's start restored; the end includes every size
                                    // change from the runs.
                                    glyphLine.SetStart(oStart);
                                    glyphLine.SetEnd(oEnd);
                                }
                            }
                        }
                    }
                }
            }
            return transformed;
        }

        // Applies the given lookups to the GlyphLine considering lookupFlag mask for line or for one glyph.
        // Note that the input lookups must be sorted by their order in the source lookup list
        // (font.get(GSUB/GPOS).getLookupList()).
        // NOTE! lookup.TransformXXX methods don't change the glyphLine's position markers, so the state of the `GlyphLine`
        // after the invocation of this method could be changed.
        // Please, use GlyphLine.SetIdx(glyphLine.start) or TransformLine before using
        // this instance after the invocation of this method.
        private static bool Transform(IList<OpenTableLookup> featureLookups, GlyphLine glyphLine, bool one) {
            bool transformed = false;
            if (featureLookups != null) {
                foreach (OpenTableLookup lookup in featureLookups) {
                    if (lookup != null) {
                        if (one) {
                            if (lookup.TransformOne(glyphLine)) {
                                transformed = true;
                            }
                            // TransformOne advances the index, so stepping back one keeps every
                            // lookup acting on the same glyph.
                            glyphLine.SetIdx(glyphLine.GetIdx() - 1);
                        }
                        else {
                            if (lookup.TransformLine(glyphLine)) {
                                transformed = true;
                            }
                            // Rewinding to start lets the next lookup scan the full range again.
                            glyphLine.SetIdx(glyphLine.GetStart());
                        }
                    }
                }
            }
            return transformed;
        }

        private sealed class LookupIndexComparer : IComparer<OpenTableLookup> {
            public LookupIndexComparer() {
            }

            public int Compare(OpenTableLookup o1, OpenTableLookup o2) {
                // Compares only lookup-list positions, the order the font defines for applying
                // them.
                return JavaUtil.IntegerCompare(o1.GetIndexInLookupList(), o2.GetIndexInLookupList());
            }
        }
    }
}
