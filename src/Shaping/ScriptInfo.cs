/*
 * Maps each script that Shaper handles to the OpenType script tags given for it. The table is
 * filled once by the static constructor, and the private constructor keeps the class from being
 * created. GetSupportedScripts gives a read-only snapshot of the keys, and GetRequirements looks
 * up one script.
 */
using System.Collections.Generic;
using iText.Commons.Utils;

namespace iText.Typography.Shaping {
    /// <summary>The scripts that Shaper handles, with their requirements.</summary>
    internal sealed class ScriptInfo {
        /// <summary>
        /// This is written only by the static constructor and only read afterwards.
        /// </summary>
        private static readonly IDictionary<UnicodeScript, ScriptRequirements> REQUIREMENTS =
            new LinkedDictionary<UnicodeScript, ScriptRequirements>();

        static ScriptInfo() {
            REQUIREMENTS.Add(UnicodeScript.ARABIC, new ScriptRequirements("arab"));
            REQUIREMENTS.Add(UnicodeScript.GREEK, new ScriptRequirements("grek"));
            REQUIREMENTS.Add(UnicodeScript.CYRILLIC, new ScriptRequirements("cyrl"));
            REQUIREMENTS.Add(UnicodeScript.LATIN, new ScriptRequirements("latn"));
            REQUIREMENTS.Add(UnicodeScript.ARMENIAN, new ScriptRequirements("armn"));
            REQUIREMENTS.Add(UnicodeScript.GEORGIAN, new ScriptRequirements("geor"));
            REQUIREMENTS.Add(UnicodeScript.OGHAM, new ScriptRequirements("ogam"));
            REQUIREMENTS.Add(UnicodeScript.RUNIC, new ScriptRequirements("runr"));
            // Indic scripts are given two tags here, the version-2 tag first and the older tag
            // second.
            REQUIREMENTS.Add(UnicodeScript.DEVANAGARI, new ScriptRequirements("dev2", "deva"));
            REQUIREMENTS.Add(UnicodeScript.BENGALI, new ScriptRequirements("bng2", "beng"));
            REQUIREMENTS.Add(UnicodeScript.GURMUKHI, new ScriptRequirements("gur2", "guru"));
            REQUIREMENTS.Add(UnicodeScript.GUJARATI, new ScriptRequirements("gjr2", "gujr"));
            REQUIREMENTS.Add(UnicodeScript.ORIYA, new ScriptRequirements("ory2", "orya"));
            REQUIREMENTS.Add(UnicodeScript.TAMIL, new ScriptRequirements("tml2", "taml"));
            REQUIREMENTS.Add(UnicodeScript.TELUGU, new ScriptRequirements("tel2", "telu"));
            REQUIREMENTS.Add(UnicodeScript.KANNADA, new ScriptRequirements("knd2", "knda"));
            REQUIREMENTS.Add(UnicodeScript.MALAYALAM, new ScriptRequirements("mlm2", "mlym"));
            REQUIREMENTS.Add(UnicodeScript.SINHALA, new ScriptRequirements("sinh"));
            REQUIREMENTS.Add(UnicodeScript.KHMER, new ScriptRequirements("khmr"));
            REQUIREMENTS.Add(UnicodeScript.HEBREW, new ScriptRequirements("hebr"));
            // Shaper itself falls back to "mymr" when the font has nothing under "mym2".
            REQUIREMENTS.Add(UnicodeScript.MYANMAR, new ScriptRequirements("mym2"));
            REQUIREMENTS.Add(UnicodeScript.THAI, new ScriptRequirements("thai"));
            REQUIREMENTS.Add(UnicodeScript.TIBETAN, new ScriptRequirements("tibt"));
        }

        private ScriptInfo() {
        }

        internal static ICollection<UnicodeScript> GetSupportedScripts() {
            // A new set is built on each call, so callers get a read-only snapshot that later
            // changes to the table cannot reach.
            return JavaCollectionsUtil.UnmodifiableSet(new HashSet<UnicodeScript>(REQUIREMENTS.Keys));
        }

        /// <summary>Null for a script that Shaper does not handle.</summary>
        internal static ScriptRequirements GetRequirements(UnicodeScript script) {
            // A script missing from the table, such as COMMON or INHERITED, gives null here.
            return JavaUtil.GetValueOrDefault(REQUIREMENTS, script);
        }
    }
}
