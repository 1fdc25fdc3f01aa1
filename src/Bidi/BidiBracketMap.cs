using iText.Commons.Utils;
using iText.IO.Util;
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Sequence;

namespace iText.Typography.Bidi {
    /// <summary>
    /// This class is used to manage bracket characters.
    /// </summary>
    /// <remarks>
    /// This class is used to manage bracket characters. It maps between
    /// Start and End bracket characters that are considered mirrors of
    /// each other. It provides methods to test for Start or End bracket
    /// status and to map start and end forms to each other.
    /// </remarks>
    public class BidiBracketMap {
        /// <summary>
        /// This hashMap maps each char value to the corresponding end or start
        /// bracket character to form mirrors character pairs.
        /// </summary>
        /// <remarks>
        /// This hashMap maps each char value to the corresponding end or start
        /// bracket character to form mirrors character pairs. Every character
        /// in here is added like charCode -&gt; charCode so the lookup in here
        /// will determine if a character is a bracket char and then map it
        /// to the actual start/end form.
        /// </remarks>
        protected internal static readonly IntHashtable mirrorChars;

        /// <summary>
        /// Each pair is entered from both sides so a lookup starting at either bracket finds its
        /// partner. GetBracketType decides open or close only by which code point of the pair is
        /// lower. A new pair must therefore be added in both directions, with the lower code point
        /// as the opening form. An entry mapped to itself would be reported as closing.
        /// </summary>
        static BidiBracketMap() {
            mirrorChars = new IntHashtable();
            // '(' 0x28 maps to 0x29. Since 0x28 < 0x29 it is typed 1 (open), and ')' 0x29 mapping
            // back to 0x28 is typed 2 (close).
            mirrorChars.Put(0x28, 0x29);
            mirrorChars.Put(0x29, 0x28);
            mirrorChars.Put(0x3c, 0x3e);
            mirrorChars.Put(0x3e, 0x3c);
            mirrorChars.Put(0x5b, 0x5d);
            mirrorChars.Put(0x5d, 0x5b);
            mirrorChars.Put(0x7b, 0x7d);
            mirrorChars.Put(0x7d, 0x7b);
            mirrorChars.Put(0xab, 0xbb);
            mirrorChars.Put(0xbb, 0xab);
            mirrorChars.Put(0x2039, 0x203a);
            mirrorChars.Put(0x203a, 0x2039);
            mirrorChars.Put(0x2045, 0x2046);
            mirrorChars.Put(0x2046, 0x2045);
            mirrorChars.Put(0x207d, 0x207e);
            mirrorChars.Put(0x207e, 0x207d);
            mirrorChars.Put(0x208d, 0x208e);
            mirrorChars.Put(0x208e, 0x208d);
            // Partners need not be adjacent. 0x2208 to 0x220a pair with 0x220b to 0x220d, three
            // apart, so the first three are opening and the last three closing.
            mirrorChars.Put(0x2208, 0x220b);
            mirrorChars.Put(0x2209, 0x220c);
            mirrorChars.Put(0x220a, 0x220d);
            mirrorChars.Put(0x220b, 0x2208);
            mirrorChars.Put(0x220c, 0x2209);
            mirrorChars.Put(0x220d, 0x220a);
            // 0x2215 pairs with the distant 0x29f5, whose reverse entry appears further down.
            // Being the lower code point, 0x2215 counts as opening.
            mirrorChars.Put(0x2215, 0x29f5);
            mirrorChars.Put(0x223c, 0x223d);
            mirrorChars.Put(0x223d, 0x223c);
            mirrorChars.Put(0x2243, 0x22cd);
            mirrorChars.Put(0x2252, 0x2253);
            mirrorChars.Put(0x2253, 0x2252);
            mirrorChars.Put(0x2254, 0x2255);
            mirrorChars.Put(0x2255, 0x2254);
            mirrorChars.Put(0x2264, 0x2265);
            mirrorChars.Put(0x2265, 0x2264);
            mirrorChars.Put(0x2266, 0x2267);
            mirrorChars.Put(0x2267, 0x2266);
            mirrorChars.Put(0x2268, 0x2269);
            mirrorChars.Put(0x2269, 0x2268);
            mirrorChars.Put(0x226a, 0x226b);
            mirrorChars.Put(0x226b, 0x226a);
            mirrorChars.Put(0x226e, 0x226f);
            mirrorChars.Put(0x226f, 0x226e);
            mirrorChars.Put(0x2270, 0x2271);
            mirrorChars.Put(0x2271, 0x2270);
            mirrorChars.Put(0x2272, 0x2273);
            mirrorChars.Put(0x2273, 0x2272);
            mirrorChars.Put(0x2274, 0x2275);
            mirrorChars.Put(0x2275, 0x2274);
            mirrorChars.Put(0x2276, 0x2277);
            mirrorChars.Put(0x2277, 0x2276);
            mirrorChars.Put(0x2278, 0x2279);
            mirrorChars.Put(0x2279, 0x2278);
            mirrorChars.Put(0x227a, 0x227b);
            mirrorChars.Put(0x227b, 0x227a);
            mirrorChars.Put(0x227c, 0x227d);
            mirrorChars.Put(0x227d, 0x227c);
            mirrorChars.Put(0x227e, 0x227f);
            mirrorChars.Put(0x227f, 0x227e);
            mirrorChars.Put(0x2280, 0x2281);
            mirrorChars.Put(0x2281, 0x2280);
            mirrorChars.Put(0x2282, 0x2283);
            mirrorChars.Put(0x2283, 0x2282);
            mirrorChars.Put(0x2284, 0x2285);
            mirrorChars.Put(0x2285, 0x2284);
            mirrorChars.Put(0x2286, 0x2287);
            mirrorChars.Put(0x2287, 0x2286);
            mirrorChars.Put(0x2288, 0x2289);
            mirrorChars.Put(0x2289, 0x2288);
            mirrorChars.Put(0x228a, 0x228b);
            mirrorChars.Put(0x228b, 0x228a);
            mirrorChars.Put(0x228f, 0x2290);
            mirrorChars.Put(0x2290, 0x228f);
            mirrorChars.Put(0x2291, 0x2292);
            mirrorChars.Put(0x2292, 0x2291);
            mirrorChars.Put(0x2298, 0x29b8);
            mirrorChars.Put(0x22a2, 0x22a3);
            mirrorChars.Put(0x22a3, 0x22a2);
            mirrorChars.Put(0x22a6, 0x2ade);
            mirrorChars.Put(0x22a8, 0x2ae4);
            mirrorChars.Put(0x22a9, 0x2ae3);
            mirrorChars.Put(0x22ab, 0x2ae5);
            mirrorChars.Put(0x22b0, 0x22b1);
            mirrorChars.Put(0x22b1, 0x22b0);
            mirrorChars.Put(0x22b2, 0x22b3);
            mirrorChars.Put(0x22b3, 0x22b2);
            mirrorChars.Put(0x22b4, 0x22b5);
            mirrorChars.Put(0x22b5, 0x22b4);
            mirrorChars.Put(0x22b6, 0x22b7);
            mirrorChars.Put(0x22b7, 0x22b6);
            mirrorChars.Put(0x22c9, 0x22ca);
            mirrorChars.Put(0x22ca, 0x22c9);
            mirrorChars.Put(0x22cb, 0x22cc);
            mirrorChars.Put(0x22cc, 0x22cb);
            mirrorChars.Put(0x22cd, 0x2243);
            mirrorChars.Put(0x22d0, 0x22d1);
            mirrorChars.Put(0x22d1, 0x22d0);
            mirrorChars.Put(0x22d6, 0x22d7);
            mirrorChars.Put(0x22d7, 0x22d6);
            mirrorChars.Put(0x22d8, 0x22d9);
            mirrorChars.Put(0x22d9, 0x22d8);
            mirrorChars.Put(0x22da, 0x22db);
            mirrorChars.Put(0x22db, 0x22da);
            mirrorChars.Put(0x22dc, 0x22dd);
            mirrorChars.Put(0x22dd, 0x22dc);
            mirrorChars.Put(0x22de, 0x22df);
            mirrorChars.Put(0x22df, 0x22de);
            mirrorChars.Put(0x22e0, 0x22e1);
            mirrorChars.Put(0x22e1, 0x22e0);
            mirrorChars.Put(0x22e2, 0x22e3);
            mirrorChars.Put(0x22e3, 0x22e2);
            mirrorChars.Put(0x22e4, 0x22e5);
            mirrorChars.Put(0x22e5, 0x22e4);
            mirrorChars.Put(0x22e6, 0x22e7);
            mirrorChars.Put(0x22e7, 0x22e6);
            mirrorChars.Put(0x22e8, 0x22e9);
            mirrorChars.Put(0x22e9, 0x22e8);
            mirrorChars.Put(0x22ea, 0x22eb);
            mirrorChars.Put(0x22eb, 0x22ea);
            mirrorChars.Put(0x22ec, 0x22ed);
            mirrorChars.Put(0x22ed, 0x22ec);
            mirrorChars.Put(0x22f0, 0x22f1);
            mirrorChars.Put(0x22f1, 0x22f0);
            mirrorChars.Put(0x22f2, 0x22fa);
            mirrorChars.Put(0x22f3, 0x22fb);
            mirrorChars.Put(0x22f4, 0x22fc);
            mirrorChars.Put(0x22f6, 0x22fd);
            mirrorChars.Put(0x22f7, 0x22fe);
            mirrorChars.Put(0x22fa, 0x22f2);
            mirrorChars.Put(0x22fb, 0x22f3);
            mirrorChars.Put(0x22fc, 0x22f4);
            mirrorChars.Put(0x22fd, 0x22f6);
            mirrorChars.Put(0x22fe, 0x22f7);
            mirrorChars.Put(0x2308, 0x2309);
            mirrorChars.Put(0x2309, 0x2308);
            mirrorChars.Put(0x230a, 0x230b);
            mirrorChars.Put(0x230b, 0x230a);
            mirrorChars.Put(0x2329, 0x232a);
            mirrorChars.Put(0x232a, 0x2329);
            mirrorChars.Put(0x2768, 0x2769);
            mirrorChars.Put(0x2769, 0x2768);
            mirrorChars.Put(0x276a, 0x276b);
            mirrorChars.Put(0x276b, 0x276a);
            mirrorChars.Put(0x276c, 0x276d);
            mirrorChars.Put(0x276d, 0x276c);
            mirrorChars.Put(0x276e, 0x276f);
            mirrorChars.Put(0x276f, 0x276e);
            mirrorChars.Put(0x2770, 0x2771);
            mirrorChars.Put(0x2771, 0x2770);
            mirrorChars.Put(0x2772, 0x2773);
            mirrorChars.Put(0x2773, 0x2772);
            mirrorChars.Put(0x2774, 0x2775);
            mirrorChars.Put(0x2775, 0x2774);
            mirrorChars.Put(0x27d5, 0x27d6);
            mirrorChars.Put(0x27d6, 0x27d5);
            mirrorChars.Put(0x27dd, 0x27de);
            mirrorChars.Put(0x27de, 0x27dd);
            mirrorChars.Put(0x27e2, 0x27e3);
            mirrorChars.Put(0x27e3, 0x27e2);
            mirrorChars.Put(0x27e4, 0x27e5);
            mirrorChars.Put(0x27e5, 0x27e4);
            mirrorChars.Put(0x27e6, 0x27e7);
            mirrorChars.Put(0x27e7, 0x27e6);
            mirrorChars.Put(0x27e8, 0x27e9);
            mirrorChars.Put(0x27e9, 0x27e8);
            mirrorChars.Put(0x27ea, 0x27eb);
            mirrorChars.Put(0x27eb, 0x27ea);
            mirrorChars.Put(0x2983, 0x2984);
            mirrorChars.Put(0x2984, 0x2983);
            mirrorChars.Put(0x2985, 0x2986);
            mirrorChars.Put(0x2986, 0x2985);
            mirrorChars.Put(0x2987, 0x2988);
            mirrorChars.Put(0x2988, 0x2987);
            mirrorChars.Put(0x2989, 0x298a);
            mirrorChars.Put(0x298a, 0x2989);
            mirrorChars.Put(0x298b, 0x298c);
            mirrorChars.Put(0x298c, 0x298b);
            // Here the pairs nest rather than sit side by side. 0x298d pairs with 0x2990 and
            // 0x298e with 0x298f, so 0x298d and 0x298e are opening and 0x298f and 0x2990 closing.
            mirrorChars.Put(0x298d, 0x2990);
            mirrorChars.Put(0x298e, 0x298f);
            mirrorChars.Put(0x298f, 0x298e);
            mirrorChars.Put(0x2990, 0x298d);
            mirrorChars.Put(0x2991, 0x2992);
            mirrorChars.Put(0x2992, 0x2991);
            mirrorChars.Put(0x2993, 0x2994);
            mirrorChars.Put(0x2994, 0x2993);
            mirrorChars.Put(0x2995, 0x2996);
            mirrorChars.Put(0x2996, 0x2995);
            mirrorChars.Put(0x2997, 0x2998);
            mirrorChars.Put(0x2998, 0x2997);
            mirrorChars.Put(0x29b8, 0x2298);
            mirrorChars.Put(0x29c0, 0x29c1);
            mirrorChars.Put(0x29c1, 0x29c0);
            mirrorChars.Put(0x29c4, 0x29c5);
            mirrorChars.Put(0x29c5, 0x29c4);
            mirrorChars.Put(0x29cf, 0x29d0);
            mirrorChars.Put(0x29d0, 0x29cf);
            mirrorChars.Put(0x29d1, 0x29d2);
            mirrorChars.Put(0x29d2, 0x29d1);
            mirrorChars.Put(0x29d4, 0x29d5);
            mirrorChars.Put(0x29d5, 0x29d4);
            mirrorChars.Put(0x29d8, 0x29d9);
            mirrorChars.Put(0x29d9, 0x29d8);
            mirrorChars.Put(0x29da, 0x29db);
            mirrorChars.Put(0x29db, 0x29da);
            mirrorChars.Put(0x29f5, 0x2215);
            mirrorChars.Put(0x29f8, 0x29f9);
            mirrorChars.Put(0x29f9, 0x29f8);
            mirrorChars.Put(0x29fc, 0x29fd);
            mirrorChars.Put(0x29fd, 0x29fc);
            mirrorChars.Put(0x2a2b, 0x2a2c);
            mirrorChars.Put(0x2a2c, 0x2a2b);
            mirrorChars.Put(0x2a2d, 0x2a2e);
            mirrorChars.Put(0x2a2e, 0x2a2d);
            mirrorChars.Put(0x2a34, 0x2a35);
            mirrorChars.Put(0x2a35, 0x2a34);
            mirrorChars.Put(0x2a3c, 0x2a3d);
            mirrorChars.Put(0x2a3d, 0x2a3c);
            mirrorChars.Put(0x2a64, 0x2a65);
            mirrorChars.Put(0x2a65, 0x2a64);
            mirrorChars.Put(0x2a79, 0x2a7a);
            mirrorChars.Put(0x2a7a, 0x2a79);
            mirrorChars.Put(0x2a7d, 0x2a7e);
            mirrorChars.Put(0x2a7e, 0x2a7d);
            mirrorChars.Put(0x2a7f, 0x2a80);
            mirrorChars.Put(0x2a80, 0x2a7f);
            mirrorChars.Put(0x2a81, 0x2a82);
            mirrorChars.Put(0x2a82, 0x2a81);
            mirrorChars.Put(0x2a83, 0x2a84);
            mirrorChars.Put(0x2a84, 0x2a83);
            mirrorChars.Put(0x2a8b, 0x2a8c);
            mirrorChars.Put(0x2a8c, 0x2a8b);
            mirrorChars.Put(0x2a91, 0x2a92);
            mirrorChars.Put(0x2a92, 0x2a91);
            mirrorChars.Put(0x2a93, 0x2a94);
            mirrorChars.Put(0x2a94, 0x2a93);
            mirrorChars.Put(0x2a95, 0x2a96);
            mirrorChars.Put(0x2a96, 0x2a95);
            mirrorChars.Put(0x2a97, 0x2a98);
            mirrorChars.Put(0x2a98, 0x2a97);
            mirrorChars.Put(0x2a99, 0x2a9a);
            mirrorChars.Put(0x2a9a, 0x2a99);
            mirrorChars.Put(0x2a9b, 0x2a9c);
            mirrorChars.Put(0x2a9c, 0x2a9b);
            mirrorChars.Put(0x2aa1, 0x2aa2);
            mirrorChars.Put(0x2aa2, 0x2aa1);
            mirrorChars.Put(0x2aa6, 0x2aa7);
            mirrorChars.Put(0x2aa7, 0x2aa6);
            mirrorChars.Put(0x2aa8, 0x2aa9);
            mirrorChars.Put(0x2aa9, 0x2aa8);
            mirrorChars.Put(0x2aaa, 0x2aab);
            mirrorChars.Put(0x2aab, 0x2aaa);
            mirrorChars.Put(0x2aac, 0x2aad);
            mirrorChars.Put(0x2aad, 0x2aac);
            mirrorChars.Put(0x2aaf, 0x2ab0);
            mirrorChars.Put(0x2ab0, 0x2aaf);
            mirrorChars.Put(0x2ab3, 0x2ab4);
            mirrorChars.Put(0x2ab4, 0x2ab3);
            mirrorChars.Put(0x2abb, 0x2abc);
            mirrorChars.Put(0x2abc, 0x2abb);
            mirrorChars.Put(0x2abd, 0x2abe);
            mirrorChars.Put(0x2abe, 0x2abd);
            mirrorChars.Put(0x2abf, 0x2ac0);
            mirrorChars.Put(0x2ac0, 0x2abf);
            mirrorChars.Put(0x2ac1, 0x2ac2);
            mirrorChars.Put(0x2ac2, 0x2ac1);
            mirrorChars.Put(0x2ac3, 0x2ac4);
            mirrorChars.Put(0x2ac4, 0x2ac3);
            mirrorChars.Put(0x2ac5, 0x2ac6);
            mirrorChars.Put(0x2ac6, 0x2ac5);
            mirrorChars.Put(0x2acd, 0x2ace);
            mirrorChars.Put(0x2ace, 0x2acd);
            mirrorChars.Put(0x2acf, 0x2ad0);
            mirrorChars.Put(0x2ad0, 0x2acf);
            mirrorChars.Put(0x2ad1, 0x2ad2);
            mirrorChars.Put(0x2ad2, 0x2ad1);
            mirrorChars.Put(0x2ad3, 0x2ad4);
            mirrorChars.Put(0x2ad4, 0x2ad3);
            mirrorChars.Put(0x2ad5, 0x2ad6);
            mirrorChars.Put(0x2ad6, 0x2ad5);
            mirrorChars.Put(0x2ade, 0x22a6);
            mirrorChars.Put(0x2ae3, 0x22a9);
            mirrorChars.Put(0x2ae4, 0x22a8);
            mirrorChars.Put(0x2ae5, 0x22ab);
            mirrorChars.Put(0x2aec, 0x2aed);
            mirrorChars.Put(0x2aed, 0x2aec);
            mirrorChars.Put(0x2af7, 0x2af8);
            mirrorChars.Put(0x2af8, 0x2af7);
            mirrorChars.Put(0x2af9, 0x2afa);
            mirrorChars.Put(0x2afa, 0x2af9);
            mirrorChars.Put(0x3008, 0x3009);
            mirrorChars.Put(0x3009, 0x3008);
            mirrorChars.Put(0x300a, 0x300b);
            mirrorChars.Put(0x300b, 0x300a);
            mirrorChars.Put(0x300c, 0x300d);
            mirrorChars.Put(0x300d, 0x300c);
            mirrorChars.Put(0x300e, 0x300f);
            mirrorChars.Put(0x300f, 0x300e);
            mirrorChars.Put(0x3010, 0x3011);
            mirrorChars.Put(0x3011, 0x3010);
            mirrorChars.Put(0x3014, 0x3015);
            mirrorChars.Put(0x3015, 0x3014);
            mirrorChars.Put(0x3016, 0x3017);
            mirrorChars.Put(0x3017, 0x3016);
            mirrorChars.Put(0x3018, 0x3019);
            mirrorChars.Put(0x3019, 0x3018);
            mirrorChars.Put(0x301a, 0x301b);
            mirrorChars.Put(0x301b, 0x301a);
            mirrorChars.Put(0xff08, 0xff09);
            mirrorChars.Put(0xff09, 0xff08);
            mirrorChars.Put(0xff1c, 0xff1e);
            mirrorChars.Put(0xff1e, 0xff1c);
            mirrorChars.Put(0xff3b, 0xff3d);
            mirrorChars.Put(0xff3d, 0xff3b);
            mirrorChars.Put(0xff5b, 0xff5d);
            mirrorChars.Put(0xff5d, 0xff5b);
            mirrorChars.Put(0xff5f, 0xff60);
            mirrorChars.Put(0xff60, 0xff5f);
            mirrorChars.Put(0xff62, 0xff63);
            mirrorChars.Put(0xff63, 0xff62);
        }

        /// <summary>This method is used to determine if the given character is a bracket character.
        ///     </summary>
        /// <remarks>This method is used to determine if the given character is a bracket character.
        ///     </remarks>
        /// <param name="c">the given character.</param>
        /// <returns>the bracket type value: 0 for none, 1 for open, 2 for close.</returns>
        public static byte GetBracketType(int c) {
            // Any code point not in the table, letters and digits included, is type 0 and never
            // reaches Get.
            if (!mirrorChars.ContainsKey(c)) {
                return 0;
            }
            int mirror = mirrorChars.Get(c);
            // The lower code point of a pair is the opening form. A mirror equal to c falls
            // through to 2.
            if (c < mirror) {
                return 1;
            }
            return 2;
        }

        /// <summary>This method is used to get the bracket types for a given partial text.
        ///     </summary>
        /// <remarks>This method is used to get the bracket types for a given partial text.
        ///     </remarks>
        /// <param name="text">the given text</param>
        /// <param name="leftPos">left position of the text array.</param>
        /// <param name="rightPos">right position of the text array.</param>
        /// <returns>bracket types of the given partial text.</returns>
        public static byte[] GetBracketTypes(int[] text, int leftPos, int rightPos, SequenceId id, IMetaInfo metaInfo
            ) {
            // rightPos is exclusive and output index 0 holds text[leftPos]. For leftPos 2 and
            // rightPos 5 the result has three entries, for text[2], text[3] and text[4]. Equal
            // positions give an empty array, and a range with rightPos below leftPos or past the
            // end of text throws.
            byte[] charTypes = new byte[rightPos - leftPos];
            for (int i = leftPos; i < rightPos; i++) {
                charTypes[i - leftPos] = BidiBracketMap.GetBracketType(text[i]);
            }
            return charTypes;
        }

        /// <summary>This method is used to get paired bracket char to the given char.</summary>
        /// <remarks>This method is used to get paired bracket char to the given char.</remarks>
        /// <param name="c">given char</param>
        /// <returns>paired bracket char for the given char</returns>
        public static int GetPairedBracket(int c) {
            // Non-bracket code points map to themselves, so callers can apply this to any
            // character without checking the type first.
            if (!mirrorChars.ContainsKey(c)) {
                return c;
            }
            return mirrorChars.Get(c);
        }

        /// <summary>Gets the bracket character value.</summary>
        /// <remarks>
        /// Gets the bracket character value. If the type of the character is open bracket
        /// then returns paired close character value else returns same character value.
        /// </remarks>
        /// <param name="c">character</param>
        /// <returns>character value</returns>
        public static int GetBracketValue(int c) {
            // Opening brackets are replaced by their closing partner, while closing brackets and
            // non-brackets are returned as given. Both halves of a pair thus yield the same value:
            // 0x28 and 0x29 both give 0x29.
            if (BidiBracketMap.GetBracketType(c) == 1) {
                return GetPairedBracket(c);
            }
            return c;
        }

        /// <summary>
        /// Gets the given text's bracket characters values in an integer array
        /// with the same size with given text's bracket characters array by
        /// using <see cref="GetBracketValue(int)"/>.
        /// </summary>
        /// <param name="text">the given text</param>
        /// <param name="leftPos">left position of the text array.</param>
        /// <param name="rightPos">right position of the text array.</param>
        /// <returns>bracket values of the given partial text.</returns>
        public static int[] GetBracketValues(int[] text, int leftPos, int rightPos, SequenceId id, IMetaInfo metaInfo
            ) {
            // Same exclusive range and indexing as GetBracketTypes. An empty range gives an empty
            // array, and non-brackets pass through unchanged.
            int[] bracketValues = new int[rightPos - leftPos];
            for (int i = leftPos; i < rightPos; i++) {
                bracketValues[i - leftPos] = BidiBracketMap.GetBracketValue(text[i]);
            }
            return bracketValues;
        }
    }
}
