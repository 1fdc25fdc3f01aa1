// Stand-in for the host layout library: fills {0}-style placeholders.
using System;
using System.Globalization;

namespace iText.Commons.Utils {
    public static class MessageFormatUtil {
        public static String Format(String pattern, params Object[] arguments) {
            return String.Format(CultureInfo.InvariantCulture, pattern, arguments);
        }
    }
}
