using System;
using System.Collections.Generic;
using System.Globalization;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;

namespace iText.Typography.Ordering.Indic {
    /// <summary>This class execute all bits for indic ordering and contains all static methods that are required dureing shaping processing.
    ///     </summary>
    public abstract class IndicShaper {
        private IndicShaper() {
        }

        private static int ConsonantPositionFromFace(Glyph consonant, Glyph virama,
            IndicConfig config, IList<OpenTableLookup> blwf, IList<OpenTableLookup> pstf, IList<OpenTableLookup> pref) {
            IList<Glyph> testlist = JavaUtil.ArraysAsList(virama, consonant, virama);

            // Probes the font with virama-consonant-virama and its consonant-virama tail: a blwf
            // match gives a below-base position (8), pstf or pref gives post-base (11), otherwise
            // the consonant stays a base candidate (4).
            if (WouldSubstitute(blwf, testlist, 2) || WouldSubstitute(blwf, CommonsRuntime.SubList(testlist, 1, testlist.Count), 2)) {
                return 8;
            }

            if (WouldSubstitute(pstf, testlist, 2) || WouldSubstitute(pstf, CommonsRuntime.SubList(testlist, 1, testlist.Count), 2)) {
                return 11;
            }

            int preflen = config.GetPrefLen();
            // The pref probe depends on pref length: length 2 checks the two-glyph forms, length 1
            // checks the consonant alone.
            if ((preflen == 2 && (WouldSubstitute(pref, testlist, 2)
                                  || WouldSubstitute(pref, CommonsRuntime.SubList(testlist, 1, testlist.Count), 2)))
                || (preflen == 1 && WouldSubstitute(pref, CommonsRuntime.SubList(testlist, 1, testlist.Count), 1))) {
                return 11;
            }
            return 4;
        }

        private static bool WouldSubstitute(IList<OpenTableLookup> feature, IList<Glyph> glyphs, int glyphCount) {
            bool substituted = false;
            if (feature != null) {
                // Lookups run on a copy of the first glyphCount glyphs, so the caller's list is
                // never changed; the result is true if any lookup transformed the copy.
                GlyphLine line = new GlyphLine(new List<Glyph>(CommonsRuntime.SubList(glyphs, 0, glyphCount)), 0, glyphCount);
                foreach (OpenTableLookup tableLookup in feature) {
                    if (tableLookup.TransformLine(line)) {
                        substituted = true;
                    }
                }
            }
            return substituted;
        }

        public static GlyphLine IndicDecompose(FontProgram font, GlyphLine glyphLine) {
            IList<Glyph> decomposed = new List<Glyph>();
            int savedIdx = glyphLine.GetIdx();
            for (int i = glyphLine.GetStart(); i < glyphLine.GetEnd(); i++) {
                if (!glyphLine.Get(i).HasValidUnicode()) {
                    continue;
                }
                switch (glyphLine.Get(i).GetUnicode()) {
                    case 6078: {
                        SubstituteIfPossible(glyphLine, i, font, new int[] {6081, 6078});
                        // The next index is skipped because the substitution inserts one glyph
                        // after this one.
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
            // The decomposed list is never filled, so an empty line is returned; the substitutions
            // take effect on glyphLine itself.
            return new GlyphLine(decomposed);
        }

        public static void SetIndicProperties(IndicCluster cluster) {
            for (int i = 0; i < cluster.Size(); i++) {
                SetIndicProperties((IndicCluster.IndicGlyph)cluster.Get(i));
            }
        }

        public static void SetIndicProperties(IndicCluster.IndicGlyph glyph) {
            if (!glyph.HasValidUnicode()) {
                return;
            }

            int u = glyph.GetUnicode();
            int type = IndicTable.GetCategories(u);
            // The low seven bits hold the category and the bits from 8 up hold the position.
            int cat = type & 127;
            int pos = type >> 8;
            if (IndicUtil.InRanges(u, 2385, 2386, 7376, 7378, 7380, 7393) || u ==
                7412) {
                cat = 10;
            }
            else if (IndicUtil.InRange(u, 2387, 2388)) {
                cat = 8;
            } else if (IndicUtil.InRanges(u, 2674, 2675, 7413, 7414)) {
                cat = 1;
            } else if (IndicUtil.InRange(u, 7394, 7400)) {
                cat = 10;
            } else if (u == 7405) {
                cat = 10;
            } else if (IndicUtil.InRanges(u, 43250, 43255, 7401, 7404, 7406, 7409)) {
                cat = 18;
            } else if (IndicUtil.InRange(u, 6093, 6097) || u == 6091 || u == 6099 ||
                       u == 6109) {
                cat = 7;
                pos = 6;
            } else if (u == 6086) {
                cat = 3;
            } else if (u == 6098) {
                cat = 14;
            } else if (IndicUtil.InRange(u, 8208, 8209)) {
                cat = 11;
            } else if (u == 9676) {
                cat = 12;
            } else if (u == 43394) {
                cat = 8;
            } else if (u == 43454) {
                cat = 31;
            } else if (u == 43453) {
                cat = 7;
                pos = 11;
            }
            // Every consonant starts as a base candidate at position 4; Ra gets its own category
            // 16 for reph handling.
            if ((IndicUtil.Flag(cat) & IndicUtil.CONSONANT_FLAGS) != 0) {
                pos = 4;
                if (IndicUtil.IsRa(u)) {
                    cat = 16;
                }
            } else if (cat == 7) {
                pos = IndicPosition.MatraPosition(u, pos);
            } else if ((IndicUtil.Flag(cat) & (IndicUtil.Flag(8) | IndicUtil.Flag(9) | IndicUtil.Flag(10) | IndicUtil.Flag(18))) != 0) {
                pos = 14;
            }
            // This code point always ends at position 7, overriding any earlier category result.
            if (u == 2817) {
                pos = 7;
            }

            glyph.category = cat;
            glyph.position = pos;
        }

        public static void UpdateConsonantPositions(TrueTypeFont fontProgram, IndicCluster cluster,
            IndicConfig indicConfig,
            IList<OpenTableLookup> blwf,
            IList<OpenTableLookup> pstf, IList<OpenTableLookup> pref) {
            // Positions are refined from the font only for the last-consonant base mode (2).
            if (indicConfig.GetBasePosition() != 2) {
                return;
            }

            Glyph virama = GetViramaGlyph(fontProgram, indicConfig);

            // Without a virama glyph the font cannot be probed, so the default positions stay.
            if (virama != null) {
                for (int i = 0; i < cluster.Size(); i++) {
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).position == 4) {
                        var glyph = cluster.Get(i);
                        ((IndicCluster.IndicGlyph)cluster.Get(i)).position = IndicShaper.ConsonantPositionFromFace(glyph, virama, indicConfig, blwf,
                            pstf, pref);
                    }
                }
            }
        }

        public static void InitialReordering(IndicCluster cluster, IndicConfig config, IList<OpenTableLookup> rphf, IList<OpenTableLookup> pref, bool isOldSpec, UnicodeScript? script) {
            int limit = 0;
            int start = limit;
            int end = cluster.Size();
            int base_pos = end;
            bool has_reph = false;
            // A reph is tried only when the reph position is not 1 and the cluster has at least
            // three glyphs; mode 0 requires that the third glyph is not a joiner, mode 1 requires
            // that it is a joiner of category 6.
            if (config.GetRephPosition() != 1 && cluster.Size() >= 3
                && (config.GetRephMode() == 0 && !IndicUtil.IsJoiner(cluster.Get(start + 2), ((IndicCluster.IndicGlyph)cluster.Get(start + 2)).category) ||
                    config.GetRephMode() == 1 && ((IndicCluster.IndicGlyph)cluster.Get(start + 2)).category == 6)) {
                IList<Glyph> reph = JavaUtil.ArraysAsList(cluster.Get(0), cluster.Get(1), (config.GetRephMode() == 1) ? cluster.Get(2) : null
                );
                // Ra plus halant forms a reph only when the font's rphf lookups would substitute
                // them; mode 1 also tries the three-glyph form with the joiner.
                if (WouldSubstitute(rphf, reph, 2) || (config.GetRephMode() == 1 && WouldSubstitute(rphf, reph, 3))) {
                    start += 2;
                    while (start < end && IndicUtil.IsJoiner(cluster.Get(start), ((IndicCluster.IndicGlyph)cluster.Get(start)).category)) {
                        start++;
                    }
                    base_pos = limit;
                    has_reph = true;
                }
            } else if (config.GetRephMode() == 3 && ((IndicCluster.IndicGlyph)cluster.Get(start)).category == 15) {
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
                    case 2: {
                        base_pos_temp = end;
                        seen_below = false;
                        do {
                            base_pos_temp--;
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                // Scanning from the end, the base is the last consonant that is
                                // neither below-base (8) nor post-base (11); a post-base consonant
                                // is accepted once a below-base one has been passed, so below
                                // forms can not follow post forms.
                                if (((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position != 8 && (((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position != 11 || seen_below)) {
                                    base_pos = base_pos_temp;
                                    break;
                                }

                                if (((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position == 8) {
                                    seen_below = true;
                                }
                                base_pos = base_pos_temp;
                            }
                            else {
                                // A halant followed by a joiner ends the scan so that the
                                // consonant before it stays a half form.
                                if (limit < base_pos_temp && ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category == 6 && ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp - 1)).category == 4) {
                                    break;
                                }
                            }
                        } while (base_pos_temp > start);
                        break;
                    }

                    case 1: {
                        if (!has_reph) {
                            base_pos = start;
                        }
                        for (base_pos_temp = start; base_pos_temp < end; base_pos_temp++) {
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                // For a first-consonant base, a consonant preceded by a joiner
                                // ends the search, keeping the base before it.
                                if (start < base_pos_temp && ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp - 1)).category == 6) {
                                    break;
                                }

                                base_pos = base_pos_temp;
                            }
                        }
                        for (base_pos_temp = base_pos + 1; base_pos_temp < end; base_pos_temp++) {
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position = 8;
                            }
                        }
                        break;
                    }

                    case 0: {
                        base_pos = limit;
                        for (base_pos_temp = base_pos + 1; base_pos_temp < end; base_pos_temp++) {
                            if (IndicUtil.IsConsonant(cluster.Get(base_pos_temp), ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).category)) {
                                ((IndicCluster.IndicGlyph)cluster.Get(base_pos_temp)).position = 8;
                            }
                        }
                        break;
                    }

                    default: {
                        throw new InvalidOperationException();
                    }
                }
            }

            // A reph with at most two glyphs of prefix and nothing else before the base is just
            // the base itself, so it is not treated as a reph.
            if (has_reph && base_pos == limit && (start - base_pos) <= 2) {
                has_reph = false;
            }

            for (int i = limit; i < base_pos; i++) {
                ((IndicCluster.IndicGlyph)cluster.Get(i)).position = Math.Min(3, ((IndicCluster.IndicGlyph)cluster.Get(i)).position);
            }

            if (base_pos < end) {
                ((IndicCluster.IndicGlyph)cluster.Get(base_pos)).position = 4;
            }

            // The first consonant after the first post-base matra is marked 13 so sorting keeps it
            // after that matra.
            for (int i = base_pos + 1; i < end; i++) {
                if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == 7) {
                    for (int j = i + 1; j < end; j++) {
                        if (IndicUtil.IsConsonant(cluster.Get(j), ((IndicCluster.IndicGlyph)cluster.Get(j)).category)) {
                            ((IndicCluster.IndicGlyph)cluster.Get(j)).position = 13;
                            break;
                        }
                    }
                    break;
                }
            }
            if (has_reph) {
                ((IndicCluster.IndicGlyph)cluster.Get(limit)).position = 1;
            }

            if (isOldSpec) {
                // Old-spec fonts expect the halant after the last consonant; except in Malayalam,
                // the move stops if a later halant is seen so double halants are not merged.
                bool disallow_double_halants = script != UnicodeScript.MALAYALAM;
                for (int i = base_pos + 1; i < end; i++) {
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == 4) {
                        int j;
                        for (j = end - 1; j > i; j--) {
                            if (IndicUtil.IsConsonant(cluster.Get(j), ((IndicCluster.IndicGlyph)cluster.Get(j)).category) || disallow_double_halants && ((IndicCluster.IndicGlyph)cluster.Get(j)).category == 4) {
                                break;
                            }
                        }

                        // If the scan found a halant instead of a consonant, or stopped at i, the
                        // halant stays put.
                        if (((IndicCluster.IndicGlyph)cluster.Get(j)).category != 4 && j > i) {
                            /* Move Halant to after last consonant. */
                            Glyph t = cluster.Get(i);
                            cluster.MemMove(i, i + 1, (j - i));
                            cluster.Set(j, t);
                        }

                        break;
                    }
                }
            }

            MarkConsonant(cluster, config, limit, has_reph, end, isOldSpec, script, base_pos, pref);
        }

        private static void MarkConsonant(IndicCluster cluster, IndicConfig config, int start,
            bool has_reph,
            int end, bool isOldSpec, UnicodeScript? script, int base_pos, IList<OpenTableLookup> pref) {
            int last_pos = 0;

            for (int i = start; i < end; i++) {
                // Joiners, nukta, medials, halants and coengs take the position of the preceding
                // glyph so sorting keeps them attached.
                if ((IndicUtil.Flag(((IndicCluster.IndicGlyph)cluster.Get(i)).category) &
                     (IndicUtil.JOINER_FLAGS | IndicUtil.Flag(3) |
                      IndicUtil.Flag(13) |
                      IndicUtil.MEDIAL_FLAGS | IndicUtil.HALANT_OR_COENG_FLAGS)) != 0) {
                    ((IndicCluster.IndicGlyph)cluster.Get(i)).position = last_pos;

                    // A halant attached to a pre-base matra (position 2) takes the position of the
                    // nearest earlier glyph not at 2 instead.
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == 4 && ((IndicCluster.IndicGlyph)cluster.Get(i)).position == 2) {
                        for (int j = i; j > start; j--) {
                            if (((IndicCluster.IndicGlyph)cluster.Get(j - 1)).position != 2) {
                                ((IndicCluster.IndicGlyph)cluster.Get(i)).position = ((IndicCluster.IndicGlyph)cluster.Get(j - 1)).position;
                                break;
                            }
                        }
                    }
                }
                else if (((IndicCluster.IndicGlyph)cluster.Get(i)).position != 14) {
                    last_pos = ((IndicCluster.IndicGlyph)cluster.Get(i)).position;
                }
            }

            int new_pos = base_pos;

            for (int i = base_pos + 1; i < end; i++) {
                if (IndicUtil.IsConsonant(cluster.Get(i), ((IndicCluster.IndicGlyph)cluster.Get(i)).category)) {
                    // Glyphs between two post-base consonants take the later consonant's position,
                    // so they move with it when sorted; a matra resets the range.
                    for (int j = new_pos + 1; j < i; j++) {
                        if (((IndicCluster.IndicGlyph)cluster.Get(j)).position < 14) {
                            ((IndicCluster.IndicGlyph)cluster.Get(j)).position = ((IndicCluster.IndicGlyph)cluster.Get(i)).position;
                        }
                    }

                    new_pos = i;
                }
                else if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == 7) {
                    new_pos = i;
                }
            }

            // After sorting, the base index is recomputed from position 4, as sorting may have
            // moved it.
            cluster.SortByPosition();

            base_pos = end;
            for (int i = start; i < end; i++) {
                if (((IndicCluster.IndicGlyph)cluster.Get(i)).position == 4) {
                    base_pos = i;
                    break;
                }
            }

            int[] masks = new int[23];

            for (int i = 0; i < 23; i++) {
                masks[i] = IndicFeatures.GetMask(i);
            }

            for (int i = start; i < end && ((IndicCluster.IndicGlyph)cluster.Get(i)).position == 1; i++) {
                ((IndicCluster.IndicGlyph)cluster.Get(i)).mask |= masks[2];
            }

            int mask = masks[7];
            if (!isOldSpec && config.GetBlwfMode() == 0) {
                mask |= masks[5];
            }

            // Pre-base glyphs get the half mask; new-spec fonts in blwf mode 0 also get blwf
            // there.
            for (int i = start; i < base_pos; i++) {
                ((IndicCluster.IndicGlyph)cluster.Get(i)).mask |= mask;
            }

            mask = masks[5] | masks[6] | masks[8];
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
                    if (((IndicCluster.IndicGlyph)cluster.Get(i)).category == 16 && ((IndicCluster.IndicGlyph)cluster.Get(i + 1)).category == 4 && ((i + 2 == base_pos || ((IndicCluster.IndicGlyph)cluster.Get(i + 2)).category != 6))) {
                        ((IndicCluster.IndicGlyph)cluster.Get(i)).mask |= masks[5];
                        ((IndicCluster.IndicGlyph)cluster.Get(i + 1)).mask |= masks[5];
                    }
                }
            }

            int pref_len = config.GetPrefLen();
            // Only the first pref_len glyphs after the base that the font's pref lookups match get
            // the pref mask.
            if (base_pos + pref_len < end) {
                // Find a Halant,Ra sequence and mark it for pre-base reordering processing.
                for (int i = base_pos + 1; i + pref_len - 1 < end; i++) {
                    IList<Glyph> glyphs = new List<Glyph>();
                    for (int j = 0; j < pref_len; j++) {
                        glyphs.Add(cluster.Get(i + j));
                    }

                    if(WouldSubstitute(pref, glyphs, pref_len))
                     {
                        // Adjust mask for matching sequence
                        for (int j = 0; j < pref_len; j++) {
                            ((IndicCluster.IndicGlyph)(cluster.Get(i++))).mask |= masks[4];
                        }

                        break;
                    }
                }
            }
        }

        public static void FinalReordering(IndicCluster cluster, IndicConfig config, UnicodeScript? script) {
            int limit = 0;
            int start = limit;
            int end = cluster.Size();
            bool try_pref = true;
            int base_pos;
            for (base_pos = start; base_pos < end; base_pos++) {
                // The base is the first glyph at position 4 or later; if the first such glyph is
                // already past 4, the base is the glyph just before it.
                if (((IndicCluster.IndicGlyph)cluster.Get(base_pos)).position >= 4) {
                    if (start < base_pos && ((IndicCluster.IndicGlyph)cluster.Get(base_pos)).position > 4) {
                        base_pos--;
                    }

                    break;
                }
            }

            // With no base found and a joiner at the end, the glyph before the joiner is taken as
            // base.
            if (base_pos == end && start < base_pos && IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(base_pos - 1)).category, IndicUtil.Flag(6))) {
                base_pos--;
            }

            if (base_pos < end) {
                // A base cannot be a nukta, halant or coeng, so step back over them.
                while (start < base_pos && IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(base_pos)).category, IndicUtil.Flag(3) | IndicUtil.HALANT_OR_COENG_FLAGS)) {
                    base_pos--;
                }
            }

            if ((start + 1 < end) && (start < base_pos)) {
                // When no base was found, the search for a pre-base matra starts two glyphs before
                // the end instead of one.
                int MatraInException = base_pos == end ? base_pos - 2 : base_pos - 1;
                if (script != UnicodeScript.MALAYALAM && script != UnicodeScript.TAMIL) {
                    while (MatraInException > start && !IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(MatraInException)).category, IndicUtil.Flag(7) | IndicUtil.HALANT_OR_COENG_FLAGS)) {
                        MatraInException--;
                    }
                    if (IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(MatraInException)).category) &&
                        ((IndicCluster.IndicGlyph)cluster.Get(MatraInException)).position != 2) {
                        if (MatraInException + 1 < end && IndicUtil.IsJoiner(cluster.Get(MatraInException + 1), ((IndicCluster.IndicGlyph)cluster.Get(MatraInException + 1)).category)) {
                            MatraInException++;
                        }
                    }
                    else {
                        // No halant was found before the base, so there is no pre-base vowel to
                        // move and the start marks an empty range.
                        MatraInException = start; // we don't have a pre-base vowel
                    }
                }
                if (start < MatraInException && ((IndicCluster.IndicGlyph)cluster.Get(MatraInException)).position != 2) {
                    // Each pre-base matra found before MatraInException is rotated to just before
                    // that point, so matras end up after any half forms; base_pos moves back when
                    // the rotated range crosses it.
                    for (int i = MatraInException; i > start; i--) {
                        if (((IndicCluster.IndicGlyph)cluster.Get(i - 1)).position == 2) {
                            int matraBeginning = i - 1;
                            if (matraBeginning < base_pos && base_pos <= MatraInException) {
                                base_pos--;
                            }

                            Glyph temp = cluster.Get(matraBeginning);
                            cluster.MemMove(matraBeginning, matraBeginning + 1, (MatraInException - matraBeginning));
                            cluster.Set(MatraInException, temp);
                            MatraInException = MatraInException - 1;
                        }
                    }
                }
            }

            // The reph is moved only if it is still at the start with position 1 and either it is
            // a standalone Repha glyph that did not ligate, or it is not that category and did
            // ligate through the reph lookup; the inequality expresses exactly that exclusive
            // condition.
            if (start + 1 < end && ((IndicCluster.IndicGlyph)cluster.Get(start)).position == 1 && ((((IndicCluster.IndicGlyph)cluster.Get(start)).category == 15) != ((IndicCluster.IndicGlyph)cluster.Get(start)).LigatedAndDidntMultiply())) {
                int newRephHeight = start + 1;
                int rephPos = config.GetRephPosition();
                bool position_found = false;
                if (rephPos == 12) {
                    position_found = true;
                }
                bool halant_found = false;
                if (!position_found) {
                    newRephHeight = start + 1;
                    while (newRephHeight < base_pos && !IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephHeight)).category)) {
                        newRephHeight++;
                    }

                    if ((newRephHeight < base_pos) && IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephHeight)).category)) {
                        if (newRephHeight + 1 < base_pos && IndicUtil.IsJoiner(cluster.Get(newRephHeight + 1), ((IndicCluster.IndicGlyph)cluster.Get(newRephHeight + 1)).category)) {
                            newRephHeight++;
                        }
                        halant_found = true;
                    }

                    if (!halant_found) {
                        switch (rephPos) {
                            case 5: {
                                newRephHeight = base_pos;
                                while ((newRephHeight + 1 < end) && (((IndicCluster.IndicGlyph)cluster.Get(newRephHeight + 1)).position <= 5)) {
                                    newRephHeight++;
                                }

                                if (newRephHeight < end) {
                                    halant_found = true;
                                }

                                break;
                            }

                            case 9: {
                                newRephHeight = base_pos;
                                while ((newRephHeight + 1 < end) && ((IndicUtil.Flag(((IndicCluster.IndicGlyph)cluster.Get(newRephHeight + 1)).position) & (IndicUtil.Flag(11) | IndicUtil.Flag(12) | IndicUtil.Flag(14))) == 0)) {
                                    newRephHeight++;
                                }

                                if (newRephHeight < end) {
                                    halant_found = true;
                                }

                                break;
                            }

                            default: {
                                break;
                            }
                        }
                    }
                }

                if (!halant_found) {
                    newRephHeight = start + 1;
                    while (newRephHeight < base_pos && !IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephHeight)).category)) {
                        newRephHeight++;
                    }

                    if (newRephHeight < base_pos && IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(newRephHeight)).category)) {
                        if (newRephHeight + 1 < base_pos && IndicUtil.IsJoiner(cluster.Get(newRephHeight + 1), ((IndicCluster.IndicGlyph)cluster.Get(newRephHeight + 1)).category)) {
                            newRephHeight++;
                        }

                        halant_found = true;
                    }

                    // Sinhala keeps the position found here even without a halant, so the
                    // end-of-cluster fallback is never used for it.
                    if (script == UnicodeScript.SINHALA) {
                        halant_found = true;
                    }
                }

                if (!halant_found) {
                    newRephHeight = end - 1;
                    // Without a halant or a script rule giving a place, the reph goes to the last
                    // glyph that is not at position 14, so trailing marks stay after it.
                    while (newRephHeight > start && ((IndicCluster.IndicGlyph)cluster.Get(newRephHeight)).position == 14) {
                        newRephHeight--;
                    }
                }

                IndicCluster.IndicGlyph t1 = (IndicCluster.IndicGlyph)cluster.Get(start);
                // Shifts the glyphs between start and the chosen target one slot left and drops
                // the reph at the target, so everything before the target keeps its relative
                // order.
                cluster.MemMove(start, start + 1, (newRephHeight - start));
                cluster.Set(newRephHeight, (Glyph)t1);
                // Removing the reph from before the base shifts the base one slot left whenever
                // the reph lands at or after it, so base_pos must follow.
                if (start < base_pos && (base_pos <= newRephHeight)) {
                    base_pos--;
                }
            }

            int[] masks = new int[23];
            for (int i = 0; i < 23; i++) {
                masks[i] = IndicFeatures.GetMask(i);
            }

            if (try_pref && base_pos + 1 < end) {
                int pref_len1 = 0;
                if (try_pref) {
                    pref_len1 = config.GetPrefLen();
                }

                for (int i = base_pos + 1; i < end; i++) {
                    if (((((IndicCluster.IndicGlyph)cluster.Get(i)).mask) & masks[4]) != 0) {
                        // Reordering stops at the first glyph carrying the pref mask unless it was
                        // substituted, and its ligation state must agree with the pref length: a
                        // two-glyph pref must have ligated, a one-glyph pref must not.
                        if (!((IndicCluster.IndicGlyph)cluster.Get(i)).Substituted() || !((pref_len1 == 1) ^ ((IndicCluster.IndicGlyph)cluster.Get(i)).LigatedAndDidntMultiply())) {
                            break;
                        }

                        int new_pos = base_pos;
                        // Malayalam and Tamil skip the search back for a matra or halant, so the
                        // pre-base form goes directly before the base.
                        if (script != UnicodeScript.MALAYALAM && script != UnicodeScript.TAMIL) {
                            while (new_pos > start && !IndicUtil.IsOneOf(((IndicCluster.IndicGlyph)cluster.Get(new_pos - 1)).category, IndicUtil.Flag(7) | IndicUtil.HALANT_OR_COENG_FLAGS)) {
                                new_pos--;
                            }

                            if (new_pos > start && ((IndicCluster.IndicGlyph)cluster.Get(new_pos - 1)).category == 7) {
                                for (int j = base_pos + 1; j < i; j++) {
                                    if (((IndicCluster.IndicGlyph)cluster.Get(j)).category == 7) {
                                        new_pos--;
                                        break;
                                    }
                                }
                            }
                        }

                        // After a halant, a following joiner stays attached to it, so the
                        // insertion point is pushed past the joiner.
                        if (new_pos > start && IndicUtil.IsHalantOrCoeng(((IndicCluster.IndicGlyph)cluster.Get(new_pos - 1)).category) && (new_pos < end && IndicUtil.IsJoiner(cluster.Get(new_pos), ((IndicCluster.IndicGlyph)cluster.Get(new_pos)).category))) {
                            new_pos++;
                        }

                        int oldPos = i;
                        Glyph tmp = cluster.Get(oldPos);

                        // Moves the pre-base form leftwards: glyphs from new_pos up to the old
                        // slot shift right by one and the matched glyph takes new_pos; base_pos
                        // shifts right when it lies in the moved range.
                        cluster.MemMove(new_pos + 1, new_pos, oldPos - new_pos);
                        cluster.Set(new_pos, tmp);
                        if (new_pos <= base_pos && base_pos < oldPos) {
                            base_pos++;
                        }
                        break;
                    }
                }
            }

            if (((IndicCluster.IndicGlyph)cluster.Get(start)).position == 2) {
                // An initial pre-base glyph gets the init mask only at the start of a word: when
                // no glyph precedes the cluster or the preceding character's category falls
                // outside the letter range.
                if (cluster.GetPreviousGlyphUnicode() == -1 || ((IndicUtil.Flag(IndicUtil.ConvertCharacterTypeToTypographyType((int)CharUnicodeInfo.GetUnicodeCategory((char)cluster.GetPreviousGlyphUnicode()))) & (IndicUtil.FlagRange(IndicUtil.ConvertCharacterTypeToTypographyType(15), IndicUtil.ConvertCharacterTypeToTypographyType(5)))) == 0)) {
                    ((IndicCluster.IndicGlyph)cluster.Get(start)).mask |= masks[12];
                }
            }
        }

        private static Glyph GetViramaGlyph(TrueTypeFont fontProgram, IndicConfig indicConfig) {
            return fontProgram.GetGlyph(indicConfig.GetVirama());
        }
        private static bool IsLigated(Glyph glyph, char category) {
            return glyph.GetChars() != null && glyph.GetChars().Length > 1;
        }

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
                // If any replacement glyph is missing or has code 0 the glyph is not decomposed.
                if (glyph != null && glyph.GetCode() > 0) {
                    substGlyphCodes[i] = glyph.GetCode();
                } else {
                    return;
                }
            }
            glyphLine.SetIdx(idx);
            Glyph initialGlyph = glyphLine.Get(idx);
            glyphLine.SubstituteOneToMany(gsubTable, substGlyphCodes);
            // The replacement glyphs carry the original character as actual text so extracted text
            // stays unchanged.
            glyphLine.SetActualText(idx, glyphLine.GetIdx() + 1, initialGlyph.GetUnicodeString());
        }
    }
}
