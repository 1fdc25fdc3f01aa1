// Stand-in for the host layout library: the script of a code point, from ICU.
using System;
using ICU4N.Globalization;

namespace iText.Commons.Utils {
    public static class UnicodeScriptUtil {
        /// <summary>The value named as ICU's script name upper-cased; UNKNOWN where the enum lacks it.</summary>
        public static UnicodeScript? Of(int codePoint) {
            UnicodeScript script;
            String name = UScript.GetName(UScript.GetScript(codePoint)).ToUpperInvariant();
            return Enum.TryParse(name, out script) ? script : UnicodeScript.UNKNOWN;
        }
    }
}
