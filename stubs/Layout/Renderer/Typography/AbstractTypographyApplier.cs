// Stand-in for the host layout library: what the host calls on a typography plug-in.
using System;
using System.Collections.Generic;
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Sequence;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.Layout.Properties;

namespace iText.Layout.Renderer.Typography {
    public abstract class AbstractTypographyApplier {
        public abstract bool IsPdfCalligraphInstance();

        public abstract bool ApplyOtfScript(TrueTypeFont font, GlyphLine glyphLine, UnicodeScript? script,
            Object configurator, SequenceId id, IMetaInfo metaInfo);

        public abstract ICollection<UnicodeScript> GetSupportedScripts();

        public abstract ICollection<UnicodeScript> GetSupportedScripts(Object configurator);

        public abstract bool ApplyKerning(FontProgram fontProgram, GlyphLine text, SequenceId sequenceId,
            IMetaInfo metaInfo);

        public abstract byte[] GetBidiLevels(BaseDirection? baseDirection, int[] unicodeIds, SequenceId sequenceId,
            IMetaInfo metaInfo);

        public abstract int[] ReorderLine(IList<LineRenderer.RendererGlyph> line, byte[] lineLevels, byte[] levels);

        public abstract IList<int> GetPossibleBreaks(String str);

        public abstract IDictionary<String, byte[]> LoadShippedFonts();
    }
}
