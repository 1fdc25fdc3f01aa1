/*
 * Wraps glyphs as MyanmarGlyph objects so each carries a Myanmar category, position and mask, and
 * overrides the TypographyCluster factory hooks so the clusters and glyphs they create stay
 * Myanmar-typed. Plain glyphs get their properties from MyanmarShaper.SetMyanmarProperties when
 * wrapped, while substituted glyphs inherit them from the glyph they replace.
 */
using System;
using System.Collections.Generic;
using iText.IO.Font.Otf;

namespace iText.Typography.Ordering.Myanmar {
    /// <summary>
    /// A typography cluster which contains <see cref="MyanmarGlyph"/> glyphs, as
    /// well as specific logic to deal with them.
    /// </summary>
    public class MyanmarCluster : TypographyCluster {
        /// <summary>
        /// A typography glyph which implements the Myanmar-specific glyph features
        /// and functionality.
        /// </summary>
        public class MyanmarGlyph : TypographyGlyph {
            /// <summary>
            /// Computes category and position from the glyph's Unicode value.
            /// </summary>
            public MyanmarGlyph(Glyph glyph)
                : base(glyph) {
                MyanmarShaper.SetMyanmarProperties(this);
            }

            /// <summary>
            /// Takes the properties as given and does not consult the glyph's Unicode value.
            /// </summary>
            public MyanmarGlyph(Glyph glyph, int category, int indicPos, int mask)
                : base(glyph, category, indicPos, mask) {
            }
        }

        public MyanmarCluster(IList<Glyph> glyphs, int originalGlyphLineStart, int originalGlyphLineEnd, string actualText)
                : base(ConstructMyanmarGlyphList(glyphs), originalGlyphLineStart, originalGlyphLineEnd, actualText) {
        }

        public MyanmarCluster(GlyphLine glyphLine, int start, int end, string actualText)
            : base(glyphLine, start, end, actualText) {
            // Only glyphs that are not yet Myanmar glyphs are wrapped, so existing properties
            // survive; the range is then reset to cover the whole new list from zero.
            IList<Glyph> list = new List<Glyph>();
            foreach (Glyph g in glyphs) {
                list.Add((g is MyanmarGlyph) ? g : new MyanmarGlyph(g));
            }

            glyphs = new List<Glyph>(list);
            originalGlyphLineStart = 0;
            originalGlyphLineEnd = list.Count;
            this.clusterActualText = actualText;
        }

        public static IList<Glyph> ConstructMyanmarGlyphList(IList<Glyph> glyphs) {
            IList<Glyph> list = new List<Glyph>();
            foreach (Glyph g in glyphs) {
                // Always wraps anew, so properties are recomputed even for glyphs that are already
                // Myanmar glyphs.
                list.Add(new MyanmarGlyph(g));
            }

            return list;
        }

        public override TypographyGlyph CreateGlyphForSubstitution(Glyph glyph, TypographyGlyph oldGlyph) {
            // The replacement inherits the old glyph's category, position and mask, so reordering
            // treats it like the glyph it replaced.
            return new MyanmarGlyph(glyph, oldGlyph.category, oldGlyph.position, oldGlyph.mask);
        }

        public override TypographyGlyph CreateComplexGlyph(Glyph glyph) {
            return new MyanmarGlyph(glyph);
        }

        public override GlyphLine Copy(int left, int right) {
            GlyphLine m = base.Copy(left, right);
            // The object initializer runs after the constructor and replaces its zero-based range
            // with this cluster's original range.
            return new MyanmarCluster(m, m.GetStart(), m.GetEnd(), GetClusterActualText()) {
                originalGlyphLineStart = originalGlyphLineStart,
                originalGlyphLineEnd = originalGlyphLineEnd
            };
        }

        public override TypographyCluster CreateCluster(IList<Glyph> glyphs, int originalGlyphLineStart
                , int originalGlyphLineEnd, String actualText) {
            return new MyanmarCluster(glyphs, originalGlyphLineStart, originalGlyphLineEnd, actualText);
        }
    }
}
