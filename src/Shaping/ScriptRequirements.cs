using System;
using System.Collections.Generic;
using iText.Commons.Utils;

namespace iText.Typography.Shaping {
    /// <summary>
    /// What a script needs from a font: its OpenType script tags in the order to try, the
    /// new-spec tag first.
    /// </summary>
    internal sealed class ScriptRequirements {
        private readonly IList<String> otfScriptNames;

        internal ScriptRequirements(params String[] otfScriptNames) {
            this.otfScriptNames = JavaCollectionsUtil.UnmodifiableList(JavaUtil.ArraysAsList(otfScriptNames));
        }

        internal ICollection<String> GetOtfScriptNames() {
            return otfScriptNames;
        }
    }
}
