/*
 * Connects the layout module to this library's shaping, kerning, bidi and line-breaking code.
 * RegisterForLayout installs a new instance as the layout's typography applier, which then
 * forwards calls to Shaper, the bidi classes, WordWrapper or the shipped-font loader. Shaping,
 * kerning and bidi calls raise a product event, at most once per non-null sequence id for this
 * instance. ReorderLine puts a line's renderer glyphs into visual order, swaps bracket glyphs at
 * odd levels and recomputes anchor deltas.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Actions;
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Sequence;
using iText.Commons.Datastructures;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.Kernel.Font;
using iText.Layout.Properties;
using iText.Layout.Renderer;
using iText.Layout.Renderer.Typography;
using iText.Typography.Actions.Events;
using iText.Typography.Bidi;
using iText.Typography.Config;
using iText.Typography.Util;

namespace iText.Typography.Shaping {
    public sealed class TypographyApplier : AbstractTypographyApplier {
        private const String DUMMY_STRING = "Not null string";
        /// <summary>
        /// Records sequence ids that have already raised the event. The stored value only has to be
        /// non-null, because ShouldPublishEvent treats a null lookup as an unseen id.
        /// </summary>
        private readonly IDictionary<SequenceId, String> processedIds =
            new ConcurrentWeakMap<SequenceId, String>();

        private TypographyApplier() {
        }

        /// <summary>
        /// Registers this applier as the Layout module
        /// <see cref="iText.Layout.Renderer.TypographyUtils.typographyApplierInstance"/>.
        /// </summary>
        public static void RegisterForLayout() {
            TypographyUtils.SetTypographyApplierInstance(new TypographyApplier());
        }

        /// <summary><inheritDoc/></summary>
        public override bool IsPdfCalligraphInstance() {
            return true;
        }

        /// <summary><inheritDoc/></summary>
        public override bool ApplyOtfScript(TrueTypeFont font, GlyphLine glyphLine, UnicodeScript? script,
            Object configurator, SequenceId id, IMetaInfo metaInfo) {
            // Any other configurator, null included, is replaced by a default
            // TypographyConfigurator, so the cast below cannot fail.
            if (!(configurator is TypographyConfigurator)) {
                configurator = new TypographyConfigurator();
            }

            // The event is raised only when shaping reports a change; kerning below follows the
            // same rule.
            if (Shaper.ApplyOtfScript(font, glyphLine, script, (TypographyConfigurator) configurator)) {
                RaiseCalligraphEvent(id, metaInfo);
                return true;
            }

            return false;
        }

        /// <summary><inheritDoc/></summary>
        public override ICollection<UnicodeScript> GetSupportedScripts() {
            return Shaper.GetSupportedScripts();
        }

        /// <summary><inheritDoc/></summary>
        // Don't use this variant, it's a workaround for cases
        // when layout is built without typography module and couldn't find implementation class itself
        public override ICollection<UnicodeScript> GetSupportedScripts(Object configurator) {
            if (configurator is TypographyConfigurator) {
                return Shaper.GetSupportedScripts((TypographyConfigurator) configurator);
            }

            return GetSupportedScripts();
        }

        /// <summary><inheritDoc/></summary>
        public override bool ApplyKerning(FontProgram fontProgram, GlyphLine text,
            SequenceId sequenceId, IMetaInfo metaInfo) {
            if (Shaper.ApplyKerning(fontProgram, text, sequenceId, metaInfo)) {
                RaiseCalligraphEvent(sequenceId, metaInfo);
                return true;
            }

            return false;
        }

        /// <summary><inheritDoc/></summary>
        public override byte[] GetBidiLevels(BaseDirection? baseDirection, int[] unicodeIds, SequenceId sequenceId,
            IMetaInfo metaInfo) {
            // Unlike shaping and kerning, the event is raised on every call before any work,
            // subject only to the per-id check.
            RaiseCalligraphEvent(sequenceId, metaInfo);

            byte paraLevel;
            // Null and unlisted directions get level 2, the same as DEFAULT_BIDI; left-to-right
            // gives 0 and right-to-left gives 1.
            if (baseDirection == null) {
                paraLevel = 2;
            }
            else {
                switch (baseDirection.Value) {
                    case BaseDirection.DEFAULT_BIDI:
                        paraLevel = 2;
                        break;
                    case BaseDirection.LEFT_TO_RIGHT:
                        paraLevel = 0;
                        break;
                    case BaseDirection.RIGHT_TO_LEFT:
                        paraLevel = 1;
                        break;
                    default:
                        paraLevel = 2;
                        break;
                }
            }

            int count = unicodeIds.Length;
            byte[] types =
                BidiCharacterMap.GetCharacterTypes(unicodeIds, 0, count, sequenceId, metaInfo);
            byte[] pairTypes =
                BidiBracketMap.GetBracketTypes(unicodeIds, 0, count, sequenceId, metaInfo);
            int[] pairValues = BidiBracketMap.GetBracketValues(unicodeIds, 0, count, sequenceId, metaInfo);
            var algorithm = new BidiAlgorithm(types, pairTypes, pairValues, paraLevel, sequenceId, metaInfo);
            
            // A single break at count makes the whole input one line for level resolution.
            return algorithm.GetLevels(new int[]{count});
        }

        /// <summary><inheritDoc/></summary>
        public override int[] ReorderLine(IList<LineRenderer.RendererGlyph> line, byte[] lineLevels, byte[] levels) {
            // Without levels nothing is reordered: null is returned and the line is left as it
            // was.
            if (levels == null) {
                return null;
            }

            // reorder[i] is the original index of the glyph placed at position i, and
            // inverseReorder maps an original index to its new position.
            int[] reorder = BidiAlgorithm.ComputeReordering(lineLevels);
            int[] inverseReorder = BidiAlgorithm.InverseReordering(reorder);

            IList<LineRenderer.RendererGlyph> reorderedLine = new List<LineRenderer.RendererGlyph>(lineLevels.Length);
            for (int i = 0; i < line.Count; i++) {
                reorderedLine.Add(line[reorder[i]]);
                //Reverse brackets for RTL text
                if (levels[reorder[i]] % 2 == 1 && reorderedLine[i].GetGlyph().HasValidUnicode()) {
                    // The glyph is swapped only when GetPairedBracket returns a different code
                    // point. The new glyph comes from the renderer's FONT property and keeps the
                    // same renderer.
                    int bracketValue = reorderedLine[i].GetGlyph().GetUnicode();
                    int pairedGlyphUnicode = BidiBracketMap.GetPairedBracket(reorderedLine[i].GetGlyph().GetUnicode());
                    if (pairedGlyphUnicode != bracketValue) {
                        PdfFont font = ((AbstractRenderer) reorderedLine[i].GetRenderer()).GetPropertyAsFont(Property.FONT);
                        reorderedLine[i] = new LineRenderer.RendererGlyph(font.GetGlyph(pairedGlyphUnicode),
                            reorderedLine[i].GetRenderer());
                    }
                }
            }

            // Runs after every glyph is placed, because the new deltas depend on final positions.
            UpdateAnchorDeltaForReorderedLineGlyphs(reorder, inverseReorder, reorderedLine);
            
            // Clearing and refilling keeps the caller's list object, so callers holding it see the
            // visual order.
            line.Clear();
            CommonsRuntime.AddAll(line, reorderedLine);

            return reorder;
        }

        /// <summary><inheritDoc/></summary>
        public override IList<int> GetPossibleBreaks(String str) {
            return WordWrapper.GetPossibleBreaks(str);
        }

        /// <summary><inheritDoc/></summary>
        public override IDictionary<String, byte[]> LoadShippedFonts() {
            return TypographyShippedFontsUtil.LoadShippedFonts();
        }

        private void RaiseCalligraphEvent(SequenceId id, IMetaInfo metaInfo) {
            if (ShouldPublishEvent(id)) {
                EventManager.GetInstance()
                    .OnEvent(PdfCalligraphProductEvent.CreateShapeScriptsEvent(id, metaInfo));
            }
        }

        /// <summary>
        /// A null id always publishes and nothing is recorded for it. A non-null id publishes only
        /// the first time this instance sees it.
        /// </summary>
        private bool ShouldPublishEvent(SequenceId id) {
            if (id == null) {
                return true;
            }

            if (CommonsRuntime.Get(processedIds, id) == null) {
                CommonsRuntime.Put(processedIds, id, DUMMY_STRING);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A nonzero anchor delta is an offset to another glyph's index in the line, so it is
        /// remapped through that glyph's original index. Example: with reorder and inverseReorder
        /// both [2,1,0], the glyph now at 0 came from 2. Its delta of -1 points to original index
        /// 1, which is now at 1, so the new delta is 1 - 0 = 1.
        /// </summary>
        internal static void UpdateAnchorDeltaForReorderedLineGlyphs(int[] reorder, int[] inverseReorder,
            IList<LineRenderer.RendererGlyph> reorderedLine) {
            for (int i = 0; i < reorderedLine.Count; ++i) {
                Glyph g = reorderedLine[i].GetGlyph();
                if (g.GetAnchorDelta() != 0) {
                    int oldLineId = reorder[i] + g.GetAnchorDelta();
                    int newAnchorDelta = inverseReorder[oldLineId] - i;
                    if (g.GetAnchorDelta() != newAnchorDelta) {
                        // The new delta goes on a copy that is placed into the renderer glyph,
                        // leaving the replaced Glyph object unchanged.
                        g = new Glyph(g);
                        reorderedLine[i].SetGlyph(g);
                        g.SetAnchorDelta((short) newAnchorDelta);
                    }
                }
            }
        }
    }
}
