/*
 * Resolves UAX #9 embedding levels for one paragraph, all in the constructor: isolates are
 * matched, the paragraph level is chosen, explicit levels are assigned, the text is split into
 * isolating run sequences that are resolved one by one, and removed characters then copy a
 * neighbour's level. GetLevels applies L1 line by line to a copy of the result, ComputeReordering
 * turns any level array into a visual order, and InverseReordering flips that order back. The
 * explicit pass rewrites types and every stage writes levels, while initialTypes stays unchanged
 * and is read wherever the original class matters. MatchIsolates must run first because
 * FirstStrongLevel and the explicit pass jump through matchingPdi.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Sequence;

namespace iText.Typography.Bidi {
    /// <summary>
    /// The Unicode bidirectional algorithm (UAX #9) for one paragraph, over the bidi classes numbered
    /// as BidiCharacterMap gives them. Characters removed by X9 get the level of the preceding one.
    /// </summary>
    public class BidiAlgorithm {
        private const byte L = 0, LRE = 1, LRO = 2, R = 3, AL = 4, RLE = 5, RLO = 6, PDF = 7, EN = 8, ES = 9,
            ET = 10, AN = 11, CS = 12, NSM = 13, BN = 14, B = 15, S = 16, WS = 17, ON = 18, LRI = 19, RLI = 20,
            FSI = 21, PDI = 22;
        /// <summary>
        /// This is max_depth from UAX #9: an embedding or isolate that would go deeper is counted
        /// as overflow instead of pushed.
        /// </summary>
        private const int MAX_DEPTH = 125;
        /// <summary>
        /// This is the BD16 bracket stack size: when an opener finds the stack full, pairing stops
        /// for the rest of that sequence.
        /// </summary>
        private const int MAX_BRACKET_PAIRS = 63;

        /// <summary>
        /// This is the caller's array itself; only the clone in types is written, so this keeps the
        /// classes as given.
        /// </summary>
        private readonly byte[] initialTypes;
        // Types after X1-X9; characters removed by X9 are set to BN.
        private readonly byte[] types;
        /// <summary>
        /// 0 marks a non-bracket, 1 an opening bracket, and any other value a closing one.
        /// </summary>
        private readonly byte[] pairTypes;
        /// <summary>
        /// A closing bracket pairs only with an opener that carries the same value here.
        /// </summary>
        private readonly int[] pairValues;
        private readonly byte paragraphLevel;
        private readonly byte[] levels;
        /// <summary>
        /// This holds, for each isolate initiator, the index of its PDI, or -1; matchingInitiator
        /// holds the reverse link for each PDI.
        /// </summary>
        private readonly int[] matchingPdi;
        private readonly int[] matchingInitiator;

        public BidiAlgorithm(byte[] types, byte[] pairTypes, int[] pairValues, byte paragraphEmbeddingLevel,
            SequenceId sequenceId, IMetaInfo metaInfo) {
            int n = types.Length;
            initialTypes = types;
            this.types = (byte[])types.Clone();
            this.pairTypes = pairTypes;
            this.pairValues = pairValues;
            levels = new byte[n];
            matchingPdi = new int[n];
            matchingInitiator = new int[n];
            MatchIsolates();
            // A value of 2 asks for P2-P3, taking the first strong class outside isolates; any
            // other value is used as given.
            paragraphLevel = paragraphEmbeddingLevel == 2 ? FirstStrongLevel(0, n) : paragraphEmbeddingLevel;
            ResolveExplicitLevels();
            foreach (IsolatingRunSequence sequence in GetIsolatingRunSequences()) {
                ResolveSequence(sequence);
            }
            // Left to right, so a run of removed characters all copy the level just before the
            // run, or the paragraph level when the run starts the text.
            for (int i = 0; i < n; i++) {
                if (this.types[i] == BN) {
                    levels[i] = i == 0 ? paragraphLevel : levels[i - 1];
                }
            }
        }

        /// <summary>The resolved levels, with rule L1 applied to each line ending at a break.</summary>
        public byte[] GetLevels(int[] linebreaks) {
            // Breaks are exclusive end offsets in ascending order; characters after the last break
            // keep their resolved levels.
            byte[] result = (byte[])levels.Clone();
            int start = 0;
            foreach (int end in linebreaks) {
                bool trailing = true;
                // The scan runs backward: S and B reset to the paragraph level and restart
                // trailing mode. Example: with L WS WS R WS and a break at 5, index 4 is reset, R
                // ends trailing, and indexes 1 and 2 keep their levels.
                for (int i = end - 1; i >= start; i--) {
                    byte t = initialTypes[i];
                    if (t == B || t == S) {
                        result[i] = paragraphLevel;
                        trailing = true;
                    } else if (IsWhitespaceForL1(t)) {
                        if (trailing) {
                            result[i] = paragraphLevel;
                        }
                    } else {
                        trailing = false;
                    }
                }
                start = end;
            }
            return result;
        }

        /// <summary>Rule L2: result[i] is the logical index shown at visual position i.</summary>
        public static int[] ComputeReordering(byte[] levels) {
            int n = levels.Length;
            int[] order = new int[n];
            byte[] visualLevels = (byte[])levels.Clone();
            // With no odd level, lowestOdd stays int.MaxValue, so the loop never runs and the
            // order stays the identity.
            int highest = 0, lowestOdd = int.MaxValue;
            for (int i = 0; i < n; i++) {
                order[i] = i;
                highest = Math.Max(highest, levels[i]);
                if ((levels[i] & 1) == 1) {
                    lowestOdd = Math.Min(lowestOdd, levels[i]);
                }
            }
            // Example: levels 0 1 1 2 give highest 2 and lowestOdd 1. Pass 2 reverses only index
            // 3, and pass 1 reverses indexes 1 to 3, giving the order 0 3 2 1.
            for (int level = highest; level >= lowestOdd; level--) {
                for (int i = 0; i < n; i++) {
                    if (visualLevels[i] >= level) {
                        int end = i;
                        while (end < n && visualLevels[end] >= level) {
                            end++;
                        }
                        Array.Reverse(order, i, end - i);
                        // The levels are reversed with the indices, so later passes test each
                        // level at the position it has moved to.
                        Array.Reverse(visualLevels, i, end - i);
                        // Jumping to end skips a character that is below the level, so no run is
                        // missed.
                        i = end;
                    }
                }
            }
            return order;
        }

        /// <summary>
        /// The input must be a permutation of 0..n-1. Example: 2 0 1 maps to 1 2 0, which gives the
        /// visual position of each logical index.
        /// </summary>
        public static int[] InverseReordering(int[] reordering) {
            int[] result = new int[reordering.Length];
            for (int i = 0; i < reordering.Length; i++) {
                result[reordering[i]] = i;
            }
            return result;
        }

        // BD9: pairs each isolate initiator with its PDI (-1 when unmatched).
        private void MatchIsolates() {
            // A PDI pairs with the innermost open initiator. A PDI met with an empty stack, and an
            // initiator still open at the end, both stay at -1.
            Stack<int> open = new Stack<int>();
            for (int i = 0; i < initialTypes.Length; i++) {
                matchingPdi[i] = matchingInitiator[i] = -1;
                if (IsIsolateInitiator(initialTypes[i])) {
                    open.Push(i);
                } else if (initialTypes[i] == PDI && open.Count > 0) {
                    int initiator = open.Pop();
                    matchingPdi[initiator] = i;
                    matchingInitiator[i] = initiator;
                }
            }
        }

        // P2-P3 over [start, end), skipping isolates.
        private byte FirstStrongLevel(int start, int end) {
            for (int i = start; i < end; i++) {
                byte t = initialTypes[i];
                if (t == L) {
                    return 0;
                }
                if (t == R || t == AL) {
                    return 1;
                }
                if (IsIsolateInitiator(t)) {
                    if (matchingPdi[i] < 0) {
                        break;
                    }
                    // This jumps to the matched PDI, and the loop's i++ moves past it. An
                    // unmatched initiator ends the search, because its isolate runs to the end of
                    // the range.
                    i = matchingPdi[i];
                }
            }
            return 0;
        }

        // X1-X9.
        private void ResolveExplicitLevels() {
            // There is room for the paragraph entry plus one entry for each level up to MAX_DEPTH.
            byte[] stackLevel = new byte[MAX_DEPTH + 2];
            byte[] stackOverride = new byte[MAX_DEPTH + 2];
            bool[] stackIsolate = new bool[MAX_DEPTH + 2];
            stackLevel[0] = paragraphLevel;
            // ON in stackOverride means no override is in force.
            stackOverride[0] = ON;
            int top = 0, overflowIsolates = 0, overflowEmbeddings = 0, validIsolates = 0;
            for (int i = 0; i < initialTypes.Length; i++) {
                byte t = initialTypes[i];
                // Every character first takes the current level, so an initiator keeps the level
                // outside the scope it opens.
                levels[i] = stackLevel[top];
                switch (t) {
                    case RLE:
                    case LRE:
                    case RLO:
                    case LRO:
                    case RLI:
                    case LRI:
                    case FSI: {
                        bool isolate = IsIsolateInitiator(t);
                        // An isolate initiator stays in place and takes the enclosing override.
                        // Embeddings and overrides are removed as BN.
                        if (isolate && stackOverride[top] != ON) {
                            types[i] = stackOverride[top];
                        } else if (!isolate) {
                            types[i] = BN;
                        }
                        bool rtl = t == RLE || t == RLO || t == RLI
                            || (t == FSI && FirstStrongLevel(i + 1, matchingPdi[i] < 0 ? initialTypes.Length : matchingPdi[i]) == 1);
                        // The next odd or even level above the current one. From 0, RTL gives 1
                        // and LTR gives 2; from 1, RTL gives 3 and LTR gives 2. FSI picks RTL from
                        // the first strong class up to its PDI.
                        int level = rtl ? (stackLevel[top] + 1) | 1 : (stackLevel[top] + 2) & ~1;
                        // A push happens only within depth and while no overflow is pending. An
                        // embedding overflow is counted only when no isolate has overflowed.
                        if (level <= MAX_DEPTH && overflowIsolates == 0 && overflowEmbeddings == 0) {
                            top++;
                            stackLevel[top] = (byte)level;
                            stackOverride[top] = t == RLO ? R : t == LRO ? L : ON;
                            stackIsolate[top] = isolate;
                            if (isolate) {
                                validIsolates++;
                            }
                        } else if (isolate) {
                            overflowIsolates++;
                        } else if (overflowIsolates == 0) {
                            overflowEmbeddings++;
                        }
                        break;
                    }
                    case PDI:
                        // A PDI that closes an overflowed isolate only decrements the count. A PDI
                        // with no open valid isolate changes nothing on the stack.
                        if (overflowIsolates > 0) {
                            overflowIsolates--;
                        } else if (validIsolates > 0) {
                            overflowEmbeddings = 0;
                            // This pops every embedding inside the isolate and then the isolate
                            // entry itself. The level is read after the pop, so the PDI gets the
                            // outer level.
                            while (!stackIsolate[top]) {
                                top--;
                            }
                            top--;
                            validIsolates--;
                        }
                        levels[i] = stackLevel[top];
                        if (stackOverride[top] != ON) {
                            types[i] = stackOverride[top];
                        }
                        break;
                    case PDF:
                        types[i] = BN;
                        if (overflowIsolates == 0) {
                            if (overflowEmbeddings > 0) {
                                overflowEmbeddings--;
                            } else if (!stackIsolate[top] && top > 0) {
                                top--;
                            }
                        }
                        break;
                    case B:
                        levels[i] = paragraphLevel;
                        break;
                    case BN:
                        break;
                    default:
                        if (stackOverride[top] != ON) {
                            types[i] = stackOverride[top];
                        }
                        break;
                }
            }
        }

        private sealed class IsolatingRunSequence {
            internal int[] indices;
            internal byte sos;
            internal byte eos;
        }

        // BD13 and X10.
        private List<IsolatingRunSequence> GetIsolatingRunSequences() {
            List<List<int>> runs = new List<List<int>>();
            // This maps the first index of each level run to its run number, so an isolate's PDI
            // can find the run it starts.
            int[] runStartingAt = new int[initialTypes.Length];
            for (int i = 0; i < initialTypes.Length; i++) {
                runStartingAt[i] = -1;
                // Removed characters are left out, so a BN between two characters of equal level
                // does not split their run.
                if (types[i] == BN) {
                    continue;
                }
                List<int> last = runs.Count == 0 ? null : runs[runs.Count - 1];
                if (last == null || levels[last[last.Count - 1]] != levels[i]) {
                    runStartingAt[i] = runs.Count;
                    runs.Add(last = new List<int>());
                }
                last.Add(i);
            }
            List<IsolatingRunSequence> result = new List<IsolatingRunSequence>();
            foreach (List<int> run in runs) {
                // A run that opens with a matched PDI is skipped here, because it is appended to
                // its initiator's sequence below.
                if (initialTypes[run[0]] == PDI && matchingInitiator[run[0]] >= 0) {
                    continue;
                }
                List<int> indices = new List<int>(run);
                int end = indices[indices.Count - 1];
                // This chains runs while the sequence ends in a matched initiator whose PDI opens
                // a run, carrying the text across the isolate.
                while (IsIsolateInitiator(initialTypes[end]) && matchingPdi[end] >= 0
                    && runStartingAt[matchingPdi[end]] >= 0) {
                    indices.AddRange(runs[runStartingAt[matchingPdi[end]]]);
                    end = indices[indices.Count - 1];
                }
                int first = indices[0];
                int before = first - 1;
                while (before >= 0 && types[before] == BN) {
                    before--;
                }
                int after = end + 1;
                while (after < types.Length && types[after] == BN) {
                    after++;
                }
                int beforeLevel = before < 0 ? paragraphLevel : levels[before];
                // Per X10, a sequence ending in an isolate initiator compares against the
                // paragraph level and not the next character.
                int afterLevel = after >= types.Length || IsIsolateInitiator(initialTypes[end])
                    ? paragraphLevel : levels[after];
                IsolatingRunSequence sequence = new IsolatingRunSequence();
                sequence.indices = indices.ToArray();
                // The higher of the two levels decides the direction. Example: a sequence at 1
                // next to a neighbour at 0 gives max 1, which is odd, so R.
                sequence.sos = (Math.Max(beforeLevel, levels[first]) & 1) == 1 ? R : L;
                sequence.eos = (Math.Max(afterLevel, levels[end]) & 1) == 1 ? R : L;
                result.Add(sequence);
            }
            return result;
        }

        // W1-W7, N0-N2 and I1-I2 for one isolating run sequence.
        private void ResolveSequence(IsolatingRunSequence sequence) {
            int[] idx = sequence.indices;
            int n = idx.Length;
            byte[] t = new byte[n];
            for (int k = 0; k < n; k++) {
                t[k] = types[idx[k]];
            }
            byte level = levels[idx[0]];
            byte e = (level & 1) == 1 ? R : L;
            byte sos = sequence.sos;
            for (int k = 0; k < n; k++) {
                if (t[k] == NSM) {
                    // W1: an NSM takes sos at the start and ON after an isolate initiator or PDI.
                    // Otherwise it takes the already resolved previous type, so NSM runs follow
                    // their base.
                    t[k] = k == 0 ? sos : IsIsolateInitiator(t[k - 1]) || t[k - 1] == PDI ? ON : t[k - 1];
                }
            }
            byte lastStrong = sos;
            for (int k = 0; k < n; k++) {
                if (t[k] == L || t[k] == R || t[k] == AL) {
                    lastStrong = t[k];
                } else if (t[k] == EN && lastStrong == AL) {
                    t[k] = AN;
                }
            }
            for (int k = 0; k < n; k++) {
                if (t[k] == AL) {
                    t[k] = R;
                }
            }
            // W4 reads t[k-1] after it has been updated, so EN CS EN CS EN resolves both
            // separators to EN.
            for (int k = 1; k < n - 1; k++) {
                if (t[k] == ES && t[k - 1] == EN && t[k + 1] == EN) {
                    t[k] = EN;
                } else if (t[k] == CS && t[k - 1] == t[k + 1] && (t[k - 1] == EN || t[k - 1] == AN)) {
                    t[k] = t[k - 1];
                }
            }
            for (int k = 0; k < n; k++) {
                if (t[k] == ET) {
                    int end = RunEnd(t, k, ET);
                    // W5: a run of ET touching EN on either side becomes EN, and k then skips past
                    // the run.
                    if ((k > 0 && t[k - 1] == EN) || (end < n && t[end] == EN)) {
                        Fill(t, k, end, EN);
                    }
                    k = end - 1;
                }
            }
            for (int k = 0; k < n; k++) {
                if (t[k] == ES || t[k] == ET || t[k] == CS) {
                    t[k] = ON;
                }
            }
            lastStrong = sos;
            // W7: EN becomes L when the last strong type before it, or sos, is L.
            for (int k = 0; k < n; k++) {
                if (t[k] == L || t[k] == R) {
                    lastStrong = t[k];
                } else if (t[k] == EN && lastStrong == L) {
                    t[k] = L;
                }
            }
            // N0 must run before N1 and N2, so resolved brackets act as strong context for
            // neutrals.
            ResolveBracketPairs(idx, t, e, sos);
            for (int k = 0; k < n; k++) {
                if (IsNeutralOrIsolate(t[k])) {
                    int end = k;
                    while (end < n && IsNeutralOrIsolate(t[end])) {
                        end++;
                    }
                    byte before = k == 0 ? sos : StrongDirection(t[k - 1]);
                    byte after = end == n ? sequence.eos : StrongDirection(t[end]);
                    // N1 and N2, with EN and AN counting as R. Example: in an L embedding, R ON ON
                    // EN sees R on both sides, so the neutrals become R; with L on one side they
                    // take e.
                    Fill(t, k, end, before == after ? before : e);
                    k = end - 1;
                }
            }
            for (int k = 0; k < n; k++) {
                if (e == L) {
                    // I1 and I2. At an even level R adds 1 and EN or AN add 2; at an odd level L,
                    // EN and AN add 1, so level 0 EN ends at 2.
                    levels[idx[k]] = (byte)(level + (t[k] == R ? 1 : t[k] == AN || t[k] == EN ? 2 : 0));
                } else if (t[k] == L || t[k] == EN || t[k] == AN) {
                    levels[idx[k]] = (byte)(level + 1);
                }
            }
        }

        // BD16 and N0.
        private void ResolveBracketPairs(int[] idx, byte[] t, byte e, byte sos) {
            int n = idx.Length;
            List<int[]> pairs = new List<int[]>();
            int[] openValues = new int[MAX_BRACKET_PAIRS];
            int[] openPositions = new int[MAX_BRACKET_PAIRS];
            int depth = 0;
            for (int k = 0; k < n; k++) {
                byte pairType = pairTypes[idx[k]];
                // Only characters still ON take part, so a bracket given a strong type by an
                // override or earlier rule is not paired.
                if (pairType == 0 || t[k] != ON) {
                    continue;
                }
                if (pairType == 1) {
                    if (depth == MAX_BRACKET_PAIRS) {
                        break;
                    }
                    openValues[depth] = pairValues[idx[k]];
                    openPositions[depth++] = k;
                } else {
                    // A closer searches the stack from the top and drops the entries above its
                    // match. A closer with no match is ignored.
                    for (int s = depth - 1; s >= 0; s--) {
                        if (openValues[s] == pairValues[idx[k]]) {
                            pairs.Add(new int[] {openPositions[s], k});
                            depth = s;
                            break;
                        }
                    }
                }
            }
            // Pairs are resolved in order of their opening bracket, so an earlier pair's result is
            // strong context for later ones.
            pairs.Sort((a, b) => a[0].CompareTo(b[0]));
            foreach (int[] pair in pairs) {
                byte inside = ON;
                // This stops once a strong type equal to e is found, since that alone decides the
                // pair.
                for (int k = pair[0] + 1; k < pair[1] && inside != e; k++) {
                    byte d = StrongDirection(t[k]);
                    if (d != ON) {
                        inside = d;
                    }
                }
                if (inside == ON) {
                    continue;
                }
                byte direction = e;
                if (inside != e) {
                    byte preceding = sos;
                    for (int k = pair[0] - 1; k >= 0; k--) {
                        if (StrongDirection(t[k]) != ON) {
                            preceding = StrongDirection(t[k]);
                            break;
                        }
                    }
                    // Example: with e = L and R inside, a preceding R, or sos R, gives R; a
                    // preceding L gives L.
                    direction = preceding == inside ? inside : e;
                }
                foreach (int bracket in pair) {
                    t[bracket] = direction;
                    // NSMs that originally followed a bracket were set to ON by W1, so here they
                    // take the bracket's new direction too.
                    for (int k = bracket + 1; k < n && initialTypes[idx[k]] == NSM; k++) {
                        t[k] = direction;
                    }
                }
            }
        }

        /// <summary>
        /// This returns the first index at or after start of another type, or t.Length when the run
        /// reaches the end.
        /// </summary>
        private static int RunEnd(byte[] t, int start, byte type) {
            while (start < t.Length && t[start] == type) {
                start++;
            }
            return start;
        }

        private static void Fill(byte[] t, int start, int end, byte type) {
            for (int k = start; k < end; k++) {
                t[k] = type;
            }
        }

        // L for L, R for R, EN and AN, ON otherwise.
        private static byte StrongDirection(byte t) {
            return t == L ? L : t == R || t == EN || t == AN ? R : ON;
        }

        private static bool IsIsolateInitiator(byte t) {
            return t == LRI || t == RLI || t == FSI;
        }

        private static bool IsNeutralOrIsolate(byte t) {
            return t == B || t == S || t == WS || t == ON || IsIsolateInitiator(t) || t == PDI;
        }

        /// <summary>
        /// BN and explicit formatting classes count here because X9 removed them, so L1 treats them
        /// as whitespace.
        /// </summary>
        private static bool IsWhitespaceForL1(byte t) {
            return t == WS || IsIsolateInitiator(t) || t == PDI || t == BN || t == LRE || t == RLE || t == LRO
                || t == RLO || t == PDF;
        }
    }
}
