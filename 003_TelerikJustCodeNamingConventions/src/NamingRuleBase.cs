/*
 * Base of the naming rules: Verify splits a name into an expected prefix, a body and an expected
 * suffix, and the subclass's IsCaseCorrect checks the body. IsCaseCorrect receives the full name
 * with a half-open range [startIndex, endIndex) and appends its correction to a StringBuilder that
 * already holds the prefix. Verify adds the suffix and wraps both outcomes in a
 * NamingRuleAnalysisResult. The escape-character helpers are shared by the subclasses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Extensions;

namespace Telerik.JustCode.NamingConventions
{
    public abstract class NamingRuleBase : INamingConventionRule, IEngineModule, INamingConventionRuleDefinition
    {
        #region Implementations

        public abstract string RuleIdentifier { get; }

        public abstract string Text { get; }

        protected abstract bool IsCaseCorrect(string name, int startIndex, int endIndex, StringBuilder correctName, IEnumerable<string> allowedAcronyms);

        public virtual NamingRuleAnalysisResult Verify(string name, string prefix, string suffix)
        {
            return Verify(name, prefix, suffix, Enumerable.Empty<string>());
        }

        /// <summary>
        /// prefix and suffix have their Length read, so they must not be null; pass empty strings
        /// when there is none.
        /// </summary>
        public virtual NamingRuleAnalysisResult Verify(string name, string prefix, string suffix, IEnumerable<string> allowedAcronyms)
        {
            bool isPrefixCorrect = IsPrefixCorrect(name, prefix);
            bool isSuffixCorrect = IsSuffixCorrect(name, suffix);

            // For example "m_countId" with prefix "m_" and suffix "Id" gives the range 2..7, so
            // only "count" is checked.
            int ignoreFirst = isPrefixCorrect ? prefix.Length : 0;
            int ignoreLast = isSuffixCorrect ? name.Length - suffix.Length : name.Length;

            // A prefix and suffix that overlap cannot both hold; name "ab" with prefix "ab" and
            // suffix "b" gives 2 > 1, so the suffix is marked wrong.
            if (ignoreFirst > ignoreLast)
            {
                isSuffixCorrect = false;
            }

            // The suggestion always carries the expected prefix and suffix, even when the name
            // lacked them. With prefix "m_", name "count" is checked whole and suggested as
            // "m_count".
            StringBuilder correctName = new StringBuilder();
            correctName.Append(prefix);

            bool caseIsCorrect = true;
            // An empty body skips the case check and leaves caseIsCorrect true.
            if ((ignoreFirst < name.Length) && (ignoreLast > 0) && (ignoreFirst < ignoreLast))
            {
                caseIsCorrect = this.IsCaseCorrect(name, ignoreFirst, ignoreLast, correctName, allowedAcronyms);
            }

            correctName.Append(suffix);

            // Matches is used to indicate if the name complies with the naming convention rule
            return new NamingRuleAnalysisResult
                {
                    Matches = isPrefixCorrect && isSuffixCorrect ? caseIsCorrect : false,
                    CorrectName = correctName.ToString() 
                };
        }

        #endregion

        #region Obsoletes

        [System.Obsolete("Use the other overload instead.")]
        protected virtual bool IsCaseCorrect(string name, int startIndex, int endIndex, StringBuilder correctName)
        {
            return IsCaseCorrect(name, startIndex, endIndex, correctName, Enumerable.Empty<string>());
        }

        #endregion

        /// <summary>
        /// Compares characters one by one, case-sensitively; an empty prefix always matches.
        /// </summary>
        protected bool IsPrefixCorrect(string name, string preffix)
        {
            if (name.Length < preffix.Length)
            {
                return false;
            }

            for (int i = 0; i < preffix.Length; i++)
            {
                if (name[i] != preffix[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same comparison, aligned to the end of the name.
        /// </summary>
        protected bool IsSuffixCorrect(string name, string suffix)
        {
            if (name.Length < suffix.Length)
            {
                return false;
            }

            for (int i = 0; i < suffix.Length; i++)
            {
                if (name[name.Length - suffix.Length + i] != suffix[i])
                {
                    return false;
                }
            }

            return true;
        }

        protected bool IsOpeningEscapeCharacter(char c)
        {
            if (c == '@' || c == '[')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only '[' has a partner; '@' gives '\0', which the subclasses compare against the last
        /// character of the body.
        /// </summary>
        protected char GetClosingEscapeCharacter(char c)
        {
            if (c == '[')
            {
                return ']';
            }

            return '\0';
        }
    }
}
