using System;
using System.Collections.Generic;
using iText.IO.Font.Otf;
using iText.Typography.Ordering;

namespace iText.Typography.Clustering {
    /// <summary>Generates clusters for shapers.</summary>
    public interface IClusterCreationHelper {
        /// <summary>Gets regex char for a category.</summary>
        /// <param name="category">category</param>
        /// <returns>char based on category</returns>
        char GetCategoryRegexChar(int category);

        /// <summary>Gets syllable regex.</summary>
        /// <returns>syllable regex</returns>
        String GetSyllableRegex();

        /// <summary>Creates TypographyGlyph based on the given Glyph.</summary>
        /// <param name="glyph">glyph that we will build TypographyCluster on</param>
        /// <returns>TypographyGlyph based on the given Glyph</returns>
        TypographyGlyph CreateComplexGlyph(Glyph glyph);

        /// <summary>Creates <see cref="TypographyCluster"/> based on given glyphs</summary>
        /// <param name="glyphs">glyphs</param>
        /// <param name="originalGlyphLineStart">original GlyphLine start index</param>
        /// <param name="originalGlyphLineEnd">original GlyphLine end index</param>
        /// <param name="actualText">actual text that glyph is for</param>
        /// <returns>cluster</returns>
        TypographyCluster CreateCluster(IList<Glyph> glyphs, int originalGlyphLineStart, int originalGlyphLineEnd,
             String actualText);

        /// <summary>Creates Cluster based on given GlyphLine subrange and the original glyphs.</summary>
        /// <param name="glyphLine">glyph line</param>
        /// <param name="originalGlyphLineStart">original GlyphLine start index</param>
        /// <param name="originalGlyphLineEnd">original GlyphLine end index</param>
        /// <param name="actualText">actual text</param>
        /// <returns>cluster</returns>
        TypographyCluster CreateCluster(GlyphLine glyphLine, int originalGlyphLineStart,
            int originalGlyphLineEnd, String actualText);
    }
}
