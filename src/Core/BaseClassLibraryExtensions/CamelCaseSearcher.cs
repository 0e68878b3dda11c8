using System;
using System.Collections.Generic;

namespace Telerik.JustCode.BaseClassLibraryExtensions
{
    /// <summary>
    /// Matches a name against the text the user typed: the text stands in the name, or its humps
    /// (an upper-case letter, or the text's start, with the letters after it up to the next
    /// upper-case one) begin words of the name in the same order, a word beginning at an upper-case
    /// letter, at the name's start or after a character that is not a letter or digit. "USe"
    /// matches "UserService" (and, ignoring case, "user_service"); "Uh" does not match "UserService".
    /// </summary>
    public class CamelCaseSearcher
    {
        private readonly StringComparison comparison;

        /// <param name="ignoreCase">Whether letters match regardless of their case.</param>
        public CamelCaseSearcher(bool ignoreCase)
        {
            this.comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        }

        public bool MatchesCamelCaseSearch(string name, string text)
        {
            return this.MatchesCamelCaseSearch(name, text, true);
        }

        /// <param name="matchHumps">False to match only when the text stands in the name.</param>
        public bool MatchesCamelCaseSearch(string name, string text, bool matchHumps)
        {
            if (name == null)
            {
                return false;
            }

            if (name.IndexOf(text, this.comparison) >= 0)
            {
                return true;
            }

            return matchHumps && this.MatchHumps(name, 0, GetHumps(text), 0);
        }

        private bool MatchHumps(string name, int start, List<string> humps, int hump)
        {
            if (hump == humps.Count)
            {
                return true;
            }

            for (int i = start; i < name.Length; i++)
            {
                bool wordStart = i == 0 || char.IsUpper(name[i]) || !char.IsLetterOrDigit(name[i - 1]);
                if (wordStart && string.Compare(name, i, humps[hump], 0, humps[hump].Length, this.comparison) == 0
                    && this.MatchHumps(name, i + humps[hump].Length, humps, hump + 1))
                {
                    return true;
                }
            }

            return false;
        }

        private static List<string> GetHumps(string text)
        {
            var humps = new List<string>();
            int start = 0;
            for (int i = 1; i <= text.Length; i++)
            {
                if (i == text.Length || char.IsUpper(text[i]))
                {
                    humps.Add(text.Substring(start, i - start));
                    start = i;
                }
            }

            return humps;
        }
    }
}
