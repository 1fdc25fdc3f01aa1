/*
 * Converts code points into the byte type codes this bidi code works with. ICU4N's
 * UChar.GetDirection gives each code point a direction value, and that value indexes a fixed
 * 23-entry table built once in the static constructor. GetCharacterTypes repeats this for each
 * code point in a half-open range of an int array. Any direction value outside the table is logged
 * as a warning and becomes 18.
 */
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Sequence;
using Microsoft.Extensions.Logging;
using iText.Commons;
using iText.Commons.Utils;
using ICU4N;

namespace iText.Typography.Bidi
{
    public class BidiCharacterMap
    {
        private static readonly ILogger LOGGER;

        private const int MAP_SIZE = 23;
        /// <summary>
        /// Indexed by the integer value of the ICU direction; each slot holds the byte returned for
        /// it, so reordering entries changes every result.
        /// </summary>
        private static readonly byte[] directionalityMap;

        static BidiCharacterMap()
        {
            LOGGER = ITextLogManager.GetLogger(typeof(BidiCharacterMap));
            directionalityMap = new byte[MAP_SIZE];
            directionalityMap[0] = 0;
            directionalityMap[1] = 3;
            directionalityMap[2] = 8;
            directionalityMap[3] = 9;
            directionalityMap[4] = 10;
            directionalityMap[5] = 11;
            directionalityMap[6] = 12;
            directionalityMap[7] = 15;
            directionalityMap[8] = 16;
            directionalityMap[9] = 17;
            directionalityMap[10] = 18;
            directionalityMap[11] = 1;
            directionalityMap[12] = 2;
            directionalityMap[13] = 4;
            directionalityMap[14] = 5;
            directionalityMap[15] = 6;
            directionalityMap[16] = 7;
            directionalityMap[17] = 13;
            directionalityMap[18] = 14;
            directionalityMap[19] = 21;
            directionalityMap[20] = 19;
            directionalityMap[21] = 20;
            directionalityMap[22] = 22;
        }

        public static byte GetCharacterType(int c)
        {
            try
            {
                // A direction value of 23 or more, or below zero, throws IndexOutOfRangeException
                // here, which the catch below turns into the fallback.
                return directionalityMap[(int)UChar.GetDirection(c)];
            }
            catch (System.IndexOutOfRangeException) {
                LOGGER.LogWarning(MessageFormatUtil.Format("The direction for this character has not been detected: code point {0}. The Other Neutrals algorithm will be used.", c));
                return 18;
            }
        }

        /// <summary>
        /// Gets the given text's character types for bidirectional functionalities
        /// in an integer array with the same size with given text's.
        /// </summary>
        /// <param name="text">the given text</param>
        /// <param name="startPos">start position of the text array.</param>
        /// <param name="endPos">end position of the text array.</param>
        /// <returns>character types of the given partial text.</returns>
        public static byte[] GetCharacterTypes(int[] text, int startPos, int endPos, SequenceId id, IMetaInfo metaInfo
            )
        {
            // The range is half-open: startPos 2 and endPos 5 gives three entries. An endPos below
            // startPos makes a negative array size and throws.
            byte[] charTypes = new byte[endPos - startPos];
            for (int i = startPos; i < endPos; i++)
            {
                charTypes[i - startPos] = GetCharacterType(text[i]);
            }
            return charTypes;
        }

    }
}
