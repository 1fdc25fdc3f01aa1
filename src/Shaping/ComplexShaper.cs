/*
 * Runs a caller-supplied positioning function on one cluster and zeroes the advances of its mark
 * glyphs, either before or after that call, according to the mode of the shared instance chosen
 * for the script. Three preset instances cover new Myanmar, old Myanmar and Thai. In the two GDEF
 * modes, marks are found through the font's GDEF classes; in the Unicode mode, through the
 * non-spacing-mark category. When the font has no GPOS table and the instance does not use
 * fallback positioning, zeroing also shifts each mark's placement back by its former advance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using iText.IO.Font.Otf;

namespace iText.Typography.Shaping {
    internal sealed class ComplexShaper {
        /// <summary>
        /// Zeroes GDEF marks before positioning and has no fallback flag.
        /// </summary>
        private static readonly ComplexShaper MYANMAR_SHAPER_NEW_INSTANCE = new ComplexShaper(ComplexShaper.ZeroWidthMarksType
            .HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_EARLY, false);

        /// <summary>
        /// Zeroes GDEF marks after positioning. It is the only preset with fallbackPosition true,
        /// so it never shifts mark offsets.
        /// </summary>
        private static readonly ComplexShaper MYANMAR_SHAPER_OLD_INSTANCE = new ComplexShaper(ComplexShaper.ZeroWidthMarksType
            .HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_LATE, true);

        private static readonly ComplexShaper THAI_INSTANCE = new ComplexShaper(ComplexShaper.ZeroWidthMarksType
            .HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_UNICODE_LATE, false);

        /// <summary>
        /// Holds a ZeroWidthMarksType constant; PositionComplex zeroes only for 1, 2 and 3 and does
        /// nothing for 0 or any other value.
        /// </summary>
        private readonly int zeroWidthMarks;

        private readonly bool fallbackPosition;

        private ComplexShaper(int zeroWidthMarks, bool fallbackPosition) {
            this.zeroWidthMarks = zeroWidthMarks;
            this.fallbackPosition = fallbackPosition;
        }

        /// <summary>https://github.com/harfbuzz/harfbuzz/blob/master/src/hb-ot-shape-complex-myanmar.cc#L959</summary>
        /// <param name="mym2">
        /// use new spec if <c>mym2</c> is <c>true</c>, old spec otherwise
        /// <para />
        /// https://github.com/harfbuzz/harfbuzz/blob/master/src/hb-ot-shape.cc#L561
        /// </param>
        internal static ComplexShaper GetMyanmarInstance(bool mym2) {
            // A false mym2 selects the late-GDEF instance with fallback positioning; a true one
            // selects the early-GDEF instance.
            if (!mym2) {
                return MYANMAR_SHAPER_OLD_INSTANCE;
            } else {
                return MYANMAR_SHAPER_NEW_INSTANCE;
            }
        }

        /// <summary>https://github.com/harfbuzz/harfbuzz/blob/master/src/hb-ot-shape-complex-thai.cc#L119</summary>
        internal static ComplexShaper GetThaiInstance() {
            return THAI_INSTANCE;
        }

        internal int GetZeroWidthMarks() {
            return zeroWidthMarks;
        }

        internal bool IsFallbackPosition() {
            return fallbackPosition;
        }

        /// <summary>
        /// Returns the positioning function's result, which the zeroing passes do not change. Only
        /// glyphs in the cluster's [start,end) range are zeroed.
        /// </summary>
        internal bool PositionComplex(IDictionary<String, IList<OpenTableLookup>> features, GlyphLine singleCluster
            , iText.IO.Font.TrueTypeFont font, iText.Typography.Shaping.ComplexShaper.PositioningFunction positioningFunction
            ) {
            // Example: a font without GPOS shaped with the Thai instance adjusts offsets, while
            // the same font with the old Myanmar instance does not. A font with a GPOS table never
            // adjusts offsets.
            bool adjustOffsetsWhenZeroing = font.GetGposTable() == null && !IsFallbackPosition();
            switch (GetZeroWidthMarks()) {
                // https://github.com/harfbuzz/harfbuzz/blob/master/src/hb-ot-shape-complex.hh#L352
                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_EARLY: {
                    ZeroMarkWidthsByGdef(singleCluster, font, adjustOffsetsWhenZeroing);
                    break;
                }

                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_NONE:
                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_UNICODE_LATE:
                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_LATE: {
                    break;
                }
            }

            // Called exactly once, between the early and late zeroing switches. A late mode
            // therefore overwrites any mark advance that positioning set.
            bool transformed = positioningFunction(features, singleCluster);

            switch (GetZeroWidthMarks()) {
                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_UNICODE_LATE: {
                    ZeroMarkWidthsByUnicode(singleCluster, adjustOffsetsWhenZeroing);
                    break;
                }

                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_LATE: {
                    ZeroMarkWidthsByGdef(singleCluster, font, adjustOffsetsWhenZeroing);
                    break;
                }

                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_NONE:
                case ComplexShaper.ZeroWidthMarksType.HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_EARLY: {
                    break;
                }
            }
            return transformed;
        }

        // The caller is responsible for handling fallback positioning in case the resulting offsets are all zero
        private static void ZeroMarkWidthsByUnicode(GlyphLine singleCluster, bool adjustOffsets) {
            for (int i = singleCluster.GetStart(); i < singleCluster.GetEnd(); ++i) {
                // Marks are found by the Unicode general category of the glyph's code point cast
                // to char, independent of the font's GDEF classes.
                if (CharUnicodeInfo.GetUnicodeCategory((char)singleCluster.Get(i).GetUnicode()) == UnicodeCategory.NonSpacingMark
                    ) {
                    if (adjustOffsets) {
                        AdjustMarkOffsets(singleCluster, i);
                    }
                    ZeroMarkWidth(singleCluster, i);
                }
            }
        }

        private static void ZeroMarkWidthsByGdef(GlyphLine singleCluster, iText.IO.Font.TrueTypeFont font, bool adjustOffsets
            ) {
            for (int i = singleCluster.GetStart(); i < singleCluster.GetEnd(); i++) {
                if (font.GetGdefTable().GetGlyphClassTable().IsMarkOtfClass(singleCluster.Get(i).GetCode())) {
                    if (adjustOffsets) {
                        AdjustMarkOffsets(singleCluster, i);
                    }
                    ZeroMarkWidth(singleCluster, i);
                }
            }
        }

        private static void AdjustMarkOffsets(GlyphLine cluster, int pos) {
            // Must run before ZeroMarkWidth, because it reads the full advance (width plus
            // XAdvance) that zeroing sets to 0. Example: width 300, XAdvance 20 and XPlacement 0
            // give an XPlacement of -320, and YPlacement drops by YAdvance.
            int prevAdvance = cluster.Get(pos).GetWidth() + cluster.Get(pos).GetXAdvance();
            Glyph newGlyph = new Glyph(cluster.Get(pos));
            newGlyph.SetXPlacement((short)(newGlyph.GetXPlacement() - prevAdvance));
            newGlyph.SetYPlacement((short)(newGlyph.GetYPlacement() - newGlyph.GetYAdvance()));
            cluster.Set(pos, newGlyph);
        }

        private static void ZeroMarkWidth(GlyphLine cluster, int pos) {
            Glyph newGlyph = new Glyph(cluster.Get(pos));
            // An XAdvance of minus the width makes the total horizontal advance zero. A new Glyph
            // built from the old one is set at pos instead of the old glyph being changed in
            // place.
            newGlyph.SetXAdvance((short)(-newGlyph.GetWidth()));
            newGlyph.SetYAdvance((short)0.0);
            cluster.Set(pos, newGlyph);
        }

        private class ZeroWidthMarksType {
            // https://github.com/harfbuzz/harfbuzz/blob/master/src/hb-ot-shape-complex.hh#L327
            public const int HB_OT_SHAPE_ZERO_WIDTH_MARKS_NONE = 0;

            public const int HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_UNICODE_LATE = 1;

            public const int HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_EARLY = 2;

            public const int HB_OT_SHAPE_ZERO_WIDTH_MARKS_BY_GDEF_LATE = 3;

            /// <summary>
            /// Shares its value with BY_UNICODE_LATE, which is why it has no case label of its own
            /// in PositionComplex.
            /// </summary>
            public const int HB_OT_SHAPE_ZERO_WIDTH_MARKS_DEFAULT = 1;

            private ZeroWidthMarksType() {
            }
        }

        /// <summary>
        /// Returns whether it changed the cluster; PositionComplex passes that value back to its
        /// caller.
        /// </summary>
        internal delegate bool PositioningFunction(IDictionary<String, IList<OpenTableLookup>> features, GlyphLine
             singleCluster);
    }
}
