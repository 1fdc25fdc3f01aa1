using System;
using System.Collections.Generic;
using ICU4N.Text;

namespace iText.Typography {
    /// <summary>
    /// Utility class for finding the possible line breaks in a string.
    /// </summary>
    public class WordWrapper {
        /// <summary>
        /// Returns a list of possible indices where this string could be broken into lines.
        /// </summary>
        /// <param name="str">string to break into lines.</param>
        /// <returns>indices where the string could be broken.</returns>
        public static IList<int> GetPossibleBreaks(String str) {
            // Indices are the positions after each break opportunity, so the final entry is the
            // string length; the position 0 returned by First is never added.
            BreakIterator breakIterator = BreakIterator.GetLineInstance();
            breakIterator.SetText(str);
            IList<int> possibleBreakIndices = new List<int>();
            int next;
            // -1 is BreakIterator.Done; an empty string yields no indices.
            while ((next = breakIterator.Next()) != -1) {
                possibleBreakIndices.Add(next);
            }
            return possibleBreakIndices;
        }
    }
}
