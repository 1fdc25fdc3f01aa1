/*
 * Shapes Indic-script glyph runs in stages. First each glyph is put through Unicode canonical
 * decomposition, but only when the font has every resulting glyph. The font-specific Indic
 * decomposition follows, and then the line is split into clusters. Each cluster gets the locl and
 * ccmp lookups, base-consonant positioning, initial reordering, fixed-order masked substitutions,
 * final reordering, a search over orders of the presentation features, and the dist/abvm/blwm
 * lookups. Processed clusters are written back into the cluster list, which rebuilds the line
 * whose content then replaces the input glyph line.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.IO.Util;
using iText.Typography.Clustering;
using iText.Typography.Clustering.Indic;
using iText.Typography.Ordering;
using iText.Typography.Ordering.Indic;

namespace iText.Typography.Shaping {
    /// <summary>Contains indic-script specific features and helper methods.</summary>
    /// <remarks>
    /// Contains indic-script specific features and helper methods.
    /// This class should no be used outside typography module.
    /// </remarks>
    internal sealed class IndicScriptShaper {
        /// <summary>
        /// The private constructor prevents instances; every member is static and works on the
        /// arguments it is given.
        /// </summary>
        private IndicScriptShaper() {
        }

        //No instances are allowed
        internal static bool ApplyIndicScript(TrueTypeFont font, GlyphLine glyphLine, UnicodeScript? script, String
             otfScriptTag, IDictionary<String, IList<OpenTableLookup>> features) {
            // The result is true whenever at least one cluster was produced and the line was
            // rebuilt, even if no lookup matched anything.
            bool changed = false;
            // With no script tag the method returns false before any decomposition, so the glyph
            // line is left exactly as passed in.
            if (otfScriptTag == null) {
                //For all scripts in Indic script collection, OpenType script tag always exists
                //This scenario should never happen
                return changed;
            }
            // Both decompositions run before clustering, so cluster boundaries are computed over
            // the already decomposed glyphs.
            UnicodeDecompose(font, glyphLine);
            IndicShaper.IndicDecompose(font, glyphLine);
            IList<TypographyCluster> clusters = ClusterCreatorUtil.SplitTypographyGlyphLineIntoClusters(glyphLine, new 
                IndicClusterCreationHelper());
            if (!iText.Commons.Utils.CollectionUtil.IsEmpty(clusters)) {
                for (int i = 0; i < clusters.Count; i++) {
                    IndicCluster processedCluster = (IndicCluster)clusters[i];
                    // Old-spec handling needs both a config that supports it and a script tag not
                    // ending in "2": "dev2" gives false, while "deva" gives whatever HasOldSpec()
                    // returns.
                    IndicConfig config = IndicConfig.GetConfig(script);
                    bool hasOldSpec = config.HasOldSpec() && !otfScriptTag.EndsWith("2");
                    // locl then ccmp are applied unmasked to the whole cluster before the base
                    // consonant is located, so that search sees their substituted glyphs.
                    Feature.TransformLine(JavaUtil.GetValueOrDefault(features, "locl"), processedCluster);
                    Feature.TransformLine(JavaUtil.GetValueOrDefault(features, "ccmp"), processedCluster);
                    //Find base consonant
                    IndicShaper.UpdateConsonantPositions(font, processedCluster, config, JavaUtil.GetValueOrDefault(features
                        , "blwf"), JavaUtil.GetValueOrDefault(features, "pstf"), JavaUtil.GetValueOrDefault(features, "pref"
                        ));
                    // Initial reordering relies on the consonant positions set by the previous
                    // call, so the two calls must keep this order.
                    IndicShaper.InitialReordering(processedCluster, config, JavaUtil.GetValueOrDefault(features, "rphf"), JavaUtil.GetValueOrDefault
                        (features, "pref"), hasOldSpec, script);
                    // Each Feature pairs an OpenType tag with a mask from IndicFeatures, and the
                    // loop below applies the font's lookups for each tag strictly in this array
                    // order.
                    Feature[] featuresAlongWithInputCharMasks = new Feature[] { new Feature("nukt", true, IndicFeatures.GetMask
                        (IndicFeatures._NUKT)), new Feature("akhn", true, IndicFeatures.GetMask(IndicFeatures._AKHN)), new Feature
                        ("rphf", false, IndicFeatures.GetMask(IndicFeatures.RPHF)), new Feature("rkrf", true, IndicFeatures
                        .GetMask(IndicFeatures._RKRF)), new Feature("pref", false, IndicFeatures.GetMask(IndicFeatures.PREF
                        )), new Feature("blwf", false, IndicFeatures.GetMask(IndicFeatures.BLWF)), new Feature("abvf"
                        , false, IndicFeatures.GetMask(IndicFeatures.ABVF)), new Feature("half", false, IndicFeatures.GetMask
                        (IndicFeatures.HALF)), new Feature("pstf", false, IndicFeatures.GetMask(IndicFeatures.PSTF
                        )), new Feature("vatu", true, IndicFeatures.GetMask(IndicFeatures._VATU)), new Feature("cjct", true
                        , IndicFeatures.GetMask(IndicFeatures._CJCT)), new Feature("cfar", false, IndicFeatures.GetMask(IndicFeatures.CFAR)) };
                    foreach (Feature feature in featuresAlongWithInputCharMasks) {
                        Feature.TransformLine(JavaUtil.GetValueOrDefault(features, feature.GetName()), feature, processedCluster);
                    }
                    // Final reordering runs after all the masked substitutions above and before
                    // the presentation features below.
                    IndicShaper.FinalReordering(processedCluster, config, script);
                    // These eight features are not applied in a fixed order; the search below
                    // tries the orders in which they can apply.
                    Feature[] featuresAlongWithPositionalCharMasks = new Feature[] { new Feature("init", false, IndicFeatures.
                        GetMask(IndicFeatures.INIT)), new Feature("pres", true, IndicFeatures.GetMask(IndicFeatures._PRES
                        )), new Feature("abvs", true, IndicFeatures.GetMask(IndicFeatures._ABVS)), new Feature("blws"
                        , true, IndicFeatures.GetMask(IndicFeatures._BLWS)), new Feature("psts", true, IndicFeatures.GetMask
                        (IndicFeatures._PSTS)), new Feature("haln", true, IndicFeatures.GetMask(IndicFeatures._HALN
                        )), new Feature("calt", true, IndicFeatures.GetMask(IndicFeatures._CALT)), new Feature(
                        "clig", true, IndicFeatures.GetMask(IndicFeatures._CLIG)) };
                    // The search may return a modified copy rather than the original object, so
                    // the reassignment is required.
                    processedCluster = ApplyAllFeaturesAtOnceOptimally(processedCluster, featuresAlongWithPositionalCharMasks
                        , features);
                    // Storing the copy back is what makes ConstructUpdatedGlyphLine see the shaped
                    // glyphs; the positioning lookups below also act on this stored object.
                    clusters[i] = processedCluster;
                    Feature.TransformLine(Feature.CollectLookups(features, JavaUtil.ArraysAsList("dist", "abvm", "blwm"), true
                        ), processedCluster);
                }
                // The rebuild combines the original line with the processed clusters; the line is
                // then overwritten in place, so callers holding glyphLine see the result.
                GlyphLine newGlyphLine = TypographyCluster.ConstructUpdatedGlyphLine(glyphLine, clusters, true);
                // maybe not the safest approach at the moment, but we can refine this later:
                glyphLine.ReplaceContent(newGlyphLine);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// For each glyph it takes the Unicode value, or the raw chars if there is no valid
        /// Unicode, and normalizes it to NFD. If the text changes, each code point is mapped to a
        /// font glyph, and the single glyph is replaced by those glyphs only when every one exists
        /// with a nonzero code. For example, U+0929 decomposes to U+0928 U+093C and becomes two
        /// glyphs if the font maps both.
        /// </summary>
        private static void UnicodeDecompose(TrueTypeFont font, GlyphLine glyphLine) {
            // GetEnd() is re-read on every pass, so glyphs inserted by a substitution are visited
            // too; NFD output is already decomposed, so they compare equal and are left alone.
            for (int i = glyphLine.GetStart(); i < glyphLine.GetEnd(); i++) {
                Glyph currentGlyph = glyphLine.Get(i);
                String toDecompose = null;
                if (currentGlyph.HasValidUnicode()) {
                    toDecompose = new String(TextUtil.ConvertFromUtf32(currentGlyph.GetUnicode()));
                }
                else {
                    if (currentGlyph.GetChars() != null) {
                        toDecompose = new String(currentGlyph.GetChars());
                    }
                }
                if (toDecompose != null) {
                    String decomposedString = StringUtil.Normalize(toDecompose, System.Text.NormalizationForm.FormD);
                    if (!toDecompose.Equals(decomposedString)) {
                        // Positioning the line at i makes the one-to-many substitution below
                        // replace this glyph.
                        glyphLine.SetIdx(i);
                        int[] decomposedGlyphCodes = TextUtil.ConvertToUtf32(decomposedString);
                        var newGlyphsCodes = new int[decomposedGlyphCodes.Length];
                        bool allDecomposedGlyphsAreValid = true;
                        for (int j = 0; j < decomposedGlyphCodes.Length; j++) {
                            Glyph decomposedGlyph = font.GetGlyph(decomposedGlyphCodes[j]);
                            // A null glyph or code 0 counts as missing; the first such code point
                            // is logged, the scan stops, and the original glyph is kept.
                            if (decomposedGlyph == null || decomposedGlyph.GetCode() == 0) {
                                allDecomposedGlyphsAreValid = false;
                                LOGGER.LogWarning(MessageFormatUtil.Format("Glyph for unicode {0} was not found in the font", decomposedGlyphCodes[j
                                    ]));
                                break;
                            }
                            else {
                                newGlyphsCodes[j] = decomposedGlyph.GetCode();
                            }
                        }
                        if (allDecomposedGlyphsAreValid) {
                            glyphLine.SubstituteOneToMany(font.GetGsubTable(), newGlyphsCodes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Breadth-first search over orders of applying featureList. Each dequeued state tries
        /// every unused feature on a fresh copy of its cluster, and a feature that changes the copy
        /// yields a child state with that flag set, queued only if no equal state was seen before.
        /// A state that queues no child is a leaf, and leaves are ranked by GetBetterPossibility.
        /// With features A and B, the states are {} → {A}, {B} → {A,B}; {B}'s child is dropped if
        /// it equals {A,B}.
        /// </summary>
        private static IndicCluster ApplyAllFeaturesAtOnceOptimally(IndicCluster cluster, Feature[] featureList,
            IDictionary<String, IList<OpenTableLookup>> features) {
            IndicScriptShaper.SubstitutedItem firstBestPossibility = null;
            LinkedList<IndicScriptShaper.SubstitutedItem> possibilities = new LinkedList<IndicScriptShaper.SubstitutedItem>();
            ICollection<IndicScriptShaper.SubstitutedItem> exploredPossibilities = new HashSet<IndicScriptShaper.SubstitutedItem
                >();
            // The starting state has every usedFeatures flag false and holds the input cluster
            // itself.
            exploredPossibilities.Add(new IndicScriptShaper.SubstitutedItem(cluster, featureList.Length));
            JavaCollectionsUtil.AddAll(possibilities, exploredPossibilities);
            while (!CollectionUtil.IsEmpty(possibilities)) {
                IndicScriptShaper.SubstitutedItem item = possibilities.First.Value;
                possibilities.RemoveFirst();
                IndicCluster currentCluster = item.cluster;
                bool anyFeatureWasApplied = false;
                for (int i = 0; i < featureList.Length; i++) {
                    Feature feature = featureList[i];
                    if (!item.usedFeatures[i]) {
                        // Copying means each branch starts from its parent's cluster untouched, so
                        // sibling branches never see each other's substitutions.
                        IndicCluster copiedCluster = (IndicCluster)currentCluster.Copy(currentCluster.GetStart(), currentCluster.GetEnd
                            ());
                        if (Feature.TransformLine(JavaUtil.GetValueOrDefault(features, feature.GetName()), feature, copiedCluster)
                            ) {
                            IndicScriptShaper.SubstitutedItem newItem = new IndicScriptShaper.SubstitutedItem(copiedCluster, item.GetUsedFeatures
                                ());
                            newItem.SetUsedFeature(i);
                            if (!exploredPossibilities.Contains(newItem)) {
                                exploredPossibilities.Add(newItem);
                                possibilities.AddLast(newItem);
                                anyFeatureWasApplied = true;
                            }
                        }
                    }
                }
                // This also fires when every successful feature only produced an already explored
                // state, so that state competes as a final result.
                if (!anyFeatureWasApplied) {
                    firstBestPossibility = GetBetterPossibility(item, firstBestPossibility);
                }
            }
            // The loop ends only when the queue is empty, and the last dequeued state enqueued
            // nothing, so at least one leaf has been ranked by here.
            if (firstBestPossibility != null) {
                return firstBestPossibility.cluster;
            }
            else {
                return cluster;
            }
        }

        /// <summary>
        /// Prefers the state with more applied features; on a tie it prefers the shorter cluster.
        /// For example, best 2 features / 5 glyphs against current 2 / 4 picks current. Full ties
        /// keep the earlier state in breadth-first order.
        /// </summary>
        private static IndicScriptShaper.SubstitutedItem GetBetterPossibility(IndicScriptShaper.SubstitutedItem curItem
            , IndicScriptShaper.SubstitutedItem bestPossibility) {
            if (bestPossibility == null) {
                return curItem;
            }
            int bestPossibilityNumberOfSubstitutions = bestPossibility.GetNumberOfSubstitutions();
            int currentItemNumberOfSubstitutions = curItem.GetNumberOfSubstitutions();
            if (bestPossibilityNumberOfSubstitutions < currentItemNumberOfSubstitutions || (bestPossibilityNumberOfSubstitutions
                 == currentItemNumberOfSubstitutions && bestPossibility.Length() > curItem.Length())) {
                return curItem;
            }
            else {
                return bestPossibility;
            }
        }

        /// <summary>
        /// One search state: a cluster plus flags showing which entries of featureList changed it
        /// along the path. Equality covers both, so the explored set merges paths that reach an
        /// equal cluster with the same flags.
        /// </summary>
        private class SubstitutedItem {
            internal IndicCluster cluster;

            /// <summary>
            /// Indexed in parallel with the featureList passed to ApplyAllFeaturesAtOnceOptimally.
            /// </summary>
            internal bool[] usedFeatures;

            public SubstitutedItem(IndicCluster cluster, int numberOfFeatures) {
                this.cluster = cluster;
                this.usedFeatures = new bool[numberOfFeatures];
            }

            public SubstitutedItem(IndicCluster cluster, bool[] featuresUsed) {
                this.cluster = cluster;
                // Cloning is needed because GetUsedFeatures returns the live array; without it,
                // SetUsedFeature on a child would also mark the parent.
                this.usedFeatures = (bool[])featuresUsed.Clone();
            }

            public virtual bool[] GetUsedFeatures() {
                return usedFeatures;
            }

            public virtual void SetUsedFeature(int i) {
                usedFeatures[i] = true;
            }

            /// <summary>
            /// Combines the cluster hash with each flag in order, matching Equals so that equal
            /// states land in the same hash bucket.
            /// </summary>
            public override int GetHashCode() {
                int result = cluster.GetHashCode();
                foreach (bool feature in usedFeatures) {
                    result = 31 * result + (feature ? 1 : 0);
                }
                return result;
            }

            public override bool Equals(Object obj) {
                if (this == obj) {
                    return true;
                }
                if (obj == null || GetType() != obj.GetType()) {
                    return false;
                }
                iText.Typography.Shaping.IndicScriptShaper.SubstitutedItem item = (iText.Typography.Shaping.IndicScriptShaper.SubstitutedItem
                    )obj;
                if (!cluster.Equals(item.cluster)) {
                    return false;
                }
                return JavaUtil.ArraysEquals(usedFeatures, item.usedFeatures);
            }

            /// <summary>
            /// The count of true flags, that is, how many features changed the cluster on this
            /// path.
            /// </summary>
            internal virtual int GetNumberOfSubstitutions() {
                int count = 0;
                foreach (bool featureUse in usedFeatures) {
                    if (featureUse) {
                        count++;
                    }
                }
                return count;
            }

            /// <summary>
            /// The glyph count between start and end, used as the tie-breaker that favours shorter
            /// results.
            /// </summary>
            internal virtual int Length() {
                return cluster.GetEnd() - cluster.GetStart();
            }
        }

        /// <summary>
        /// Used by UnicodeDecompose to report code points that have no glyph in the font.
        /// </summary>
        private static readonly Microsoft.Extensions.Logging.ILogger LOGGER = iText.Commons.ITextLogManager.GetLogger
            (typeof(iText.Typography.Shaping.IndicScriptShaper));
    }
}
