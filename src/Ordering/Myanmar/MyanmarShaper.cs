/*
 * Assigns Myanmar categories and positions to glyphs and reorders a consonant syllable by them.
 * SetMyanmarProperties runs when a MyanmarGlyph is built from a plain glyph. It reads a packed
 * category and position from the Indic table, then overrides the category for particular code
 * points and for matras. InitialReorderingConsonantSyllable finds the base consonant, rewrites
 * each glyph's position relative to it and sorts the cluster by position, so it depends on those
 * categories being set first.
 */
using iText.IO.Font.Otf;
using iText.Typography.Ordering.Indic;
using static iText.Typography.Ordering.Myanmar.MyanmarCluster;

namespace iText.Typography.Ordering.Myanmar {
    public abstract class MyanmarShaper {
        private MyanmarShaper() {
        }

        /// <summary>Re-ordering the components per-character based on the logic described in the microsoft-spec.</summary>
        /// <param name="cluster">the cluster containing all information about a specific syllable</param>
        public static void InitialReorderingConsonantSyllable(MyanmarCluster cluster) {
            // The cluster is always processed whole, from index 0 to its size.
            int start = 0;
            int end = cluster.Size();
            int base_pos = end;
            bool has_reph = false;
            int limit = start;
            // A leading Ra + asat + virama (kinzi) needs at least three glyphs; it gets POS_AFTER_MAIN
            // and the base search starts after it.
            if (start + 3 <= end && ((MyanmarGlyph)cluster.Get(start)).category == MyanmarCategory.OT_Ra
                    && ((MyanmarGlyph)cluster.Get(start + 1)).category == MyanmarCategory.OT_As
                    && ((MyanmarGlyph)cluster.Get(start + 2)).category == MyanmarCategory.OT_H) {
                limit += 3;
                base_pos = start;
                has_reph = true;
            }
            // With start fixed at 0, both branches leave base_pos at 0 before the search.
            if (!has_reph) {
                base_pos = limit;
            }
            // The first consonant after any kinzi becomes the base; without one, base_pos keeps
            // the value set above.
            for (int k = limit; k < end; k++) {
                if (MyanmarUtil.IsConsonant(cluster.Get(k), ((MyanmarGlyph)cluster.Get(k)).category)) {
                    base_pos = k;
                    break;
                }
            }
            int i;
            for (i = start; i < start + (has_reph ? 3 : 0); i++) {
                ((MyanmarGlyph)cluster.Get(i)).position = IndicPosition.POS_AFTER_MAIN;
            }
            // With a kinzi but no later consonant, base_pos stays 0, so this loop does nothing and
            // the glyph right after the kinzi becomes the base.
            for (; i < base_pos; i++) {
                ((MyanmarGlyph)cluster.Get(i)).position = IndicPosition.POS_PRE_C;
            }
            // The guard covers a cluster that is empty or ends at the kinzi, where no glyph is
            // left to mark as the base.
            if (i < end) {
                ((MyanmarGlyph)cluster.Get(i)).position = IndicPosition.POS_BASE_C;
                i++;
            }
            // maxIcPosition records how far the post-base marks have progressed: it starts at
            // POS_AFTER_MAIN, moves to POS_BELOW_C at the first below vowel, then to POS_AFTER_SUB
            // at the first later mark that is neither anusvara nor below vowel, and never moves
            // back.
            int maxIcPosition = IndicPosition.POS_AFTER_MAIN;
            for (; i < end; i++) {
                // Medial Ra is always given POS_PRE_C, wherever it appears after the base.
                if (((MyanmarGlyph)cluster.Get(i)).category == MyanmarCategory.OT_MR) {
                    ((MyanmarGlyph)cluster.Get(i)).position = IndicPosition.POS_PRE_C;
                }
                else if (((MyanmarGlyph)cluster.Get(i)).position >= IndicPosition.POS_BASE_C) {
                    // Only glyphs whose existing position is at least POS_BASE_C are reassigned
                    // here. Example, assuming each passes that check: below vowel, anusvara, post
                    // vowel get POS_BELOW_C, POS_BEFORE_SUB, POS_AFTER_SUB, while an anusvara seen
                    // before any below vowel gets POS_AFTER_MAIN.
                    if (maxIcPosition == IndicPosition.POS_AFTER_MAIN && ((MyanmarGlyph)cluster.Get(i)).category == MyanmarCategory.OT_VBlw) {
                        maxIcPosition = IndicPosition.POS_BELOW_C;
                        ((MyanmarGlyph)cluster.Get(i)).position = maxIcPosition;
                    }
                    else if (maxIcPosition == IndicPosition.POS_BELOW_C && ((MyanmarGlyph)cluster.Get(i)).category == MyanmarCategory.OT_A) {
                        ((MyanmarGlyph)cluster.Get(i)).position = IndicPosition.POS_BEFORE_SUB;
                    }
                    else if (maxIcPosition == IndicPosition.POS_BELOW_C && ((MyanmarGlyph)cluster.Get(i)).category == MyanmarCategory.OT_VBlw) {
                        ((MyanmarGlyph)cluster.Get(i)).position = maxIcPosition;
                    }
                    else if (maxIcPosition == IndicPosition.POS_BELOW_C && ((MyanmarGlyph)cluster.Get(i)).category != MyanmarCategory.OT_A) {
                        // After this the state stays POS_AFTER_SUB, and every later mark, below
                        // vowels included, falls to the final else and also gets POS_AFTER_SUB.
                        maxIcPosition = IndicPosition.POS_AFTER_SUB;
                        ((MyanmarGlyph)cluster.Get(i)).position = maxIcPosition;
                    }
                    else {
                        ((MyanmarGlyph)cluster.Get(i)).position = maxIcPosition;
                    }
                }
            }
            cluster.SortByPosition();
        }

        /// <summary>set the Myanmar glyph properties</summary>
        /// <param name="glyph">the Myanmar glyph that needs its properties set.</param>
        public static void SetMyanmarProperties(MyanmarGlyph glyph) {
            // A glyph without a valid Unicode value keeps whatever category and position it
            // already had.
            if (!glyph.HasValidUnicode()) {
                return;
            }
            int u = glyph.GetUnicode();
            int props = IndicTable.GetCategories(u);
            // The table value packs the category into its low seven bits and the position from bit
            // 8 up, and bit 7 is ignored; for example, 0x0307 gives category 7 and position 3.
            int category = props & 0x7f;
            int position = props >> 8;
            // None of the switch cases below falls in this range, so the order of the two
            // overrides does not matter.
            if (MyanmarUtil.InRange(u, 0xFE00, 0xFE0F)) /* Variation Selectors */
            {
                category = MyanmarCategory.OT_VS;
            }
            // The switch overrides the category for the listed code points only; all others keep
            // the table's category, and the position is not touched here.
            switch (u) {
                case 0x104E: {
                    category = MyanmarCategory.OT_C;
                    break;
                }

                case 0x002D:
                case 0x00A0:
                case 0x00D7:
                case 0x2012:
                case 0x2013:
                case 0x2014:
                case 0x2015:
                case 0x2022:
                case 0x25CC:
                case 0x25FB:
                case 0x25FC:
                case 0x25FD:
                case 0x25FE: {
                    category = MyanmarCategory.OT_GB;
                    break;
                }

                case 0x1004:
                case 0x101B:
                case 0x105A: {
                    category = MyanmarCategory.OT_Ra;
                    break;
                }

                case 0x1032:
                case 0x1036: {
                    category = MyanmarCategory.OT_A;
                    break;
                }

                case 0x103A: {
                    category = MyanmarCategory.OT_As;
                    break;
                }

                case 0x1040:
                case 0x1041:
                case 0x1042:
                case 0x1043:
                case 0x1044:
                case 0x1045:
                case 0x1046:
                case 0x1047:
                case 0x1048:
                case 0x1049:
                case 0x1090:
                case 0x1091:
                case 0x1092:
                case 0x1093:
                case 0x1094:
                case 0x1095:
                case 0x1096:
                case 0x1097:
                case 0x1098:
                case 0x1099: {
                    category = MyanmarCategory.OT_D;
                    break;
                }

                case 0x103E:
                case 0x1060: {
                    category = MyanmarCategory.OT_MH;
                    break;
                }

                case 0x103C: {
                    category = MyanmarCategory.OT_MR;
                    break;
                }

                case 0x103D:
                case 0x1082: {
                    category = MyanmarCategory.OT_MW;
                    break;
                }

                case 0x103B:
                case 0x105E:
                case 0x105F: {
                    category = MyanmarCategory.OT_MY;
                    break;
                }

                case 0x1063:
                case 0x1064:
                case 0x1069:
                case 0x106A:
                case 0x106B:
                case 0x106C:
                case 0x106D:
                case 0xAA7B: {
                    category = MyanmarCategory.OT_PT;
                    break;
                }

                case 0x1038:
                case 0x1087:
                case 0x1088:
                case 0x1089:
                case 0x108A:
                case 0x108B:
                case 0x108C:
                case 0x108D:
                case 0x108F:
                case 0x109A:
                case 0x109B:
                case 0x109C: {
                    category = MyanmarCategory.OT_V;
                    break;
                }

                case 0x104A:
                case 0x104B: {
                    category = MyanmarCategory.OT_P;
                    break;
                }
            }
            // A table category of OT_M is read against its position as a matra side. Left becomes
            // a pre-base vowel with position POS_PRE_M, while top, bottom and right change only
            // the category and keep the table's position value.
            if (category == MyanmarCategory.OT_M) {
                switch (position) {
                    case IndicMatraCategory.INDIC_MATRA_CATEGORY_LEFT: {
                        category = MyanmarCategory.OT_VPre;
                        position = IndicPosition.POS_PRE_M;
                        break;
                    }

                    case IndicMatraCategory.INDIC_MATRA_CATEGORY_TOP: {
                        category = MyanmarCategory.OT_VAbv;
                        break;
                    }

                    case IndicMatraCategory.INDIC_MATRA_CATEGORY_BOTTOM: {
                        category = MyanmarCategory.OT_VBlw;
                        break;
                    }

                    case IndicMatraCategory.INDIC_MATRA_CATEGORY_RIGHT: {
                        category = MyanmarCategory.OT_VPst;
                        break;
                    }
                }
            }
            glyph.category = category;
            glyph.position = position;
        }
    }
}
