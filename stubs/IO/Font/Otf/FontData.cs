// Stand-in for the host layout library: reads the font's bytes where Typography.OpenFont's parsed tables fall short
// (lookup headers, coverage and class definitions, the subtables the stand-in applies itself).
using System;
using System.Text;

namespace iText.IO.Font.Otf {
    internal sealed class FontData {
        private readonly byte[] bytes;

        internal FontData(byte[] bytes) {
            this.bytes = bytes;
        }

        internal int U16(int offset) {
            return bytes[offset] << 8 | bytes[offset + 1];
        }

        internal short S16(int offset) {
            return (short) U16(offset);
        }

        internal int U32(int offset) {
            return U16(offset) << 16 | U16(offset + 2);
        }

        /// <summary>The offset of the table in the font, -1 where the font has none.</summary>
        internal int Table(String tag) {
            for (int i = 0; i < U16(4); i++) {
                if (Encoding.ASCII.GetString(bytes, 12 + 16 * i, 4) == tag) {
                    return U32(12 + 16 * i + 8);
                }
            }
            return -1;
        }

        /// <summary>The glyph's index in the coverage table at offset, -1 where it is not covered.</summary>
        internal int Coverage(int offset, int glyph) {
            int count = U16(offset + 2);
            int size = U16(offset) == 1 ? 2 : 6;
            int low = 0;
            int high = count - 1;
            while (low <= high) {
                int middle = (low + high) / 2;
                int record = offset + 4 + size * middle;
                int last = size == 2 ? U16(record) : U16(record + 2);
                if (glyph < U16(record)) {
                    high = middle - 1;
                } else if (glyph > last) {
                    low = middle + 1;
                } else {
                    return size == 2 ? middle : U16(record + 4) + glyph - U16(record);
                }
            }
            return -1;
        }

        /// <summary>The glyph's class in the class definition at offset; 0 for glyphs it does not list.</summary>
        internal int ClassOf(int offset, int glyph) {
            if (U16(offset) == 1) {
                int index = glyph - U16(offset + 2);
                return index >= 0 && index < U16(offset + 4) ? U16(offset + 6 + 2 * index) : 0;
            }
            int low = 0;
            int high = U16(offset + 2) - 1;
            while (low <= high) {
                int middle = (low + high) / 2;
                int record = offset + 4 + 6 * middle;
                if (glyph < U16(record)) {
                    high = middle - 1;
                } else if (glyph > U16(record + 2)) {
                    low = middle + 1;
                } else {
                    return U16(record + 4);
                }
            }
            return 0;
        }
    }
}
