// Stand-in for the host layout library: null checks for enum values.
using System;

namespace iText.Commons.Utils {
    public static class EnumUtil {
        public static T ThrowIfNull<T>(T value) {
            if (value == null) {
                throw new ArgumentNullException(nameof(value));
            }
            return value;
        }

        public static T ThrowIfNull<T>(T? value) where T : struct {
            if (value == null) {
                throw new ArgumentNullException(nameof(value));
            }
            return value.Value;
        }
    }
}
