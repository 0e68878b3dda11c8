/*
 * Shared checker for underscore-separated names in all lower or all upper case, with IsLowerCase
 * choosing the mode. IsCaseCorrect scans the whole body in one pass and hands each character to a
 * Process method. One AnalysisProgressData tells the next letter whether an underscore must go
 * before it, and holds the closing escape character taken from an opening one. The result is
 * IsRuleObeyed, which the methods clear but never set back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.JustCode.CommonLanguageModel.Extensions;

namespace Telerik.JustCode.NamingConventions
{
    public abstract class UpperLowerUnderscoreBase : NamingRuleBase
    {
        /// <summary>
        /// True: letters must be lower case. False: letters must be upper case.
        /// </summary>
        protected abstract bool IsLowerCase { get; }

        #region Local classes

        // Used to keep information while analyzing all characters in a name
        private class AnalysisProgressData
        {
            public AnalysisProgressData()
            {
                this.IsRuleObeyed = true;
            }

            // Used to detect if there are more than one uppercase letters in the name
            public int UpperLettersSequance { get; set; }

            // Used to correctly analyze double underscores
            public bool IsPreviousUnderscore { get; set; }

            // Marks if the naming convention is followed
            public bool IsRuleObeyed { get; set; }

            // Set after an unallowed character, so an underscore is added before the next letter
            public bool AddUnderscore { get; set; }

            // Marks if the previous character was a lower case letter
            public bool IsPreviousLowerCase { get; set; }

            // The closing escape character expected at the end of the name
            public char ShouldEndWith { get; set; }
        }

        #endregion

        #region Implementations

        protected override bool IsCaseCorrect(string name, int startIndex, int endIndex, StringBuilder correctName, IEnumerable<string> allowedAcronyms)
        {
            AnalysisProgressData progressData = new AnalysisProgressData();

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
                else if (((i == 0) && this.IsOpeningEscapeCharacter(name[i])) || (i == endIndex - 1 && name[i] == progressData.ShouldEndWith))
                {
                    // An opening escape is recognised only at index 0 of the full name, that is
                    // with no prefix stripped. ShouldEndWith becomes ']' only after a leading '[',
                    // so only then is a closing ']' at the end accepted.
                    this.ProcessEscapeCharacter(i, progressData, name, correctName);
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
        /// The handlers read IsPreviousUnderscore and AddUnderscore before they are cleared here.
        /// </summary>
        private void ProcessLetter(string name, int i, AnalysisProgressData progressData, StringBuilder correctName)
        {
            if (Char.IsLower(name[i]))
            {
                this.ProcessLowerLetter(progressData, correctName, name, i);
            }
            else
            {
                this.ProcessUpperCase(progressData, correctName, name, i);
            }            
            progressData.IsPreviousUnderscore = false;
            progressData.AddUnderscore = false;
        }  

        /// <summary>
        /// After a dropped symbol an underscore takes its place, so "my-value" becomes "my_value".
        /// After a run of two or more upper-case letters, the last of them starts this word and an
        /// underscore is inserted before it. In upper-case mode the letter is written upper case
        /// and fails the name.
        /// </summary>
        private void ProcessLowerLetter(AnalysisProgressData progressData, StringBuilder correctName, string name, int i)
        {
            if (progressData.AddUnderscore)
            {
                correctName.Append("_");
                // marked as preceded by an underscore; ProcessLetter resets it afterwards
                progressData.IsPreviousUnderscore = true;
                progressData.IsRuleObeyed = false;
            }
            else if (progressData.UpperLettersSequance > 1)
            {
                // Case: This is an example(1 missed underscore in this case)
                correctName.Insert(correctName.Length - 1, "_");
                progressData.IsRuleObeyed = false;
            }
            if (IsLowerCase)
            {
                correctName.Append(name[i]);
            }
            else
            {
                correctName.Append(char.ToUpper(name[i]));
                //Case: ThIs
                progressData.IsRuleObeyed = false;
            }

            progressData.IsPreviousLowerCase = true;
            progressData.UpperLettersSequance = 0;
        }

        /// <summary>
        /// In lower-case mode each upper-case letter fails and is lowered. It gets an underscore
        /// before it after a lower-case letter or a dropped symbol, so "myValue" becomes
        /// "my_value". In upper-case mode the letter is kept, and an underscore is required only in
        /// those same cases.
        /// </summary>
        private void ProcessUpperCase(AnalysisProgressData progressData, StringBuilder correctName, string name, int i)
        {
            if (IsLowerCase)
            {
                // Append underscore if there is no underscore before and the previous is a lower case letter or an unallowed char
                if (!progressData.IsPreviousUnderscore && (progressData.IsPreviousLowerCase || progressData.AddUnderscore))
                {
                    correctName.Append("_");
                }
                correctName.Append(char.ToLower(name[i]));
                progressData.IsRuleObeyed = false;
            }
            else
            {
                if(progressData.IsPreviousLowerCase || progressData.AddUnderscore)
                {
                    correctName.Append("_");
                    progressData.IsRuleObeyed = false;
                }
                correctName.Append(name[i]);
            }
            progressData.IsPreviousLowerCase = false;
            progressData.UpperLettersSequance++;
        }

        /// <summary>
        /// A digit clears pending state, so the next letter gets no separating underscore.
        /// </summary>
        private void ProcessDigit(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.IsPreviousLowerCase = false;
            progressData.IsPreviousUnderscore = false;
            progressData.AddUnderscore = false;
            progressData.UpperLettersSequance = 0;
        }

        /// <summary>
        /// A second underscore in a row is dropped and fails the name, so "a__b" gives "a_b"; a
        /// single one satisfies a pending separator.
        /// </summary>
        private void ProcessUnderscore(AnalysisProgressData progressData, string name, int i, StringBuilder correctName)
        {
            if (progressData.IsPreviousUnderscore)
            {
                // Case: _This__Example_
                progressData.IsRuleObeyed = false;
            }
            else
            {
                correctName.Append(name[i]);
                progressData.IsPreviousUnderscore = true;
            }
            progressData.IsPreviousLowerCase = false;
            progressData.AddUnderscore = false;
            progressData.UpperLettersSequance = 0;
        }

        private void ProcessEscapeCharacter(int i, AnalysisProgressData progressData, string name, StringBuilder correctName)
        {
            // This is start index
            // it is used to specify the closing escape character
            if (i == 0)
            {
                progressData.ShouldEndWith = GetClosingEscapeCharacter(name[i]);
            }
            
            correctName.Append(name[i]);
            progressData.AddUnderscore = false;
            progressData.UpperLettersSequance = 0;
        }

        /// <summary>
        /// Keeps the dot and clears word state, so the letter after it gets no separating
        /// underscore.
        /// </summary>
        private void ProcessDot(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.IsPreviousLowerCase = false;
            progressData.AddUnderscore = false;
            progressData.UpperLettersSequance = 0;
        }

        private void ProcessUnallowedCharacter(AnalysisProgressData progressData)
        {
            // Cases S-Entence, S-EntenceExample...etc.
            progressData.IsRuleObeyed = false;
            // The symbol is not written; AddUnderscore puts an underscore before the next letter
            // instead.
            progressData.AddUnderscore = true;
            progressData.UpperLettersSequance = 0;
        }
    }
}
