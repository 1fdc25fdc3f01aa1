/*
 * Splits a glyph line into script-specific clusters by building a string with one character per
 * glyph and matching it against a syllable pattern. The helper passed in supplies every
 * script-dependent piece: it wraps each glyph, maps its category to a pattern character, provides
 * the pattern and constructs clusters. Each non-empty match becomes one cluster over the wrapped
 * glyphs it covers. The cluster's actual text is built from actual-text parts where they start, or
 * otherwise from the glyphs' own Unicode. A second entry point skips matching and wraps the whole
 * line as one cluster.
 */
using System;
using System.Collections.Generic;
using System.Text;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font.Otf;
using iText.IO.Util;
using iText.Typography.Ordering;
using iText.Typography.Ordering.Indic;

namespace iText.Typography.Clustering {
    public class ClusterCreatorUtil {
        private ClusterCreatorUtil() {
        }

        // do not cnstruct util class
        public static IList<TypographyCluster> SplitTypographyGlyphLineIntoClusters(GlyphLine originalGlyphLine,
             IClusterCreationHelper clusterCreation) {
            // At first, for every Glyph from TypographyGlyphLine subtypes of typography glyphs
            // are created and also for every glyph a letter is added to the cluster StringBuilder.
            // Also we remember Actual Text Glyph Line Parts for replacement further.
            IList<Glyph> typographyGlyphs = new List<Glyph>();
            // Gets exactly one character per glyph, so string position k lines up with
            // typographyGlyphs[k] and with glyph GetStart()+k of the line.
            StringBuilder clusterBuilder = new StringBuilder();
            ActualTextIterator actualTextIterator = new ActualTextIterator(originalGlyphLine, originalGlyphLine.GetStart
                (), originalGlyphLine.GetEnd());
            // Keyed by the absolute glyph index at which an actual-text part begins; the match
            // loop looks parts up by that index.
            IDictionary<int, GlyphLine.GlyphLinePart> actualTextReplacements = new Dictionary<int, GlyphLine.GlyphLinePart
                >();
            while (actualTextIterator.HasNext()) {
                GlyphLine.GlyphLinePart glyphLinePart = actualTextIterator.Next();
                for (int i = glyphLinePart.GetStart(); i < glyphLinePart.GetEnd(); i++) {
                    Glyph originalGlyph = originalGlyphLine.Get(i);
                    TypographyGlyph typographyModifiedGlyph = clusterCreation.CreateComplexGlyph(originalGlyph);
                    typographyGlyphs.Add(typographyModifiedGlyph);
                    // A glyph without valid Unicode still contributes 'X'; skipping it would shift
                    // every later position and break the position-to-glyph alignment.
                    char modifiedLetter = typographyModifiedGlyph.HasValidUnicode() ? clusterCreation.
                        GetCategoryRegexChar(typographyModifiedGlyph.category) : 'X';
                    clusterBuilder.Append(modifiedLetter);
                }
                if (glyphLinePart.GetActualText() != null) {
                    actualTextReplacements.Put(glyphLinePart.GetStart(), glyphLinePart);
                }
            }
            // After that we format our string to match a cluster pattern from clusterCreation for our language
            // tranfrom.
            String syllables = clusterBuilder.ToString();
            // Find() walks successive matches in the category string; Start() and End() are string
            // positions, not glyph indices.
            Matcher matcher = Matcher.Match(StringUtil.RegexCompile(clusterCreation.GetSyllableRegex()), syllables);
            // After that, we loop through all matches of pattern creating for every match a cluster which consists
            // of corresponding glyphs with all needed subtags.
            IList<TypographyCluster> clusters = new List<TypographyCluster>();
            while (matcher.Find()) {
                // A pattern that can match the empty string yields zero-length matches, which
                // would otherwise produce clusters with no glyphs.
                if (matcher.Start() != matcher.End()) {
                    StringBuilder actualTextBuilder = new StringBuilder();
                    // The loop also stops as soon as actualTextBuilder is set to null, because one
                    // glyph without Unicode voids the whole cluster's text.
                    for (int i = originalGlyphLine.GetStart() + matcher.Start(); i < originalGlyphLine.GetStart() + matcher.
                        End() && actualTextBuilder != null; i++) {
                        // When an actual-text part starts here, its text replaces all of its
                        // glyphs, and i jumps to the part's last glyph. For example, a part
                        // spanning 5..8 with text "ffi" appends "ffi" and sets i to 5+3-1=7, so
                        // the next pass starts at 8.
                        if (actualTextReplacements.Get(i) != null) {
                            GlyphLine.GlyphLinePart glyphLinePart = actualTextReplacements.Get(i);
                            actualTextBuilder.Append(glyphLinePart.GetActualText());
                            i += glyphLinePart.GetEnd() - glyphLinePart.GetStart() - 1;
                        }
                        else {
                            Glyph originalGlyph = originalGlyphLine.Get(i);
                            if (originalGlyph.HasValidUnicode()) {
                                actualTextBuilder.Append(TextUtil.ConvertFromUtf32(originalGlyph.GetUnicode()));
                            }
                            else {
                                // Nulling the builder ends the loop and makes the cluster's actual
                                // text null.
                                actualTextBuilder = null;
                            }
                        }
                    }
                    // The sublist uses the raw match positions because typographyGlyphs starts at
                    // 0. The range passed with it is shifted by GetStart() into line indices.
                    TypographyCluster cluster = clusterCreation.CreateCluster(typographyGlyphs.SubList(matcher.Start(), matcher
                        .End()), originalGlyphLine.GetStart() + matcher.Start(), originalGlyphLine.GetStart() + matcher.End(
                        ), actualTextBuilder != null ? actualTextBuilder.ToString() : null);
                    // An Indic cluster not at the start of the string is given the Unicode of the
                    // wrapped glyph just before it.
                    if (matcher.Start() != 0 && cluster is IndicCluster) {
                        ((IndicCluster)cluster).SetPreviousGlyphUnicode(typographyGlyphs[matcher.Start() - 1].GetUnicode());
                    }
                    clusters.Add(cluster);
                }
            }
            return clusters;
        }

        /// <summary>
        /// Runs no category mapping or pattern matching; the whole line from GetStart() to GetEnd()
        /// becomes a single cluster, with the line's ToString() as its actual text.
        /// </summary>
        public static TypographyCluster WrapTypographyGlyphLineIntoSingleCluster(GlyphLine originalGlyphLine, IClusterCreationHelper
             clusterCreation) {
            return clusterCreation.CreateCluster(originalGlyphLine, originalGlyphLine.GetStart(), originalGlyphLine.GetEnd
                (), originalGlyphLine.ToString());
        }
    }
}
