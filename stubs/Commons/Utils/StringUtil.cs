// Stand-in for the host layout library: Unicode normalization and regex compilation.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace iText.Commons.Utils {
    public static class StringUtil {
        public static String Normalize(String str, NormalizationForm form) {
            return str.Normalize(form);
        }

        public static Regex RegexCompile(String pattern) {
            return new Regex(pattern);
        }
    }
}
