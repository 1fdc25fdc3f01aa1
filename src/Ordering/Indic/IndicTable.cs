using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace iText.Typography.Ordering.Indic {
    // Indic syllabic and positional categories, read from the embedded Unicode 15.0 data files.
    internal static class IndicTable {
        private static readonly Dictionary<int, int> CATEGORIES = Load("IndicSyllabicCategory.txt",
            typeof(IndicSyllabicCategory), "INDIC_SYLLABIC_CATEGORY_");
        private static readonly Dictionary<int, int> POSITIONS = Load("IndicPositionalCategory.txt",
            typeof(IndicMatraCategory), "INDIC_MATRA_CATEGORY_");

        /// <summary>Returns the syllabic category of u in the low bits and its position from bit 8.</summary>
        internal static int GetCategories(int u) {
            int cat, pos;
            if (!CATEGORIES.TryGetValue(u, out cat)) {
                cat = IndicSyllabicCategory.INDIC_SYLLABIC_CATEGORY_OTHER;
            }
            if (!POSITIONS.TryGetValue(u, out pos)) {
                pos = IndicMatraCategory.INDIC_MATRA_CATEGORY_NOT_APPLICABLE;
            }
            return cat | pos << 8;
        }

        // Maps each code point of the file's lines "XXXX..YYYY ; Name" to the constant prefix + NAME.
        private static Dictionary<int, int> Load(String file, Type constants, String prefix) {
            Dictionary<int, int> map = new Dictionary<int, int>();
            Stream stream = typeof(IndicTable).Assembly.GetManifestResourceStream(typeof(IndicTable).Namespace + "." + file);
            using (StreamReader reader = new StreamReader(stream)) {
                String line;
                while ((line = reader.ReadLine()) != null) {
                    String[] parts = line.Split(';');
                    FieldInfo field = constants.GetField(prefix + parts[1].Trim().ToUpperInvariant(),
                        BindingFlags.NonPublic | BindingFlags.Static);
                    if (field == null) {
                        continue;
                    }
                    String[] range = parts[0].Trim().Split("..");
                    int end = Convert.ToInt32(range[range.Length - 1], 16);
                    for (int u = Convert.ToInt32(range[0], 16); u <= end; u++) {
                        map[u] = (int)field.GetValue(null);
                    }
                }
            }
            return map;
        }
    }
}
