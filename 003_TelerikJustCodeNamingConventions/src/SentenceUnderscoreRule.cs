/*
 * Checks a name body against Sentence_underscore style: an upper-case first letter, then
 * lower-case words joined by single underscores. IsCaseCorrect handles a leading escape character,
 * dot and symbols, then writes the first letter in upper case. VerifyUnderscoreCase scans the rest
 * with one AnalysisProgressData, whose flags tell each Process method whether an underscore must
 * go before the letter it writes. Any upper-case letter after the first, a missing or doubled
 * underscore, or a stray symbol makes the name fail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.NamingConventions
{
    [Export(typeof(INamingConventionRuleDefinition))]
    [Export(typeof(IEngineModule))]
    public class SentenceUnderscoreRule : NamingRuleBase
    {
        #region Local classes

        // Used to keep information while analysing all characters in a name
        private class AnalysisProgressData
        {
            /// <summary>
            /// isFirstLowerCase describes the source letter, not the written one. A lower-case
            /// start counts as a preceding lower-case letter, and an upper-case start opens a run
            /// of one.
            /// </summary>
            public AnalysisProgressData(bool isFirstLowerCase)
            {
                this.IsRuleObeyed = true;
                this.IsPreviousLowerCase = isFirstLowerCase;
                this.UpperLettersSequance = isFirstLowerCase ? 0 : 1;
            }

            // Used to detect if there are more than one uppercase letters in the name
            public int UpperLettersSequance { get; set; }

            // Marks if the naming convention is followed
            public bool IsRuleObeyed { get; set; }

            // Set after an unallowed character, so an underscore is added before the next letter
            public bool AddUnderscore { get; set; }

            // Marks if the previous character was a lower case letter
            public bool IsPreviousLowerCase { get; set; }

            // Used to correctly analyze double underscores
            public bool IsPreviousUnderscore { get; set; }
        }

        #endregion

        #region Implementations

        public override string RuleIdentifier
        {
            get
            {
                return "SentenceCaseUnderscore";
            }
        }

        public override string Text
        {
            get
            {
                return "Sentence_underscore";
            }
        }

        protected override bool IsCaseCorrect(string name, int startIndex, int endIndex, StringBuilder correctName, IEnumerable<string> allowedAcronyms)
        {
            bool isUpperCase = true;

            char closingEscapeChar = '\0';

            // Catch '[', '@' as an Escaping characters
            if (IsOpeningEscapeCharacter(name[startIndex]))
            {
                correctName.Append(name[startIndex]);
                closingEscapeChar = this.GetClosingEscapeCharacter(name[startIndex]);
                startIndex++;
            }

            // catch '.' as an Escaping character
            if (startIndex > 0 && startIndex < endIndex && name[startIndex] == '.')
            {
                correctName.Append(name[startIndex]);
                startIndex++;
            }

            int skipStart = startIndex;

            // Skipping the special characters before the first letter
            while (startIndex < endIndex && (!Char.IsLetterOrDigit(name[startIndex])))
            {
                startIndex++;

                // Skipped symbols are not written and make the name fail.
                isUpperCase = false;
            }

            // If whole string is Escaping character or '.', return correctName with start and end index
            if (startIndex == endIndex)
            {
                correctName.Append(name.Substring(skipStart, endIndex - skipStart));

                return true;
            }

            int verifyFrom = startIndex + 1;

            // Writing first character in the correctName
            if (Char.IsUpper(name[startIndex]))
            {
                correctName.Append(name[startIndex]);
            }
            else if (Char.IsLetter(name[startIndex]))
            {
                // A lower-case first letter is capitalised and fails the name, so "sentence" gives
                // "Sentence".
                correctName.Append(char.ToUpper(name[startIndex]));
                isUpperCase = false;
            }
            else
            {
                // A digit: VerifyUnderscoreCase appends it as it does in the middle of a name
                verifyFrom = startIndex;
            }

            // The source case seeds the scanner. "thisIs" treats 't' as lower case, so 'I' gets an
            // underscore and the result is "This_is".
            bool containsOnly = this.VerifyUnderscoreCase(name, verifyFrom, endIndex, correctName, Char.IsLower(name[startIndex]), closingEscapeChar);

            return isUpperCase ? containsOnly : false;
        }

        /// <summary>
        /// Scans [startIndex, endIndex) in one pass, appending to correctName. The Process methods
        /// may clear IsRuleObeyed but never set it back.
        /// </summary>
        protected bool VerifyUnderscoreCase(string name, int startIndex, int endIndex, StringBuilder correctName, bool isFirstLowerCase, char shouldEndWith)
        {
            AnalysisProgressData progressData = new AnalysisProgressData(isFirstLowerCase);

            // Analyzes all characters in the name
            for (int i = startIndex; i < endIndex; i++)
            {
                if (Char.IsLetter(name[i]))
                {
                    this.ProcessLetter(name, i, progressData, correctName);
                }
                else if (Char.IsDigit(name[i]))
                {
                    this.ProcessDigit(name, i, correctName, progressData);
                }
                else if (name[i] == '_')
                {
                    this.ProcessUnderscore(progressData, name, i, correctName);
                }
                else if (i == endIndex - 1 && name[i] == shouldEndWith)
                {
                    // Reached only for the last character when it equals shouldEndWith, which is
                    // ']' after a leading '[' and '\0' otherwise.
                    this.ProcessEscapeCharacter(name, i, correctName, progressData);
                }
                else if (name[i] == '.')
                {
                    this.ProcessDot(name, i, correctName, progressData);
                }
                else
                {
                    this.ProcessUnallowedCharacter(progressData);
                }
            }

            return progressData.IsRuleObeyed;
        }

        #endregion

        /// <summary>
        /// The handlers read IsPreviousUnderscore and AddUnderscore before they are cleared here,
        /// so they can first decide on a separating underscore.
        /// </summary>
        private void ProcessLetter(string name, int i, AnalysisProgressData progressData, StringBuilder correctName)
        {
            if (Char.IsLower(name[i]))
            {
                this.ProcessLowerLetter(progressData, correctName, name, i);
            }
            else
            {
                this.ProcessUpperLetter(progressData, correctName, name, i);
            }
            progressData.IsPreviousUnderscore = false;
            progressData.AddUnderscore = false;
        }

        /// <summary>
        /// Every upper-case letter after the first fails the rule and is lowered. After a
        /// lower-case letter or a dropped symbol an underscore goes in front, so "ThisIs" becomes
        /// "This_is". The run count lets a following lower-case letter find where its word began.
        /// </summary>
        private void ProcessUpperLetter(AnalysisProgressData progressData, StringBuilder correctName, string name, int i)
        {
            // Append underscore if there is no underscore before and the previous is a lower case letter or an unallowed char
            if (!progressData.IsPreviousUnderscore && (progressData.IsPreviousLowerCase || progressData.AddUnderscore))
            {
                correctName.Append("_");
            }
            correctName.Append(Char.ToLower(name[i]));
            progressData.IsRuleObeyed = false;
            progressData.IsPreviousLowerCase = false;
            progressData.UpperLettersSequance++;
        }

        /// <summary>
        /// After a dropped symbol an underscore takes its place, so "S-entence" becomes
        /// "S_entence". After a run of two or more upper-case letters, the last one begins this
        /// word and an underscore is inserted before it; "SEntence" also becomes "S_entence".
        /// </summary>
        private void ProcessLowerLetter(AnalysisProgressData progressData, StringBuilder correctName, string name, int i)
        {
            if (progressData.AddUnderscore)
            {
                correctName.Append("_");
                progressData.IsRuleObeyed = false;
            }
            else if (progressData.UpperLettersSequance > 1)
            {
                // Case: This is an example(1 missed underscore in this case)
                correctName.Insert(correctName.Length - 1, "_");
                progressData.IsRuleObeyed = false;
            }

            correctName.Append(name[i]);
            progressData.IsPreviousLowerCase = true;
            progressData.UpperLettersSequance = 0;
        }

        /// <summary>
        /// A digit clears all pending state, so the next letter gets no separating underscore.
        /// </summary>
        private void ProcessDigit(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.IsPreviousUnderscore = false;
            progressData.IsPreviousLowerCase = false;
            progressData.AddUnderscore = false;
            progressData.UpperLettersSequance = 0;
        }

        /// <summary>
        /// A second underscore in a row is dropped and fails the name, so "A__b" gives "A_b". An
        /// underscore also satisfies a pending AddUnderscore, so "A-_b" gives "A_b".
        /// </summary>
        private void ProcessUnderscore(AnalysisProgressData progressData, string name, int i, StringBuilder correctName)
        {
            if (progressData.IsPreviousUnderscore)
            {
                // Case: _This__example_
                progressData.IsRuleObeyed = false;
            }
            else
            {
                correctName.Append(name[i]);
                progressData.IsPreviousUnderscore = true;
            }
            progressData.AddUnderscore = false;
            progressData.IsPreviousLowerCase = false;
            progressData.UpperLettersSequance = 0;
        }

        /// <summary>
        /// Keeps the closing character; it is the last character scanned, so only the append and
        /// resets matter.
        /// </summary>
        private void ProcessEscapeCharacter(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.AddUnderscore = false;
            progressData.UpperLettersSequance = 0;
        }

        /// <summary>
        /// Keeps the dot and clears word state, so the next letter gets no underscore, though an
        /// upper-case letter there still fails.
        /// </summary>
        private void ProcessDot(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.AddUnderscore = false;
            progressData.IsPreviousLowerCase = false;
            progressData.UpperLettersSequance = 0;
        }

        private void ProcessUnallowedCharacter(AnalysisProgressData progressData)
        {
            // Cases: S-Entence, S-EntenceExample...etc.
            progressData.IsRuleObeyed = false;
            // The symbol itself is not written; the next letter gets an underscore in its place.
            progressData.AddUnderscore = true;
            progressData.IsPreviousLowerCase = false;
            progressData.UpperLettersSequance = 0;
        }
    }
}
