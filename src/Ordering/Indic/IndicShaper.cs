/*
 * Reorders the glyphs of one Indic syllable cluster and marks which font features should apply to
 * each glyph. SetIndicProperties gives every glyph a category and a position from IndicTable, with
 * fixed overrides for some code points. UpdateConsonantPositions then probes the font's blwf, pstf
 * and pref lookups with a virama to refine consonant positions. InitialReordering finds the reph
 * and the base and adjusts positions, then MarkConsonant sorts the cluster by position and sets
 * feature masks. FinalReordering uses the substitution flags recorded on glyphs to move pre-base
 * matras, the reph and pre-base-form glyphs. All these steps share state only through the
 * category, position and mask fields of the cluster's IndicGlyph objects, so each step depends on
 * the fields the earlier ones wrote.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using static iText.Typography.Ordering.Indic.BasePosition;
using static iText.Typography.Ordering.Indic.BlwfMode;
using static iText.Typography.Ordering.Indic.IndicCategory;
using static iText.Typography.Ordering.Indic.IndicFeatures;
using static iText.Typography.Ordering.Indic.IndicPosition;
using static iText.Typography.Ordering.PrefLen;
using static iText.Typography.Ordering.RephMode;
using static iText.Typography.Ordering.RephPosition;

namespace iText.Typography.Ordering.Indic {
    /// <summary>This class execute all bits for indic ordering and contains all static methods that are required dureing shaping processing.
    ///     </summary>
    public abstract class IndicShaper {
        /// <summary>
        /// The private constructor stops instances from being created, so the class is used only
        /// through its static members.
        /// </summary>
        private IndicShaper() {
        }

        private static int ConsonantPositionFromFace(Glyph consonant, Glyph virama,
            IndicConfig config, IList<OpenTableLookup> blwf, IList<OpenTableLookup> pstf, IList<OpenTableLookup> pref) {
            // WouldSubstitute keeps only the first glyphCount glyphs. With a count of 2, the full
            // list is tested as virama followed by consonant, and the tail from index 1 is tested
            // as consonant followed by virama.
            IList<Glyph> testlist = JavaUtil.ArraysAsList(virama, consonant, virama);

            // Probes the font with virama-consonant-virama and its consonant-virama tail: a blwf
            // match gives a below-base position (POS_BELOW_C), pstf or pref gives post-base (POS_POST_C), otherwise
            // the consonant stays a base candidate (POS_BASE_C).
            if (WouldSubstitute(blwf, testlist, 2) || WouldSubstitute(blwf, CommonsRuntime.SubList(testlist, 1, testlist.Count), 2)) {
                return POS_BELOW_C;
            }

            if (WouldSubstitute(pstf, testlist, 2) || WouldSubstitute(pstf, CommonsRuntime.SubList(testlist, 1, testlist.Count), 2)) {
                return POS_POST_C;
            }

            // With PREF_LEN_2, both two-glyph pairs are probed. With PREF_LEN_1, only the
            // consonant alone is probed, because the tail is cut to one glyph. Any other pref
            // length skips the pref test.
            int preflen = config.GetPrefLen();
            if ((preflen == PREF_LEN_2 && (WouldSubstitute(pref, testlist, 2)
                                  || WouldSubstitute(pref, CommonsRuntime.SubList(testlist, 1, testlist.Count), 2)))
                || (preflen == PREF_LEN_1 && WouldSubstitute(pref, CommonsRuntime.SubList(testlist, 1, testlist.Count), 1))) {
                return POS_POST_C;
            }
            // The checks run in the order blwf, pstf, pref, and the first match wins. A consonant
            // that matches both blwf and pstf therefore becomes POS_BELOW_C.
            return POS_BASE_C;
        }

        /// <summary>
        /// Returns false for a null feature. Otherwise, every lookup of the feature runs in order
        /// on the same probe line, so later lookups see the output of earlier ones. The result is
        /// true if any lookup reported a change. The probe line is built on its own new list, so
        /// replacing its entries does not change the caller's list. glyphCount must not exceed the
        /// number of glyphs given.
        /// </summary>
        private static bool WouldSubstitute(IList<OpenTableLookup> feature, IList<Glyph> glyphs, int glyphCount) {
            bool substituted = false;
            if (feature != null) {
                GlyphLine line = new GlyphLine(new List<Glyph>(CommonsRuntime.SubList(glyphs, 0, glyphCount)), 0, glyphCount);
                foreach (OpenTableLookup tableLookup in feature) {
                    if (tableLookup.TransformLine(line)) {
                        substituted = true;
                    }
                }
            }
            return substituted;
        }

        /// <summary>
        /// Walks the line and skips glyphs without a valid Unicode value. For each of the five
        /// listed code points, it tries a GSUB one-to-many substitution into a pair made of 6081
        /// followed by the original code point.
        /// </summary>
        public static GlyphLine IndicDecompose(FontProgram font, GlyphLine glyphLine) {
            IList<Glyph> decomposed = new List<Glyph>();
            // SubstituteIfPossible moves the line's index to the glyph it replaces, so the
            // caller's index is saved here and restored after the loop.
            int savedIdx = glyphLine.GetIdx();
            for (int i = glyphLine.GetStart(); i < glyphLine.GetEnd(); i++) {
                if (!glyphLine.Get(i).HasValidUnicode()) {
                    continue;
                }
                switch (glyphLine.Get(i).GetUnicode()) {
                    case 6078: {
                        SubstituteIfPossible(glyphLine, i, font, new int[] {6081, 6078});
                        // Steps past index i + 1, where a successful one-to-many substitution
                        // leaves the second glyph of the pair.
                        i++;
                        break;
                    }

                    case 6079: {
                        SubstituteIfPossible(glyphLine, i, font, new int[] {6081, 6079});
                        i++;
                        break;
                    }

                    case 6080: {
                        SubstituteIfPossible(glyphLine, i, font, new int[] {6081, 6080});
                        i++;
                        break;
                    }

                    case 6084: {
                        SubstituteIfPossible(glyphLine, i, font, new int[] {6081, 6084});
                        i++;
                        break;
                    }

                    case 6085: {
                        SubstituteIfPossible(glyphLine, i, font, new int[] {6081, 6085});
                        i++;
                        break;
                    }
                }
            }
            glyphLine.SetIdx(savedIdx);
            return new GlyphLine(decomposed);
        }

        /// <summary>
        /// Every entry is cast to IndicCluster.IndicGlyph, so the cluster must hold only that type.
        /// Otherwise the cast throws InvalidCastException.
        /// </summary>
        public static void SetIndicProperties(IndicCluster cluster) {
            for (int i = 0; i < cluster.Size(); i++) {
                SetIndicProperties((IndicCluster.IndicGlyph)cluster.Get(i));
            }
        }

        /// <summary>
        /// A glyph without a valid Unicode value keeps whatever category and position it already
        /// has.
        /// </summary>
        public static void SetIndicProperties(IndicCluster.IndicGlyph glyph) {
            if (!glyph.HasValidUnicode()) {
                return;
            }

            int u = glyph.GetUnicode();
            // The table packs both values into one int. The low seven bits give the category and
            // the bits from bit 8 upward give the position. For example, 2565 (0x0A05) gives
            // category 5 and position 10. Bit 7 is read by neither.
            int type = IndicTable.GetCategories(u);
            int cat = type & 127;
            int pos = type >> 8;
            // This chain replaces the table category for specific code points, and the first
            // matching branch wins. Only two branches also set a position, and the block below can
            // still change it.
            if (IndicUtil.InRanges(u, 2385, 2386, 7376, 7378, 7380, 7393) || u ==
                7412) {
                cat = OT_A;
            }
            else if (IndicUtil.InRange(u, 2387, 2388)) {
                cat = OT_SM;
            } else if (IndicUtil.InRanges(u, 2674, 2675, 7413, 7414)) {
                cat = OT_C;
            } else if (IndicUtil.InRange(u, 7394, 7400)) {
                cat = OT_A;
            } else if (u == 7405) {
                cat = OT_A;
            } else if (IndicUtil.InRanges(u, 43250, 43255, 7401, 7404, 7406, 7409)) {
                cat = OT_Symbol;
            } else if (IndicUtil.InRange(u, 6093, 6097) || u == 6091 || u == 6099 ||
                       u == 6109) {
                cat = OT_M;
                // The matra branch below recomputes pos through MatraPosition, so this POS_ABOVE_C
                // value is passed to it as input rather than kept as is.
                pos = POS_ABOVE_C;
            } else if (u == 6086) {
                cat = OT_N;
            } else if (u == 6098) {
                cat = OT_Coeng;
            } else if (IndicUtil.InRange(u, 8208, 8209)) {
                cat = OT_PLACEHOLDER;
            } else if (u == 9676) {
                cat = OT_DOTTEDCIRCLE;
            } else if (u == 43394) {
                cat = OT_SM;
            } else if (u == 43454) {
                cat = OT_CM2;
            } else if (u == 43453) {
                cat = OT_M;
                pos = POS_POST_C;
            }
            // Every consonant starts as a base candidate at POS_BASE_C; Ra gets its own category
            // OT_Ra for reph handling.
            if ((IndicUtil.Flag(cat) & IndicUtil.CONSONANT_FLAGS) != 0) {
                pos = POS_BASE_C;
                if (IndicUtil.IsRa(u)) {
                    cat = OT_Ra;
                }
            } else if (cat == OT_M) {
                // The position of a matra comes from MatraPosition, which uses the code point and
                // the table position.
                pos = IndicPosition.MatraPosition(u, pos);
            } else if ((IndicUtil.Flag(cat) & (IndicUtil.Flag(OT_SM) | IndicUtil.Flag(OT_VD) | IndicUtil.Flag(OT_A) | IndicUtil.Flag(OT_Symbol))) != 0) {
                // Syllable modifiers, vedic signs, category OT_A and symbols all share POS_SMVD.
                // Later steps treat that position as trailing marks.
                pos = POS_SMVD;
            }
            // This code point always ends at POS_BEFORE_SUB, overriding any earlier category result.
            if (u == 2817) {
                pos = POS_BEFORE_SUB;
            }

            // Both fields are written directly, replacing any earlier values on the glyph.
            glyph.category = cat;
            glyph.position = pos;
        }

        /// <summary>
        /// Only glyphs currently at POS_BASE_C are probed, so this call only makes sense after
        /// SetIndicProperties. If the font has no glyph for the configured virama, every position
        /// stays unchanged.
        /// </summary>
        public static void UpdateConsonantPositions(TrueTypeFont fontProgram, IndicCluster cluster,
            IndicConfig indicConfig,
            IList<OpenTableLookup> blwf,
            IList<OpenTableLookup> pstf, IList<OpenTableLookup> pref) {
            // Positions are refined from the font only for the last-consonant base mode (BASE_POS_LAST).
            if (indicConfig.GetBasePosition() != BASE_POS_LAST) {
                return;
            }

            // The virama glyph is looked up in the font by the code from the config. The result is
            // null when the font lacks it, which the next check handles.
            Glyph virama = GetViramaGlyph(fontProgram, indicConfig);

            if (virama != null) {
                for (int i = 0; i < cluster.Size(); i++) {
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).position == POS_BASE_C) {
                        // glyph is the same cluster entry whose position is overwritten with the
                        // probe result.
                        var glyph = cluster.Get(i);
                        ((IndicCluster.IndicGlyph)cluster.Get(i)).position = IndicShaper.ConsonantPositionFromFace(glyph, virama, indicConfig, blwf,
                            pstf, pref);
                    }
                }
            }
        }

        /// <summary>
        /// The cluster must hold at least one glyph, because the reph test and the base scans read
        /// index 0 without a size check. limit stays 0 and stands for the cluster start. start
        /// moves past a reph. base_pos begins at end, which means that no base has been found yet.
        /// </summary>
        public static void InitialReordering(IndicCluster cluster, IndicConfig config, IList<OpenTableLookup> rphf, IList<OpenTableLookup> pref, bool isOldSpec, UnicodeScript? script) {
            int limit = 0;
            int start = limit;
            int end = cluster.Size();
            int base_pos = end;
            bool has_reph = false;
            // A reph is tried only when the reph position is not REPH_POS_DONT_CARE and the cluster has at least
            // three glyphs; implicit mode requires that the third glyph is not a joiner, explicit mode requires
            // that it is a joiner of category OT_ZWJ.
            if (config.GetRephPosition() != REPH_POS_DONT_CARE && cluster.Size() >= 3
                && (config.GetRephMode() == REPH_MODE_IMPLICIT && !IndicUtil.IsJoiner(cluster.Get(start + 2), ((IndicCluster.IndicGlyph)cluster.Get(start + 2)).category) ||
                    config.GetRephMode() == REPH_MODE_EXPLICIT && ((IndicCluster.IndicGlyph)cluster.Get(start + 2)).category == OT_ZWJ)) {
                // In implicit mode the third slot is null, but only the first two glyphs are
                // probed then. The three-glyph probe runs only in explicit mode, where the third
                // glyph is the joiner.
                IList<Glyph> reph = JavaUtil.ArraysAsList(cluster.Get(0), cluster.Get(1), (config.GetRephMode() == REPH_MODE_EXPLICIT) ? cluster.Get(2) : null
                );
                // Ra plus halant forms a reph only when the font's rphf lookups would substitute
                // them; explicit mode also tries the three-glyph form with the joiner.
                if (WouldSubstitute(rphf, reph, 2) || (config.GetRephMode() == REPH_MODE_EXPLICIT && WouldSubstitute(rphf, reph, 3))) {
                    // Skips the Ra and the halant, plus any joiners after them. The base search
                    // then starts after the reph, with base_pos set to 0 until a consonant is
                    // chosen.
                    start += 2;
                    while (start < end && IndicUtil.IsJoiner(cluster.Get(start), ((IndicCluster.IndicGlyph)cluster.Get(start)).category)) {
                        start++;
                    }
                    base_pos = limit;
                    has_reph = true;
                }
            } else if (config.GetRephMode() == REPH_MODE_LOG_REPHA && ((IndicCluster.IndicGlyph)cluster.Get(start)).category == OT_Repha) {
                start++;
                while (start < end && IndicUtil.IsJoiner(cluster.Get(start), ((IndicCluster.IndicGlyph)cluster.Get(start)).category)) {
                    start++;
                }

                base_pos = limit;
                has_reph = true;
            }

            {
                int base_pos_temp;
                bool seen_below;

                switch (config.GetBasePosition()) {
                    // Scans backwards from the last glyph down to index start, inclusive.
                    case BASE_POS_LAST: {
                        base_pos_temp = end;
                        seen_below = false;
                        do {
                            base_pos_temp--;
                            // Example: for a cluster [C1 at POS_BASE_C, H, C2 at POS_BELOW_C],
                            // index 2 is rejected and sets seen_below. Index 1 is skipped, and
                            // index 0 is accepted as the base.
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                // Scanning from the end, the base is the last consonant that is
                                // neither below-base (POS_BELOW_C) nor post-base (POS_POST_C); a post-base consonant
                                // is accepted once a below-base one has been passed, so below
                                // forms can not follow post forms.
                                if (((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position != POS_BELOW_C && (((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position != POS_POST_C || seen_below)) {
                                    base_pos = base_pos_temp;
                                    break;
                                }

                                if (((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position == POS_BELOW_C) {
                                    seen_below = true;
                                }
                                // A rejected consonant still becomes the provisional base. If no
                                // consonant is accepted, the base ends up at the earliest
                                // consonant scanned.
                                base_pos = base_pos_temp;
                            }
                            else {
                                // A ZWJ right after a halant stops the scan, so the base stays at
                                // the last consonant already seen, or at end if none was seen. The
                                // limit < base_pos_temp test keeps base_pos_temp - 1 in range.
                                if (limit < base_pos_temp && ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category == OT_ZWJ && ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp - 1)).category == OT_H) {
                                    break;
                                }
                            }
                        } while (base_pos_temp > start);
                        break;
                    }

                    case BASE_POS_LAST_SINHALA: {
                        // Without a reph, the base starts at start. With a reph, it stays at 0
                        // from the reph step until a consonant is found.
                        if (!has_reph) {
                            base_pos = start;
                        }
                        for (base_pos_temp = start; base_pos_temp < end; base_pos_temp++) {
                            // The forward scan keeps the last consonant as the base. It stops at a
                            // consonant preceded by a ZWJ, so everything after that joiner stays
                            // out of the base choice.
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                if (start < base_pos_temp && ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp - 1)).category == OT_ZWJ) {
                                    break;
                                }

                                base_pos = base_pos_temp;
                            }
                        }
                        // Every consonant after the chosen base is forced to a below-base
                        // position.
                        for (base_pos_temp = base_pos + 1; base_pos_temp < end; base_pos_temp++) {
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position = POS_BELOW_C;
                            }
                        }
                        break;
                    }

                    case BASE_POS_FIRST: {
                        // The first glyph is the base whether or not a reph was detected, and each
                        // later consonant becomes below-base.
                        base_pos = limit;
                        for (base_pos_temp = base_pos + 1; base_pos_temp < end; base_pos_temp++) {
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position = POS_BELOW_C;
                            }
                        }
                        break;
                    }

                    default: {
                        // Any other base position mode is rejected.
                        throw new InvalidOperationException();
                    }
                }
            }

            // If the Ra itself ended as the base and only Ra and halant were skipped (start 2,
            // base 0), it is not treated as a reph. An explicit Ra, halant and joiner gives start
            // 3 and keeps the reph.
            if (has_reph && base_pos == limit && (start - base_pos) <= 2) {
                has_reph = false;
            }

            // Math.Min lowers positions above POS_PRE_C to it for everything before the base.
            // Glyphs with a smaller position keep it.
            for (int i = limit; i < base_pos; i++) {
                ((IndicCluster.IndicGlyph)cluster.Get(i)).position = Math.Min(POS_PRE_C, ((IndicCluster.IndicGlyph)cluster.Get(i)).position);
            }

            // base_pos equal to end means no base, so there is nothing to mark.
            if (base_pos < end) {
                ((IndicCluster.IndicGlyph)cluster.Get(base_pos)).position = POS_BASE_C;
            }

            // The first consonant after the first post-base matra is marked POS_FINAL_C so sorting keeps it
            // after that matra.
            for (int i = base_pos + 1; i < end; i++) {
                if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == OT_M) {
                    for (int j = i + 1; j < end; j++) {
                        if (IndicUtil.IsConsonant(cluster.Get(j), ((IndicCluster.IndicGlyph)cluster.Get(j)).category)) {
                            ((IndicCluster.IndicGlyph)cluster.Get(j)).position = POS_FINAL_C;
                            break;
                        }
                    }
                    // Only the first matra after the base is considered.
                    break;
                }
            }
            // The Ra at index 0 is marked so that MarkConsonant can give it the rphf mask after
            // sorting.
            if (has_reph) {
                ((IndicCluster.IndicGlyph)cluster.Get(limit)).position = POS_RA_TO_BECOME_REPH;
            }

            if (isOldSpec) {
                // Outside Malayalam, a later halant also stops the backward search, so a halant is
                // not moved past another halant.
                bool disallow_double_halants = script != UnicodeScript.MALAYALAM;
                for (int i = base_pos + 1; i < end; i++) {
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == OT_H) {
                        int j;
                        for (j = end - 1; j > i; j--) {
                            if (IndicUtil.IsConsonant(cluster.Get(j), ((IndicCluster.IndicGlyph)cluster.Get(j)).category) || disallow_double_halants && ((IndicCluster.IndicGlyph)cluster.Get(j)).category == OT_H) {
                                break;
                            }
                        }

                        // The move happens only when the search stopped on a consonant after i.
                        // For example, [B, H, C2] becomes [B, C2, H].
                        if (((IndicCluster.IndicGlyph)cluster.Get(j)).category != OT_H && j > i) {
                            /* Move Halant to after last consonant. */
                            Glyph t = cluster.Get(i);
                            cluster.MemMove(i, i + 1, (j - i));
                            cluster.Set(j, t);
                        }

                        // Only the first halant after the base is handled.
                        break;
                    }
                }
            }

            // limit, not the post-reph start, is passed as the start, so the reph Ra is included
            // in the masking and sorting range.
            MarkConsonant(cluster, config, limit, has_reph, end, isOldSpec, script, base_pos, pref);
        }

        private static void MarkConsonant(IndicCluster cluster, IndicConfig config, int start,
            bool has_reph,
            int end, bool isOldSpec, UnicodeScript? script, int base_pos, IList<OpenTableLookup> pref) {
            // Attached glyphs at the very front of the cluster have no earlier glyph, so they take
            // POS_START.
            int last_pos = POS_START;

            for (int i = start; i < end; i++) {
                // Joiners, nukta, category OT_RS, medials and halant or coeng glyphs take the
                // position of the nearest earlier glyph that is not one of these and not at
                // POS_SMVD. This lets them sort together with the glyph they attach to.
                if ((IndicUtil.Flag(((IndicCluster.IndicGlyph)cluster.Get(i)).category) &
                     (IndicUtil.JOINER_FLAGS | IndicUtil.Flag(OT_N) |
                      IndicUtil.Flag(OT_RS) |
                      IndicUtil.MEDIAL_FLAGS | IndicUtil.HALANT_OR_COENG_FLAGS)) != 0) {
                    ((IndicCluster.IndicGlyph)cluster.Get(i)).position = last_pos;

                    // A halant attached to a pre-base matra (POS_PRE_M) takes the position of the
                    // nearest earlier glyph not at POS_PRE_M instead.
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == OT_H && ((IndicCluster.IndicGlyph)cluster.Get(i)).position == POS_PRE_M) {
                        // This check matters only when the inherited last_pos was POS_PRE_M.
                        for (int j = i; j > start; j--) {
                            if (((IndicCluster.IndicGlyph)cluster.Get(j - 1)).position != POS_PRE_M) {
                                ((IndicCluster.IndicGlyph)cluster.Get(i)).position = ((IndicCluster.IndicGlyph)cluster.Get(j - 1)).position;
                                break;
                            }
                        }
                    }
                }
                else if (((IndicCluster.IndicGlyph)cluster.Get(i)).position != POS_SMVD) {
                    // A POS_SMVD glyph does not update last_pos, so marks after it still attach to
                    // the glyph before it.
                    last_pos = ((IndicCluster.IndicGlyph)cluster.Get(i)).position;
                }
            }

            int new_pos = base_pos;

            // For each consonant after the base, the glyphs between the previous consonant or
            // matra (new_pos) and that consonant take its position, provided their own position is
            // below POS_SMVD. A halant before a below-base consonant then sorts with that
            // consonant.
            for (int i = base_pos + 1; i < end; i++) {
                if (IndicUtil.IsConsonant(cluster.Get(i), ((IndicCluster.IndicGlyph)cluster.Get(i)).category)) {
                    for (int j = new_pos + 1; j < i; j++) {
                        if (((IndicCluster.IndicGlyph)cluster.Get(j)).position < POS_SMVD) {
                            ((IndicCluster.IndicGlyph)cluster.Get(j)).position = ((IndicCluster.IndicGlyph)cluster.Get(i)).position;
                        }
                    }

                    new_pos = i;
                }
                else if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == OT_M) {
                    // A matra resets new_pos, so glyphs before the matra are not pulled toward the
                    // next consonant.
                    new_pos = i;
                }
            }

            // After sorting, the base index is recomputed from POS_BASE_C, as sorting may have
            // moved it.
            cluster.SortByPosition();

            // If no glyph is at POS_BASE_C, base_pos becomes end, and all glyphs count as pre-base
            // for the masks below.
            base_pos = end;
            for (int i = start; i < end; i++) {
                if (((IndicCluster.IndicGlyph)cluster.Get(i)).position == POS_BASE_C) {
                    base_pos = i;
                    break;
                }
            }

            // The feature masks are looked up once per call and indexed by the feature constants.
            int[] masks = new int[INDIC_NUM_FEATURES];

            for (int i = 0; i < INDIC_NUM_FEATURES; i++) {
                masks[i] = IndicFeatures.GetMask(i);
            }

            // Only the leading run of glyphs at POS_RA_TO_BECOME_REPH receives the rphf mask. The
            // run stops at the first glyph with another position.
            for (int i = start; i < end && ((IndicCluster.IndicGlyph)cluster.Get(i)).position == POS_RA_TO_BECOME_REPH; i++) {
                ((IndicCluster.IndicGlyph)cluster.Get(i)).mask |= masks[RPHF];
            }

            // Masks are ORed in, so bits set earlier on a glyph are kept.
            int mask = masks[HALF];
            if (!isOldSpec && config.GetBlwfMode() == BLWF_MODE_PRE_AND_POST) {
                mask |= masks[BLWF];
            }

            // Pre-base glyphs get the half mask; new-spec fonts in BLWF_MODE_PRE_AND_POST also get blwf
            // there.
            for (int i = start; i < base_pos; i++) {
                ((IndicCluster.IndicGlyph)cluster.Get(i)).mask |= mask;
            }

            // Post-base glyphs receive the blwf, abvf and pstf masks together, and the font's
            // lookups decide which of them actually apply.
            mask = masks[BLWF] | masks[ABVF] | masks[PSTF];
            for (int i = base_pos + 1; i < end; i++) {
                ((IndicCluster.IndicGlyph)cluster.Get(i)).mask |= mask;
            }

            if (isOldSpec && script == UnicodeScript.DEVANAGARI) {
                // Old-spec eye-lash Ra needs special handling.  From the
                // spec:
                //
                // "The feature 'below-base form' is applied to consonants
                // having below-base forms and following the base consonant.
                // The exception is vattu, which may appear below half forms
                // as well as below the base glyph. The feature 'below-base
                // form' will be applied to all such occurrences of Ra as well."
                for (int i = start; i + 1 < base_pos; i++) {
                    // A Ra followed by a halant before the base qualifies unless a ZWJ follows the
                    // halant. The i + 2 == base_pos test covers a pair that sits directly before
                    // the base.
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == OT_Ra && ((IndicCluster.IndicGlyph)cluster.Get(i + 1)).category == OT_H && ((i + 2 == base_pos || ((IndicCluster.IndicGlyph)cluster.Get(i + 2)).category != OT_ZWJ))) {
                        ((IndicCluster.IndicGlyph)cluster.Get(i)).mask |= masks[BLWF];
                        ((IndicCluster.IndicGlyph)cluster.Get(i + 1)).mask |= masks[BLWF];
                    }
                }
            }

            int pref_len = config.GetPrefLen();
            // The window of pref_len glyphs after the base must fit before end. When base_pos is
            // end, the test fails and nothing is marked.
            if (base_pos + pref_len < end) {
                // Find a Halant,Ra sequence and mark it for pre-base reordering processing.
                for (int i = base_pos + 1; i + pref_len - 1 < end; i++) {
                    IList<Glyph> glyphs = new List<Glyph>();
                    for (int j = 0; j < pref_len; j++) {
                        glyphs.Add(cluster.Get(i + j));
                    }

                    // Only the first window after the base that the pref lookups would substitute
                    // is marked, because the loop breaks afterwards. The marked glyphs are i
                    // through i + pref_len - 1.
                    if(WouldSubstitute(pref, glyphs, pref_len))
                     {
                        // Adjust mask for matching sequence
                        for (int j = 0; j < pref_len; j++) {
                            ((IndicCluster.IndicGlyph)(cluster.Get(i++))).mask |= masks[PREF];
                        }

                        break;
                    }
                }
            }
        }

        public static void FinalReordering(IndicCluster cluster, IndicConfig config, UnicodeScript? script) {
            // The whole cluster is one syllable, so limit and start are 0.
            int limit = 0;
            int start = limit;
            int end = cluster.Size();
            bool try_pref = true;
            int base_pos;
            for (base_pos = start; base_pos < end; base_pos++) {
                // The base is the first glyph at POS_BASE_C or later; if the first such glyph is
                // already past it, the base is the glyph just before it.
                if (((IndicCluster.IndicGlyph)cluster.Get(base_pos)).position >= POS_BASE_C) {
                    if (start < base_pos && ((IndicCluster.IndicGlyph)cluster.Get(base_pos)).position > POS_BASE_C) {
                        base_pos--;
                    }

                    break;
                }
            }

            // If no glyph has reached POS_BASE_C and the last glyph is a ZWJ, base_pos becomes
            // that joiner's index.
            if (base_pos == end && start < base_pos && IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(base_pos - 1)).category, IndicUtil.Flag(OT_ZWJ))) {
                base_pos--;
            }

            if (base_pos < end) {
                // The base steps back over nukta, halant and coeng glyphs, so it lands on the
                // glyph before them.
                while (start < base_pos && IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(base_pos)).category, IndicUtil.Flag(OT_N) | IndicUtil.HALANT_OR_COENG_FLAGS)) {
                    base_pos--;
                }
            }

            // Pre-base matras are moved only when the cluster has at least two glyphs and
            // something comes before the base.
            if ((start + 1 < end) && (start < base_pos)) {
                // The search starts just before the base, or two before end when no base was
                // found. For example, end 5 and base_pos 5 give 3.
                int newMatraPos = base_pos == end ? base_pos - 2 : base_pos - 1;
                if (script != UnicodeScript.MALAYALAM && script != UnicodeScript.TAMIL) {
                    while (newMatraPos > start && !IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(newMatraPos)).category, IndicUtil.Flag(OT_M) | IndicUtil.HALANT_OR_COENG_FLAGS)) {
                        newMatraPos--;
                    }
                    // The target is used only when the search stopped on a halant or coeng that is
                    // not at POS_PRE_M. A following joiner moves the target one place further.
                    // Stopping on a matra, or reaching start, disables the move.
                    if (IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newMatraPos)).category) &&
                        ((IndicCluster.IndicGlyph)cluster.Get(newMatraPos)).position != POS_PRE_M) {
                        if (newMatraPos + 1 < end && IndicUtil.IsJoiner(cluster.Get(newMatraPos + 1), ((IndicCluster.IndicGlyph)cluster.Get(newMatraPos + 1)).category)) {
                            newMatraPos++;
                        }
                    }
                    else {
                        newMatraPos = start; // we don't have a pre-base vowel
                    }
                }
                if (start < newMatraPos && ((IndicCluster.IndicGlyph)cluster.Get(newMatraPos)).position != POS_PRE_M) {
                    // Each pre-base matra found before newMatraPos is rotated to just before
                    // that point, so matras end up after any half forms; base_pos moves back when
                    // the rotated range crosses it.
                    for (int i = newMatraPos; i > start; i--) {
                        if (((IndicCluster.IndicGlyph)cluster.Get(i - 1)).position == POS_PRE_M) {
                            int matraBeginning = i - 1;
                            if (matraBeginning < base_pos && base_pos <= newMatraPos) {
                                base_pos--;
                            }

                            // Example: [M at POS_PRE_M, C1, H, B] with base 3 gives newMatraPos 2,
                            // and the result is [C1, H, M, B].
                            Glyph temp = cluster.Get(matraBeginning);
                            cluster.MemMove(matraBeginning, matraBeginning + 1, (newMatraPos - matraBeginning));
                            cluster.Set(newMatraPos, temp);
                            // The next matra found is placed just before the one already moved, so
                            // the original order of the matras is kept.
                            newMatraPos = newMatraPos - 1;
                        }
                    }
                }
            }

            // The reph is moved only if it is still at the start at POS_RA_TO_BECOME_REPH and either it is
            // a standalone Repha glyph that did not ligate, or it is not that category and did
            // ligate through the reph lookup; the inequality expresses exactly that exclusive
            // condition.
            if (start + 1 < end && ((IndicCluster.IndicGlyph)cluster.Get(start)).position == POS_RA_TO_BECOME_REPH && ((((IndicCluster.IndicGlyph)cluster.Get(start)).category == OT_Repha) != ((IndicCluster.IndicGlyph)cluster.Get(start)).LigatedAndDidntMultiply())) {
                int newRephPos = start + 1;
                int rephPos = config.GetRephPosition();
                bool position_found = false;
                // REPH_POS_AFTER_POST skips the first halant search and the mode cases. It still
                // reaches the halant search and the Sinhala rule below before falling back to the
                // end.
                if (rephPos == REPH_POS_AFTER_POST) {
                    position_found = true;
                }
                bool halant_found = false;
                if (!position_found) {
                    newRephPos = start + 1;
                    // The reph goes after the first halant or coeng before the base, and also
                    // after a joiner that follows it.
                    while (newRephPos < base_pos && !IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephPos)).category)) {
                        newRephPos++;
                    }

                    if ((newRephPos < base_pos) && IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephPos)).category)) {
                        if (newRephPos + 1 < base_pos && IndicUtil.IsJoiner(cluster.Get(newRephPos + 1), ((IndicCluster.IndicGlyph)cluster.Get(newRephPos + 1)).category)) {
                            newRephPos++;
                        }
                        halant_found = true;
                    }

                    if (!halant_found) {
                        switch (rephPos) {
                            case REPH_POS_AFTER_MAIN: {
                                // The reph moves forward from the base while the next glyph is at
                                // POS_AFTER_MAIN or earlier. The position counts as found whenever
                                // a base exists.
                                newRephPos = base_pos;
                                while ((newRephPos + 1 < end) && (((IndicCluster.IndicGlyph)cluster.Get(newRephPos + 1)).position <= POS_AFTER_MAIN)) {
                                    newRephPos++;
                                }

                                if (newRephPos < end) {
                                    halant_found = true;
                                }

                                break;
                            }

                            case REPH_POS_AFTER_SUB: {
                                // The reph moves forward from the base until the next glyph is
                                // post-base, after-post or POS_SMVD. IndicUtil.Flag is applied to
                                // position values here.
                                newRephPos = base_pos;
                                while ((newRephPos + 1 < end) && ((IndicUtil.Flag(((IndicCluster.IndicGlyph)cluster.Get(newRephPos + 1)).position) & (IndicUtil.Flag(POS_POST_C) | IndicUtil.Flag(POS_AFTER_POST) | IndicUtil.Flag(POS_SMVD))) == 0)) {
                                    newRephPos++;
                                }

                                if (newRephPos < end) {
                                    halant_found = true;
                                }

                                break;
                            }

                            default: {
                                // Other reph positions fall through to the searches below.
                                break;
                            }
                        }
                    }
                }

                if (!halant_found) {
                    // This repeats the halant search so that modes without a match get one more
                    // chance.
                    newRephPos = start + 1;
                    while (newRephPos < base_pos && !IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephPos)).category)) {
                        newRephPos++;
                    }

                    if (newRephPos < base_pos && IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephPos)).category)) {
                        if (newRephPos + 1 < base_pos && IndicUtil.IsJoiner(cluster.Get(newRephPos + 1), ((IndicCluster.IndicGlyph)cluster.Get(newRephPos + 1)).category)) {
                            newRephPos++;
                        }

                        halant_found = true;
                    }

                    // For Sinhala, a failed search leaves newRephPos at base_pos, so the reph
                    // lands right after the base. For example, [R, B, M] with base 1 becomes [B,
                    // R, M], and base_pos becomes 0.
                    if (script == UnicodeScript.SINHALA) {
                        halant_found = true;
                    }
                }

                if (!halant_found) {
                    newRephPos = end - 1;
                    // Without a halant or a script rule giving a place, the reph goes to the last
                    // glyph that is not at POS_SMVD, so trailing marks stay after it.
                    while (newRephPos > start && ((IndicCluster.IndicGlyph)cluster.Get(newRephPos)).position == POS_SMVD) {
                        newRephPos--;
                    }
                }

                IndicCluster.IndicGlyph reph = (IndicCluster.IndicGlyph)cluster.Get(start);
                // Glyphs from start + 1 through newRephPos shift back by one, and the reph is
                // stored at newRephPos. A base inside that range moves back by one as well.
                cluster.MemMove(start, start + 1, (newRephPos - start));
                cluster.Set(newRephPos, reph);
                if (start < base_pos && (base_pos <= newRephPos)) {
                    base_pos--;
                }
            }

            // The masks are looked up again because the pref test below reads the PREF bit.
            int[] masks = new int[INDIC_NUM_FEATURES];
            for (int i = 0; i < INDIC_NUM_FEATURES; i++) {
                masks[i] = IndicFeatures.GetMask(i);
            }

            if (try_pref && base_pos + 1 < end) {
                int pref_len = 0;
                if (try_pref) {
                    pref_len = config.GetPrefLen();
                }

                for (int i = base_pos + 1; i < end; i++) {
                    if (((((IndicCluster.IndicGlyph)cluster.Get(i)).mask) & masks[PREF]) != 0) {
                        // The glyph moves only if it was substituted, and only if either pref
                        // length is PREF_LEN_1 and the glyph did not ligate, or the length is
                        // another value and it did ligate. Otherwise the loop stops. In both
                        // cases, only the first pref-masked glyph is examined.
                        if (!((IndicCluster.IndicGlyph)cluster.Get(i)).Substituted() || !((pref_len == PREF_LEN_1) ^ ((IndicCluster.IndicGlyph)cluster.Get(i)).LigatedAndDidntMultiply())) {
                            break;
                        }

                        int new_pos = base_pos;
                        if (script != UnicodeScript.MALAYALAM && script != UnicodeScript.TAMIL) {
                            // The insertion point moves back from the base to just after the
                            // nearest matra, halant or coeng. For Malayalam and Tamil it stays at
                            // the base.
                            while (new_pos > start && !IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(new_pos - 1)).category, IndicUtil.Flag(OT_M) | IndicUtil.HALANT_OR_COENG_FLAGS)) {
                                new_pos--;
                            }

                            // If a matra stopped the search and another matra lies between the
                            // base and the pref glyph, the insertion point steps back onto the
                            // stopping matra, so the pref glyph goes before it.
                            if (new_pos > start && ((IndicCluster.IndicGlyph)cluster.Get(new_pos - 1)).category == OT_M) {
                                for (int j = base_pos + 1; j < i; j++) {
                                    if (((IndicCluster.IndicGlyph)cluster.Get(j)).category == OT_M) {
                                        new_pos--;
                                        break;
                                    }
                                }
                            }
                        }

                        // After a halant followed by a joiner, the glyph is inserted after the
                        // joiner.
                        if (new_pos > start && IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(new_pos - 1)).category) && (new_pos < end && IndicUtil.IsJoiner(cluster.Get(new_pos), ((IndicCluster.IndicGlyph)cluster.Get(new_pos)).category))) {
                            new_pos++;
                        }

                        int oldPos = i;
                        Glyph tmp = cluster.Get(oldPos);

                        // Glyphs from new_pos up to the old position shift forward by one, and the
                        // pref glyph is stored at new_pos. The base index grows when it lies
                        // inside the shifted range.
                        cluster.MemMove(new_pos + 1, new_pos, oldPos - new_pos);
                        cluster.Set(new_pos, tmp);
                        if (new_pos <= base_pos && base_pos < oldPos) {
                            base_pos++;
                        }
                        break;
                    }
                }
            }

            // A cluster that begins with a pre-base matra gets the init mask in two cases: when
            // there is no previous glyph (-1), or when the mapped Unicode category of the previous
            // glyph falls outside the flag range built from the two fixed category codes.
            if (((IndicCluster.IndicGlyph)cluster.Get(start)).position == POS_PRE_M) {
                if (cluster.GetPreviousGlyphUnicode() == -1 || ((IndicUtil.Flag(IndicUtil.ConvertCharacterTypeToTypographyType((int)CharUnicodeInfo.GetUnicodeCategory((char)cluster.GetPreviousGlyphUnicode()))) & (IndicUtil.FlagRange(IndicUtil.ConvertCharacterTypeToTypographyType(15), IndicUtil.ConvertCharacterTypeToTypographyType(5)))) == 0)) {
                    ((IndicCluster.IndicGlyph)cluster.Get(start)).mask |= masks[INIT];
                }
            }
        }

        /// <summary>
        /// Returns the font's glyph for the configured virama, which may be null when the font
        /// lacks it.
        /// </summary>
        private static Glyph GetViramaGlyph(TrueTypeFont fontProgram, IndicConfig indicConfig) {
            return fontProgram.GetGlyph(indicConfig.GetVirama());
        }
        private static bool IsLigated(Glyph glyph, char category) {
            return glyph.GetChars() != null && glyph.GetChars().Length > 1;
        }

        /// <summary>
        /// The substitution requires every replacement code point to map to a glyph with a code
        /// above 0. Otherwise the method returns and leaves the line unchanged.
        /// </summary>
        private static void SubstituteIfPossible(GlyphLine glyphLine, int idx, FontProgram font, int[] substGlyphUnicodes) {
            // Substitution needs the GSUB table of a TrueType font; without it the glyph is left
            // as is.
            OpenTypeFontTableReader gsubTable = font is TrueTypeFont ? ((TrueTypeFont) font).GetGsubTable() : null;
            if (gsubTable == null) {
                return;
            }
            int[] substGlyphCodes = new int[substGlyphUnicodes.Length];
            for (int i = 0; i < substGlyphUnicodes.Length; i++) {
                Glyph glyph = font.GetGlyph(substGlyphUnicodes[i]);
                if (glyph != null && glyph.GetCode() > 0) {
                    substGlyphCodes[i] = glyph.GetCode();
                } else {
                    return;
                }
            }
            // SubstituteOneToMany works at the line's current index, so the index is moved to the
            // glyph being replaced.
            glyphLine.SetIdx(idx);
            Glyph initialGlyph = glyphLine.Get(idx);
            glyphLine.SubstituteOneToMany(gsubTable, substGlyphCodes);
            // The original glyph's Unicode string becomes the actual text for the range from idx
            // through the index the line reports after substitution. The replacement glyphs
            // therefore carry the original character.
            glyphLine.SetActualText(idx, glyphLine.GetIdx() + 1, initialGlyph.GetUnicodeString());
        }
    }
}
