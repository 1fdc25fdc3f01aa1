/*
 * Prepares Thai glyph lines for display. The whole line becomes one cluster, and each sara am in
 * it is split into a nikhahit glyph and a sara aa glyph. When foundScript is false, marks, and for
 * one action the preceding consonant, are then swapped for private-use alternates. Two small state
 * machines, one for above-base and one for below-base placement, choose the alternates; they
 * restart at every consonant and advance on each mark. Each replaced glyph keeps its former text
 * as actual text, so the text stays the same while the glyphs change.
 */
using System;
using System.Collections.Generic;
using iText.IO.Font;
using iText.IO.Font.Otf;
using static iText.Typography.Ordering.Thai.ThaiAboveState;
using static iText.Typography.Ordering.Thai.ThaiAction;
using static iText.Typography.Ordering.Thai.ThaiBelowState;
using static iText.Typography.Ordering.Thai.ThaiConsonantType;
using static iText.Typography.Ordering.Thai.ThaiMarkType;

namespace iText.Typography.Ordering.Thai {
    
    
    public abstract class ThaiShaper {
        
        private const String SARA_AM = "ำ";
        
        /// <summary>
        /// Each entry maps a code point to two replacement codes that ThaiPuaShape tries in order;
        /// only the entry whose first value equals the input is used.
        /// </summary>
        private static readonly ThaiPuaMapping[] SD_MAPPINGS = new ThaiPuaMapping[]{new ThaiPuaMapping(3656, 63242
            , 63627), new ThaiPuaMapping(3657, 63243, 63630), new ThaiPuaMapping(3658, 63244, 63633), new 
            ThaiPuaMapping(3659, 63245, 63636), new ThaiPuaMapping(3660, 63246, 63639), new ThaiPuaMapping(3640
            , 63256, 63643), new ThaiPuaMapping(3641, 63257, 63644), new ThaiPuaMapping(3642, 63258, 63645), new 
            ThaiPuaMapping(0, 0, 0)};
        
        private static readonly ThaiPuaMapping[] SDL_MAPPINGS = new ThaiPuaMapping[]{new ThaiPuaMapping(3656, 
            63237, 63628), new ThaiPuaMapping(3657, 63238, 63631), new ThaiPuaMapping(3658, 63239, 63634), new 
            ThaiPuaMapping(3659, 63240, 63637), new ThaiPuaMapping(3660, 63241, 63640), new ThaiPuaMapping(0, 
            0, 0)};
        
        private static readonly ThaiPuaMapping[] SL_MAPPINGS = new ThaiPuaMapping[]{new ThaiPuaMapping(3656, 
            63251, 63626), new ThaiPuaMapping(3657, 63252, 63629), new ThaiPuaMapping(3658, 63253, 63632), new 
            ThaiPuaMapping(3659, 63254, 63635), new ThaiPuaMapping(3660, 63255, 63638), new ThaiPuaMapping(3633
            , 63248, 63620), new ThaiPuaMapping(3636, 63233, 63621), new ThaiPuaMapping(3637, 63234, 63622), new 
            ThaiPuaMapping(3638, 63235, 63623), new ThaiPuaMapping(3639, 63236, 63624), new ThaiPuaMapping(3655
            , 63250, 63625), new ThaiPuaMapping(3661, 63249, 63641), new ThaiPuaMapping(0, 0, 0)};
        
        private static readonly ThaiPuaMapping[] RD_MAPPINGS = new ThaiPuaMapping[]{new ThaiPuaMapping(3597, 
            63247, 63642), new ThaiPuaMapping(3600, 63232, 63646), new ThaiPuaMapping(0, 0, 0)};
        
        /// <summary>
        /// Start states are indexed by consonant type, and the transition tables by current state
        /// and then by mark type, as DoThaiPuaShaping looks them up.
        /// </summary>
        private static readonly int[] THAI_ABOVE_START_STATE = new int[]{T0, T1, T0, 
                T0, T3};
        
        /// <summary>
        /// Each edge pairs the action for the current mark with the next state.
        /// </summary>
        private static readonly ThaiAboveStateMachineEdge[][] THAI_ABOVE_STATE_MACHINE = new ThaiAboveStateMachineEdge[][]{new ThaiAboveStateMachineEdge[]{new ThaiAboveStateMachineEdge(
                NOP, T3), new ThaiAboveStateMachineEdge(NOP, T0), new ThaiAboveStateMachineEdge(SD, T3)}, new ThaiAboveStateMachineEdge[]{new 
                ThaiAboveStateMachineEdge(SL, T2), new ThaiAboveStateMachineEdge(NOP, T1), new ThaiAboveStateMachineEdge(SDL
                , T2)}, new ThaiAboveStateMachineEdge[]{new ThaiAboveStateMachineEdge(NOP, T3), new ThaiAboveStateMachineEdge(NOP
                , T2), new ThaiAboveStateMachineEdge(SL, T3)}, new ThaiAboveStateMachineEdge[]{new ThaiAboveStateMachineEdge(NOP
                , T3), new ThaiAboveStateMachineEdge(NOP, T3), new ThaiAboveStateMachineEdge(NOP, T3)}};
        
        private static readonly int[] THAI_BELOW_START_STATE = new int[]{B0, B0, 
                B1, B2, B2};
        
        private static readonly ThaiBelowStateMachineEdge[][] THAI_BELOW_STATE_MACHINE = new ThaiBelowStateMachineEdge[][]{new ThaiBelowStateMachineEdge[]{new ThaiBelowStateMachineEdge(
                NOP, B0), new ThaiBelowStateMachineEdge(NOP, B2), new ThaiBelowStateMachineEdge(NOP, B0)}, new ThaiBelowStateMachineEdge[]{new 
                ThaiBelowStateMachineEdge(NOP, B1), new ThaiBelowStateMachineEdge(RD, B2), new ThaiBelowStateMachineEdge(NOP
                , B1)}, new ThaiBelowStateMachineEdge[]{new ThaiBelowStateMachineEdge(NOP, B2), new ThaiBelowStateMachineEdge(SD
                , B2), new ThaiBelowStateMachineEdge(NOP, B2)}};
        
        public static IList<ThaiCluster> SplitThaiGlyphLineIntoClusters(GlyphLine originalGlyphLine) {
            List<ThaiCluster> list = new List<ThaiCluster>();
            // No splitting takes place: the whole glyph line becomes a single cluster.
            list.Add(new ThaiCluster(originalGlyphLine));
            return list;
        }
        
        private static void DoThaiPuaShaping(ThaiCluster cluster, TrueTypeFont font) {
            // Marks that come before any consonant are shaped from the non-consonant start states.
            int aboveState = ThaiShaper.THAI_ABOVE_START_STATE[NOT_CONSONANT];
            int belowState = ThaiShaper.THAI_BELOW_START_STATE[NOT_CONSONANT];
            int cstart = cluster.GetStart();
            // A consonant resets both machines and stores its index in cstart; each mark advances
            // both machines.
            for (int g = cluster.GetStart(); g < cluster.GetEnd(); g++) {
                int type = GetMarkType(cluster.Get(g).GetUnicode());
                switch (type) {
                    case NOT_MARK: {
                        int consonantType = GetConsonantType(cluster.Get(g).GetUnicode());
                        aboveState = ThaiShaper.THAI_ABOVE_START_STATE[consonantType];
                        belowState = ThaiShaper.THAI_BELOW_START_STATE[consonantType];
                        cstart = g;
                        break;
                    }

                    default: {
                        ThaiAboveStateMachineEdge aboveEdge = ThaiShaper.THAI_ABOVE_STATE_MACHINE[aboveState][type];
                        ThaiBelowStateMachineEdge belowEdge = ThaiShaper.THAI_BELOW_STATE_MACHINE[belowState][type];
                        aboveState = aboveEdge.GetNextState();
                        belowState = belowEdge.GetNextState();
                        // The above machine's action wins whenever it is non-zero, so the below
                        // machine's action applies only when the above one gives zero.
                        int action = aboveEdge.GetAction() != 0 ? aboveEdge.GetAction() : belowEdge.GetAction();
                        // RD reshapes the consonant at cstart rather than the current mark,
                        // e.g. removing a descender before a below mark.
                        if (action == RD) {
                            // The glyph's text is saved as actual text before replacement, unless
                            // the glyph already lies inside an actual-text run, whose text is left
                            // as it is.
                            if (!ThaiShaper.IsGlyphGroupedByActualText(cluster, cstart)) {
                                cluster.SetActualText(cstart, cstart + 1, cluster.ToUnicodeString(cstart, cstart + 1));
                            }
                            // When neither alternate code has a glyph, ThaiPuaShape returns the
                            // original code, so the glyph is set to the font's own glyph for that
                            // code.
                            Glyph shapedGlyph = font.GetGlyph(ThaiShaper.ThaiPuaShape(cluster.Get(cstart).GetUnicode(), action, font));
                            cluster.Set(cstart, shapedGlyph);
                        } else {
                            if (!ThaiShaper.IsGlyphGroupedByActualText(cluster, g)) {
                                cluster.SetActualText(g, g + 1, cluster.ToUnicodeString(g, g + 1));
                            }
                            Glyph shapedGlyph = font.GetGlyph(ThaiShaper.ThaiPuaShape(cluster.Get(g).GetUnicode(), action, font));
                            cluster.Set(g, shapedGlyph);
                        }

                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true if at least one sara am was split; the PUA shaping that may follow does not
        /// affect the result.
        /// </summary>
        public static bool PreprocessThaiText(TrueTypeFont font, ThaiCluster cluster, bool foundScript) {
            bool modified = false;
            int index = cluster.GetStart();
            // The end is re-read on every pass because each split adds one glyph.
            while (index < cluster.GetEnd()) {
                int c = cluster.Get(index).GetUnicode();
                // index advances only past glyphs that are not sara am. After a split, the glyph
                // at index is the nikhahit or a moved tone mark, and neither matches, so the next
                // pass steps on.
                if (!ThaiUtil.IsSaraAm(c)) {
                    index++;
                } else {
                    modified = true;
                    Glyph nikhahit = font.GetGlyph(ThaiUtil.NikhahitFromSaraAm(c));
                    // Example with consonant C, tone T and sara am S at index 2: the insert gives
                    // C T N S, positions 2 to 4 get S's text as actual text, and S is replaced by
                    // sara aa A, giving C T N A.
                    cluster.Add(index, nikhahit);
                    // The text is read from index+1 because the original sara am sits there after
                    // the insert.
                    cluster.SetActualText(index, index + 2, cluster.ToUnicodeString(index + 1, index + 2));
                    cluster.Set(index + 1, font.GetGlyph(ThaiUtil.SaraAAFromSaraAm(c)));
                    // The insert adds one glyph, so the end grows by one to keep the last glyph in
                    // range.
                    cluster.SetEnd(cluster.GetEnd() + 1);
                    int start = index + 2;
                    int i = start - 2;
                    // Walks back over tone marks just before the nikhahit; in the example i moves
                    // from 2 to 1 and stops at C.
                    while (i > 0 && ThaiUtil.IsToneMark(cluster.Get(i - 1).GetUnicode())) {
                        i--;
                    }
                    // If tone marks were found, they shift right by one and the nikhahit takes the
                    // freed first slot: C T N A becomes C N T A, and the text of positions 1 to 4,
                    // captured before the move, becomes the actual text over them.
                    if (i + 2 < start) {
                        Glyph nikhahitGlyph = cluster.Get(start - 2);
                        String clusterActualText = cluster.ToUnicodeString(i, start);
                        cluster.MemMove(i + 1, i, start - i - 2);
                        cluster.Set(i, nikhahitGlyph);
                        cluster.SetActualText(i, start, clusterActualText);
                    }
                }
            }
            if (!foundScript) {
                ThaiShaper.DoThaiPuaShaping(cluster, font);
            }
            return modified;
        }
        
        private static int ThaiPuaShape(int u, int action, FontProgram font) {
            ThaiPuaMapping[] mappings = null;
            switch (action) {
                // NOP and any action not listed return the input code unchanged.
                case NOP:
                default: {
                    return u;
                }

                case SD: {
                    mappings = ThaiShaper.SD_MAPPINGS;
                    break;
                }

                case SDL: {
                    mappings = ThaiShaper.SDL_MAPPINGS;
                    break;
                }

                case SL: {
                    mappings = ThaiShaper.SL_MAPPINGS;
                    break;
                }

                case RD: {
                    mappings = ThaiShaper.RD_MAPPINGS;
                    break;
                }
            }
            // Only the first matching entry is tried. The winPua code wins if the font gives it a
            // glyph with a positive code, then the macPua code; otherwise the input code is
            // returned.
            for (int i = 0; i < mappings.Length; i++) {
                if (mappings[i].u == u) {
                    Glyph winPuaGlyph = font.GetGlyph(mappings[i].winPua);
                    if (winPuaGlyph != null && winPuaGlyph.GetCode() > 0) {
                        return mappings[i].winPua;
                    }
                    Glyph macPuaGlyph = font.GetGlyph(mappings[i].macPua);
                    if (macPuaGlyph != null && macPuaGlyph.GetCode() > 0) {
                        return mappings[i].macPua;
                    }
                    break;
                }
            }
            return u;
        }
        
        private static int GetMarkType(int u) {
            // The three mark types are tested in order, and ranges are inclusive, so 3661 and 3662
            // are both AV; everything else, consonants included, is NOT_MARK.
            if (u == 3633 || InRange(u, 3636, 3639) || u == 3655 || InRange(u, 3661, 3662)) {
                return AV;
            }
            if (InRange(u, 3640, 3642)) {
                return BV;
            }
            if (InRange(u, 3656, 3660)) {
                // วรรณยุกต์
                return T;
            }
            return NOT_MARK;
        }
        
        /// <summary>
        /// The specific code points are checked before the general range, so they get their own
        /// types even though all of them also lie within 3585 to 3630.
        /// </summary>
        private static int GetConsonantType(int u) {
            switch (u) {
                case 3611:
                case 3613:
                case 3615: {
                    // มีหางตกทั้งสามตัว
                    return AC;
                }
            }
            if (u == 3597 || u == 3600) {
                // หางตกในฟอนต์ TH Sarabun
                return RC;
            }
            if (u == 3598 || u == 3599) {
                // หางตกในฟอนต์อื่น ๆ เช่น TH SarabunPSK, TH Niramit AS, Cordia New (ไม่พบในฟอนต์ฟรี)
                return DC;
            }
            // Any other code in this inclusive range is NC; anything outside it is NOT_CONSONANT.
            if (InRange(u, 3585, 3630)) {
                return NC;
            }
            return NOT_CONSONANT;
        }
        
        private static bool InRange(int u, int lo, int hi) {
            return u >= lo && u <= hi;
        }
        
        private static bool IsGlyphGroupedByActualText(GlyphLine glyphLine, int glyphId) {
            // Scans every actual-text part of the line; a part counts only if it has actual text
            // and its half-open range from start to end contains the index.
            ActualTextIterator iterator = new ActualTextIterator(glyphLine);
            while (iterator.HasNext()) {
                GlyphLine.GlyphLinePart part = iterator.Next();
                if (part.GetActualText() != null && part.GetStart() <= glyphId && glyphId < part.GetEnd()) {
                    return true;
                }
            }
            return false;
        }
    }
}
