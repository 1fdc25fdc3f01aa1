using System;
using System.Collections.Generic;
using System.IO;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Util;

namespace iText.Typography.Util {
    /// <summary>
    /// Loads the fonts bundled as embedded resources, addressed by the FONTS_DIR prefix plus the
    /// font file name.
    /// </summary>
    public class TypographyShippedFontsUtil {
        internal const String FONTS_DIR = "iText.Typography.font.";

        internal static readonly String[] CALLIGRAPHIC_FONT_NAMES = new String[] { "NotoSansArabic",
            "NotoSansGurmukhi", "NotoSansMyanmar", "NotoSansOriya", "NotoSerifBengali", "NotoSerifDevanagari",
            "NotoSerifGujarati", "NotoSerifHebrew", "NotoSerifKannada", "NotoSerifKhmer", "NotoSerifMalayalam",
            "NotoSerifMyanmar", "NotoSerifTamil", "NotoSerifTelugu", "NotoSerifThai" };

        /// <summary>
        /// Loads the regular and bold variants of the shipped fonts from the resources.
        /// </summary>
        /// <returns> the font programs keyed by font name.
        /// This method needs to be called only once since it'll take some time. </returns>
        public static IDictionary<String, byte[]> LoadShippedFonts() {
            // Capacity is two entries per family, regular and bold, so 15 names give 30 entries in
            // this order.
            IDictionary<String, byte[]> fonts = new LinkedDictionary<String, byte[]>(CALLIGRAPHIC_FONT_NAMES.Length
                 * 2);
            foreach (String name in CALLIGRAPHIC_FONT_NAMES) {
                // Keys drop the ".ttf" suffix and the resource prefix, e.g.
                // "NotoSansArabic-Regular".
                CommonsRuntime.Put(fonts, name + "-Regular", Process(FONTS_DIR + name + "-Regular.ttf"));

                CommonsRuntime.Put(fonts, name + "-Bold", Process(FONTS_DIR + name + "-Bold.ttf"));
            }
            return fonts;
        }

        /// <summary>
        /// The resource stream is disposed after reading, whether or not reading succeeds.
        /// </summary>
        private static byte[] Process(String fullFontName) {
            using (Stream stream = ResourceUtil.GetResourceStream(fullFontName)) {
                return StreamUtil.InputStreamToArray(stream);
            }
        }
    }
}
