// Stand-in for the host layout library: conversions between code points and UTF-16.
using System;
using System.Collections.Generic;

namespace iText.IO.Util {
    public static class TextUtil {
        public static char[] ConvertFromUtf32(int codePoint) {
            // Above 0x10FFFF, Char.ConvertFromUtf32 throws in this stub, unlike iText, which
            // builds the surrogate pair arithmetically without a range check.
            return codePoint < 0x10000 ? new char[] { (char) codePoint } : Char.ConvertFromUtf32(codePoint).ToCharArray();
        }

        public static int[] ConvertToUtf32(String text) {
            List<int> codePoints = new List<int>();
            for (int i = 0; i < text.Length; i++) {
                bool pair = Char.IsSurrogatePair(text, i);
                codePoints.Add(pair ? Char.ConvertToUtf32(text[i], text[i + 1]) : text[i]);
                if (pair) {
                    i++;
                }
            }
            return codePoints.ToArray();
        }
    }
}
