// Stand-in for the host layout library: walks the successive matches of a regex in a string.
using System;
using System.Text.RegularExpressions;

namespace iText.Commons.Utils {
    public class Matcher {
        private readonly Regex regex;
        private readonly String input;
        private System.Text.RegularExpressions.Match current;

        private Matcher(Regex regex, String input) {
            this.regex = regex;
            this.input = input;
        }

        public static Matcher Match(Regex regex, String input) {
            return new Matcher(regex, input);
        }

        /// <summary>Moves to the next match; false when there is none.</summary>
        public bool Find() {
            if (current != null && !current.Success) {
                return false;
            }
            current = current == null ? regex.Match(input) : current.NextMatch();
            return current.Success;
        }

        public int Start() {
            return current.Index;
        }

        public int End() {
            return current.Index + current.Length;
        }
    }
}
