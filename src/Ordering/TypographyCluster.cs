using System;
using System.Collections.Generic;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;

namespace iText.Typography.Ordering {
    /// <summary>
    /// This is an abstract cluster class meant to be used, possibly after subclassing, as a cluster
    /// at the cluster level operations of script shapers.
    /// </summary>
    public abstract class TypographyCluster : GlyphLine {
        /// <summary>
        /// Range of this cluster in the source line. ConstructUpdatedGlyphLine splices on these
        /// values, not on the cluster's size.
        /// </summary>
        public int originalGlyphLineStart;
        public int originalGlyphLineEnd;
        protected internal String clusterActualText;

        public TypographyCluster(IList<Glyph> glyphs, int originalGlyphLineStart, int originalGlyphLineEnd,
            String actualText) : base(glyphs) {
            this.originalGlyphLineStart = originalGlyphLineStart;
            this.originalGlyphLineEnd = originalGlyphLineEnd;
            this.clusterActualText = actualText;
        }

        /// <summary>Creates a new <c>Cluster</c> from parts of existing <c>GlyphLine</c>.</summary>
        /// <param name="glyphLine">GlyphLine to create Cluster from</param>
        /// <param name="start">start index for the part of the input <c>GlyphLine</c></param>
        /// <param name="end">end index for the part of the input <c>GlyphLine</c></param>
        /// <param name="actualText">the actual text; it can be null</param>
        public TypographyCluster(GlyphLine glyphLine, int start, int end, String actualText) :
            base(glyphLine, start, end) {
            // The original range is taken from the slice bounds.
            this.originalGlyphLineStart = start;
            this.originalGlyphLineEnd = end;
            this.clusterActualText = actualText;
        }

        /// <summary>
        /// Creates a new <c>Cluster</c> from parts of existing <c>GlyphLine</c> with
        /// automatic inferring of actual text.
        /// </summary>
        /// <param name="glyphLine">GlyphLine to create Cluster from</param>
        /// <param name="start">start index for the part of the input <c>GlyphLine</c></param>
        /// <param name="end">end index for the part of the input <c>GlyphLine</c></param>
        public TypographyCluster(GlyphLine glyphLine, int start, int end) :
            base(glyphLine, start, end) {
            // clusterActualText stays null here, so using cluster actual text later sets null over
            // the cluster.
            this.originalGlyphLineStart = start;
            this.originalGlyphLineEnd = end;
        }

        // These methods must ensure that substitute/position functions return TypographyGlyphs.
        public abstract TypographyGlyph CreateGlyphForSubstitution(Glyph glyph, TypographyGlyph oldGlyph);

        /// <summary>
        /// Wraps a plain Glyph; Get uses it to convert glyphs on first access.
        /// </summary>
        public abstract TypographyGlyph CreateComplexGlyph(Glyph glyph);

        public abstract TypographyCluster CreateCluster(IList<Glyph> glyphs, int originalGlyphLineStart,
            int originalGlyphLineEnd, String actualText);

        /// <summary>Clusters contain only typography supporting glyphs.</summary>
        /// <remarks>
        /// Clusters contain only typography supporting glyphs.
        /// <br />
        /// Usually GlyphLine can contain default <see cref="Glyph"/> objects in addition to custom ones
        /// in the process of typographical transformation: say, that gid of <see cref="Glyph"/> has changed at some
        /// .otf files. Cluster makes a sure that it will always contain inheritor
        /// of TypographyGlyph class at any time (or will throw an exception).
        /// </remarks>
        public override Glyph Get(int pos) {
            // The converted glyph is stored back, so later reads return the same instance.
            if (!(glyphs[pos] is TypographyGlyph)) {
                glyphs[pos] = CreateComplexGlyph(glyphs[pos]);
            }

            return glyphs[pos];
        }

        /// <summary><inheritDoc/></summary>
        public override void SubstituteManyToOne(
            OpenTypeFontTableReader tableReader,
            int lookupFlag,
            int rightPartLen,
            int substitutionGlyphIndex) {
            // Read the old glyph before the base call replaces the glyph at the current index; its
            // attributes go into the replacement.
            TypographyGlyph oldTypographicGlyph = (TypographyGlyph) Get(GetIdx());
            base.SubstituteManyToOne(tableReader, lookupFlag, rightPartLen, substitutionGlyphIndex);
            // After the base call the glyph at GetIdx() is the merged one, marked both ligated and
            // substituted.
            glyphs[GetIdx()] = CreateGlyphForSubstitution(glyphs[GetIdx()], oldTypographicGlyph).SetLigated()
                .SetSubstituted();
        }

        /// <summary><inheritDoc/></summary>
        public override void SubstituteOneToOne(OpenTypeFontTableReader tableReader, int substitutionGlyphIndex) {
            TypographyGlyph oldTypographicGlyph = (TypographyGlyph) Get(GetIdx());
            base.SubstituteOneToOne(tableReader, substitutionGlyphIndex);
            glyphs[GetIdx()] =
                CreateGlyphForSubstitution(glyphs[GetIdx()], oldTypographicGlyph).SetSubstituted();
        }

        /// <summary><inheritDoc/></summary>
        public override void SubstituteOneToMany(OpenTypeFontTableReader tableReader, int[] substGlyphIds) {
            TypographyGlyph oldTypographicGlyph = (TypographyGlyph) Get(GetIdx());
            base.SubstituteOneToMany(tableReader, substGlyphIds);
            // The loop expects GetIdx() to point at the last inserted glyph, so the new glyphs sit
            // at idx, idx-1, … idx-(n-1).
            for (int i = 0; i < substGlyphIds.Length; ++i) {
                glyphs[GetIdx() - i] =
                    CreateGlyphForSubstitution(glyphs[GetIdx() - i], oldTypographicGlyph).SetSubstituted();
            }
        }

        /// <summary><inheritDoc/></summary>
        public override bool Equals(Object obj) {
            // The cast below relies on base.Equals having already returned false for objects of
            // another type.
            if (!base.Equals(obj)) {
                return false;
            }

            TypographyCluster cluster = (TypographyCluster) obj;
            return originalGlyphLineEnd == cluster.originalGlyphLineEnd
                   && originalGlyphLineStart == cluster.originalGlyphLineStart
                   && Object.Equals(clusterActualText, cluster.clusterActualText);
        }

        /// <summary><inheritDoc/></summary>
        public override int GetHashCode() {
            int hash = base.GetHashCode();
            // Integer overflow wraps silently, which is harmless for a hash.
            hash = 31 * hash + originalGlyphLineStart;
            hash = 31 * hash + originalGlyphLineEnd;
            hash = 31 * hash + (clusterActualText == null ? 0 : clusterActualText.GetHashCode());
            return hash;
        }

        /// <summary>
        /// Sorts the underlying list using position as comparison criteria.
        /// Might throw an exception if the cluster contains
        /// <see cref="Glyph"/> instances that are not <see cref="TypographyGlyph"/>.
        /// </summary>
        public virtual void SortByPosition() {
            // Reads the list directly, not through Get, so plain glyphs are not converted first
            // and make the comparer throw.
            JavaCollectionsUtil.Sort(glyphs, new GlyphPositionComparer());
        }

        public virtual String GetClusterActualText() {
            return clusterActualText;
        }

        /// <summary>
        /// Builds a copy: the prefix, the unchanged gaps between clusters, then each cluster, with
        /// the tail last. Clusters must be in ascending, non-overlapping original order. Example:
        /// with start 0, end 10 and clusters [2,4)→3 glyphs and [6,7)→1 glyph, the output is
        /// 0,1,c1,4,5,c2,7,8,9, and end becomes 11.
        /// </summary>
        public static GlyphLine ConstructUpdatedGlyphLine(GlyphLine glyphLine, IList<TypographyCluster> clusters,
            bool useClustersActualText) {
            GlyphLine replacingRange = glyphLine.Copy(0, glyphLine.GetStart());

            int newStart = replacingRange.Size();
            int lastUnchangedGlyphLineClusterIndex = glyphLine.GetStart();

            foreach (TypographyCluster cluster in clusters) {
                // Copies the original glyphs lying between the previous cluster and this one.
                if (cluster.originalGlyphLineStart > lastUnchangedGlyphLineClusterIndex) {
                    for (int j = lastUnchangedGlyphLineClusterIndex;
                         j < cluster.originalGlyphLineStart;
                         j++) {
                        replacingRange.Add(glyphLine.Get(j));
                    }
                }

                // Where this cluster starts in the output. Actual-text ranges inside the cluster
                // are shifted by it.
                int clusterNewStart = replacingRange.Size();
                for (int j = 0; j < cluster.Size(); j++) {
                    replacingRange.Add(cluster.Get(j));
                }

                // Either one actual text spans the whole cluster, or each part's own actual text
                // is carried over.
                if (useClustersActualText) {
                    replacingRange.SetActualText(clusterNewStart, replacingRange.Size(), cluster.GetClusterActualText());
                }
                else {
                    var it = new ActualTextIterator(cluster);
                    GlyphLine.GlyphLinePart elem = null;
                    while (it.HasNext()) {
                        elem = it.Next();
                        if (elem.GetActualText() != null) {
                            replacingRange.SetActualText(clusterNewStart + elem.GetStart(), clusterNewStart +
                                                                                         elem.GetEnd(),
                                elem.GetActualText());
                        }
                    }
                }

                // The next gap resumes at the original end, whatever the cluster's new size.
                lastUnchangedGlyphLineClusterIndex = cluster.originalGlyphLineEnd;
            }

            for (int j = lastUnchangedGlyphLineClusterIndex; j < glyphLine.GetEnd(); j++) {
                replacingRange.Add(glyphLine.Get(j));
            }

            // Glyphs after the original end are appended but lie beyond newEnd.
            int newEnd = replacingRange.Size();
            for (int j = glyphLine.GetEnd(); j < glyphLine.Size(); ++j) {
                replacingRange.Add(glyphLine.Get(j));
            }

            replacingRange.SetStart(newStart);
            replacingRange.SetEnd(newEnd);
            return replacingRange;
        }

        private sealed class GlyphPositionComparer : IComparer<Glyph> {
            public int Compare(Glyph o1, Glyph o2) {
                // Mixed glyph types are rejected rather than given an order.
                if (!(o1 is TypographyGlyph) || !(o2 is TypographyGlyph)) {
                    throw new InvalidOperationException();
                }

                TypographyGlyph tg1 = (TypographyGlyph) o1;
                TypographyGlyph tg2 = (TypographyGlyph) o2;
                if (tg1.position == tg2.position) {
                    return 0;
                }

                return tg1.position < tg2.position ? -1 : 1;
            }
        }
    }
}
