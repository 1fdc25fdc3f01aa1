/*
 * Holds a run of glyphs in which every element is an IndicGlyph, so each one carries category,
 * position and mask values for Indic shaping. Glyphs wrapped from plain glyphs get those values
 * from IndicShaper.SetIndicProperties, while substituted glyphs inherit them from the glyph they
 * replace. The factory overrides make copies, substitutions and new clusters from the base class
 * come back as Indic types too.
 */
using System;
using System.Collections.Generic;

namespace iText.Typography.Ordering.Indic
{
    public class IndicCluster : TypographyCluster
    {
        public class IndicGlyph : TypographyGlyph
        {
            // Constructors
            public IndicGlyph(iText.IO.Font.Otf.Glyph glyph)
                : base(glyph)
            {
                IndicShaper.SetIndicProperties(this);
            }

            /// <summary>
            /// Takes category, position and mask as given and skips IndicShaper, which lets a
            /// substitution keep a glyph's earlier shaping state.
            /// </summary>
            public IndicGlyph(iText.IO.Font.Otf.Glyph glyph, int category, int indicPos, int mask)
                : base(glyph, category, indicPos, mask)
            {
            }
        }

        // Fields
        private int previousGlyphUnicode = -1;

        // Constructors
        public IndicCluster(IList<iText.IO.Font.Otf.Glyph> glyphs, int originalGlyphLineStart, int originalGlyphLineEnd
            , String actualText)
            : base(ConstructIndicGlyphList(glyphs), originalGlyphLineStart, originalGlyphLineEnd, actualText)
        {
        }

        /// <summary>
        /// The base constructor receives no actual text, so after wrapping the inherited glyphs
        /// this constructor swaps in the new list with SetGlyphs and sets the range and actual text
        /// itself.
        /// </summary>
        public IndicCluster(iText.IO.Font.Otf.GlyphLine glyphLine, int start, int end, String actualText)
            : base(glyphLine, start, end)
        {
            IList<iText.IO.Font.Otf.Glyph> indicGlyphList = new List<iText.IO.Font.Otf.Glyph>();
            foreach (iText.IO.Font.Otf.Glyph g in glyphs)
            {
                // Glyphs that are already IndicGlyph are kept as they are, so their properties are
                // not computed a second time.
                indicGlyphList.Add(g is IndicGlyph ? g : new IndicGlyph(g));
            }

            SetGlyphs(indicGlyphList);
            this.originalGlyphLineStart = start;
            this.originalGlyphLineEnd = end;
            this.clusterActualText = actualText;
        }

        // Methods
        public static IList<iText.IO.Font.Otf.Glyph> ConstructIndicGlyphList(IList<iText.IO.Font.Otf.Glyph> glyphs)
        {
            // Static because it runs inside the base constructor call, before the instance exists.
            // Unlike the GlyphLine constructor, it wraps every glyph, including ones that are
            // already IndicGlyph.
            IList<iText.IO.Font.Otf.Glyph> indicGlyphList = new List<iText.IO.Font.Otf.Glyph>();
            foreach (iText.IO.Font.Otf.Glyph g in glyphs)
            {
                indicGlyphList.Add(new IndicGlyph(g));
            }

            return indicGlyphList;
        }

        public override iText.IO.Font.Otf.GlyphLine Copy(int left, int right)
        {
            iText.IO.Font.Otf.GlyphLine newGlyphLine = base.Copy(left, right);
            // The constructor sets the range to the copy's start and end, and the object
            // initializer then overwrites it with this cluster's original range.
            return new IndicCluster(newGlyphLine, newGlyphLine.GetStart(), newGlyphLine.GetEnd(), GetClusterActualText()
                ) {originalGlyphLineStart = originalGlyphLineStart, originalGlyphLineEnd = originalGlyphLineEnd};
        }

        public override TypographyGlyph CreateGlyphForSubstitution(iText.IO.Font.Otf.Glyph glyph, TypographyGlyph oldGlyph
        )
        {
            return new IndicGlyph(glyph, oldGlyph.category, oldGlyph.position, oldGlyph.mask);
        }

        public override TypographyGlyph CreateComplexGlyph(iText.IO.Font.Otf.Glyph glyph)
        {
            return new IndicGlyph(glyph);
        }

        /// <summary>
        /// Returns the same cluster for chaining; until this is called the stored value stays -1.
        /// </summary>
        public virtual IndicCluster SetPreviousGlyphUnicode(int previousGlyphUnicode)
        {
            this.previousGlyphUnicode = previousGlyphUnicode;
            return this;
        }

        public override TypographyCluster CreateCluster(IList<iText.IO.Font.Otf.Glyph> glyphs, int originalGlyphLineStart
            , int originalGlyphLineEnd, String actualText)
        {
            return new IndicCluster(glyphs, originalGlyphLineStart, originalGlyphLineEnd, actualText);
        }

        /// <summary>
        /// Moves a run of glyphs to another index, like memmove():
        /// the glyphs are buffered first, so overlapping ranges are handled.
        /// </summary>
        /// <param name="dest">the destination</param>
        /// <param name="source">the source to be moved to the destination</param>
        /// <param name="count">the number of elements within the given source to move</param>
        internal virtual void MemMove(int dest, int source, int count)
        {
            List<iText.IO.Font.Otf.Glyph> glyphsToShift = new List<iText.IO.Font.Otf.Glyph>(count);
            for (int i = 0; i < count; i++)
            {
                glyphsToShift.Add(glyphs[source + i]);
            }

            // For example, dest 1, source 0, count 2 on [a, b, c] buffers [a, b] and writes [a, a,
            // b]; copying in place without the buffer would give [a, a, a]. A count of 0 changes
            // nothing.
            for (int i = 0; i < count; i++)
            {
                glyphs[dest + i] = glyphsToShift[i];
            }
        }

        internal virtual int GetPreviousGlyphUnicode()
        {
            return previousGlyphUnicode;
        }
    }
}
