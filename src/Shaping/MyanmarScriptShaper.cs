/*
 * Shapes Myanmar glyph runs in one of two modes chosen by isMymr. In the isMymr mode the whole
 * line is one cluster that gets only locl and ccmp. Otherwise each syllable cluster is reordered
 * and gets rphf, pref, blwf and pstf. Then all clusters are merged into one over the rebuilt line,
 * which receives the presentation features, rlig and clig, and positioning through ComplexShaper
 * with ApplyMyanmarPositioning as callback. Finally, the glyph line content is replaced by the
 * rebuilt result.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.Typography.Clustering;
using iText.Typography.Clustering.Myanmar;
using iText.Typography.Ordering;
using iText.Typography.Ordering.Indic;
using iText.Typography.Ordering.Myanmar;
using iText.Typography.Shaping;

namespace iText.Typography.Shaping {
    /// <summary>Contains teh methods for building Myanmar script clusters and shaping.</summary>
    /// <remarks>
    /// Contains teh methods for building Myanmar script clusters and shaping.
    /// This class should not be used outside typography module.
    /// </remarks>
    internal sealed class MyanmarScriptShaper {
        /// <summary>
        /// Only static members; no instances are created.
        /// </summary>
        private MyanmarScriptShaper() {
        }

        internal static bool ApplyMyanmarScript(GlyphLine glyphLine, IDictionary<String, IList<OpenTableLookup>> features
            , bool isMymr, TrueTypeFont font) {
            bool changed = false;
            // In isMymr mode the line is wrapped whole, so syllable splitting and reordering never
            // happen.
            IList<TypographyCluster> clusters = isMymr ? JavaCollectionsUtil.SingletonList((TypographyCluster)ClusterCreatorUtil
                .WrapTypographyGlyphLineIntoSingleCluster(glyphLine, new MyanmarClusterCreationHelper())) : ClusterCreatorUtil
                .SplitTypographyGlyphLineIntoClusters(glyphLine, new MyanmarClusterCreationHelper());
            if (!iText.Commons.Utils.CollectionUtil.IsEmpty(clusters)) {
                foreach (TypographyCluster cluster in clusters) {
                    Feature.TransformLine(JavaUtil.GetValueOrDefault(features, "locl"), cluster);
                    Feature.TransformLine(JavaUtil.GetValueOrDefault(features, "ccmp"), cluster);
                    if (!isMymr) {
                        // Reordering must precede rphf/pref/blwf/pstf, which are applied in this
                        // array order to the reordered cluster.
                        MyanmarShaper.InitialReorderingConsonantSyllable((MyanmarCluster)cluster);
                        foreach (Feature feature in new Feature[] { new Feature("rphf", true, IndicFeatures.GetMask(
                            IndicFeatures.RPHF)), new Feature("pref", true, IndicFeatures.GetMask(IndicFeatures.PREF)), new Feature
                            ("blwf", true, IndicFeatures.GetMask(IndicFeatures.BLWF)), new Feature("pstf", true, IndicFeatures
                            .GetMask(IndicFeatures.PSTF)) }) {
                            Feature.TransformLine(JavaUtil.GetValueOrDefault(features, feature.GetName()), feature, cluster);
                        }
                    }
                }
                // After this the list holds only the merged cluster, so later features and
                // positioning run over the whole line rather than per syllable.
                clusters = CollectClustersIntoOne(glyphLine, clusters);
                TypographyCluster singleCluster = clusters[0];
                foreach (Feature feature in new Feature[] { new Feature("pres", true, IndicFeatures.GetMask(IndicFeatures._PRES
                    )), new Feature("abvs", true, IndicFeatures.GetMask(IndicFeatures._ABVS)), new Feature("blws"
                    , true, IndicFeatures.GetMask(IndicFeatures._BLWS)), new Feature("psts", true, IndicFeatures.GetMask
                    (IndicFeatures._PSTS)) }) {
                    Feature.TransformLine(JavaUtil.GetValueOrDefault(features, feature.GetName()), feature, singleCluster);
                }
                Feature.TransformLine(JavaUtil.GetValueOrDefault(features, "rlig"), singleCluster);
                Feature.TransformLine(JavaUtil.GetValueOrDefault(features, "clig"), singleCluster);
                // The shaper instance is chosen by !isMymr, and the callback captures isMymr to
                // pick its positioning feature list.
                ComplexShaper.GetMyanmarInstance(!isMymr).PositionComplex(features, singleCluster, font, (posFeatures, curCluster
                    ) => ApplyMyanmarPositioning(posFeatures, isMymr, curCluster));
                // Here clusters is the single merged cluster, rebuilt against the original line.
                GlyphLine newGlyphLine = TypographyCluster.ConstructUpdatedGlyphLine(glyphLine, clusters, false);
                // maybe not the safest approach at the moment, but we can refine this later:
                glyphLine.ReplaceContent(newGlyphLine);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// mark, mkmk and kern are always collected, while dist, abvm and blwm are added only
        /// outside isMymr mode. All of them are gathered into one lookup list and applied in a
        /// single pass.
        /// </summary>
        private static bool ApplyMyanmarPositioning(IDictionary<String, IList<OpenTableLookup>> features, bool isMymr
            , GlyphLine singleCluster) {
            IList<String> positioningFeatures = new List<String>();
            positioningFeatures.Add("mark");
            positioningFeatures.Add("mkmk");
            positioningFeatures.Add("kern");
            if (!isMymr) {
                positioningFeatures.Add("dist");
                positioningFeatures.Add("abvm");
                positioningFeatures.Add("blwm");
            }
            return Feature.TransformLine(Feature.CollectLookups(features, positioningFeatures, true), singleCluster);
        }

        private static IList<TypographyCluster> CollectClustersIntoOne(GlyphLine glyphLine, IList<TypographyCluster>
             clusters) {
            TypographyCluster wholeSyllableGlyphLineCluster = ClusterCreatorUtil.WrapTypographyGlyphLineIntoSingleCluster
                (TypographyCluster.ConstructUpdatedGlyphLine(glyphLine, clusters, true), new MyanmarClusterCreationHelper()
                );
            // The merged cluster wraps the rebuilt line, so the end of the original line is
            // recorded on it explicitly for the rebuild step.
            wholeSyllableGlyphLineCluster.originalGlyphLineEnd = glyphLine.GetEnd();
            return JavaCollectionsUtil.SingletonList(wholeSyllableGlyphLineCluster);
        }
    }
}
