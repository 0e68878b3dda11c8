/*
 * Shared scanner for the Pascal and camel rules. The subclass writes the first character itself;
 * VerifyPascalOrCamelCaseSkippingFirstChar then walks the rest and sends each character to a
 * Process method. One AnalysisProgressData carries the upper-case run, pending capitalisation and
 * escape state between characters. From the third letter of an upper-case run, letters are lowered
 * and a long abbreviation is counted. The count must return to zero, which happens for an allowed
 * acronym or a two-letter acronym followed by a word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telerik.JustCode.NamingConventions
{
    public abstract class PascalCamelCaseBase : NamingRuleBase
    {
        /// <summary>
        /// When true a single underscore separates words; when false an underscore is handled as an
        /// invalid character.
        /// </summary>
        protected abstract bool SupportsUnderscore { get; }

        /// <summary>
        /// Upper-case runs at least this long must be in the allowed acronym list.
        /// </summary>
        private const int ShortestUnallowedAcronymLength = 3; 

        #region Local classes

        // Used to keep information while analyzing all characters in a name
        private class AnalysisProgressData
        {
            /// <summary>
            /// The first letter is already written, so an upper-case first letter starts the run at
            /// one. shouldEndWith is the closing escape character expected at the end of the body.
            /// </summary>
            public AnalysisProgressData (bool isFirstFoundLetterUpper, char shouldEndWith)
            {
                this.UpperLettersSequence = isFirstFoundLetterUpper ? 1 : 0;
                this.IsFirstUpperPartOfSequence = isFirstFoundLetterUpper;
                this.ClosingEscapeCharacterInNamespace = shouldEndWith;
                this.IsRuleObeyed = true;
            }
            
            /// <summary>
            /// Length of the current upper-case run, including a letter forced to upper case after
            /// a separator.
            /// </summary>
            public int UpperLettersSequence { get; set; }

            /// <summary>
            /// Incremented at the third letter of a run and decremented when the run proves allowed
            /// or is a two-letter acronym plus a word. It must be zero for the name to pass.
            /// </summary>
            public int CountOfLongAbbreviations { get; set; }

            /// <summary>
            /// Set after a dot, underscore, escape or dropped character; the next lower-case letter
            /// is then written in upper case and fails the rule.
            /// </summary>
            public bool NextToUpper { get; set; }

            /// <summary>
            /// False when the run began with a letter forced to upper case, so that run's third
            /// letter adds no abbreviation.
            /// </summary>
            public bool IsFirstUpperPartOfSequence { get; set; }

            public bool IsRuleObeyed { get; set; }

            public bool ContainsUnallowedCharacters { get; set; }

            public bool PreviousIsUnderscore { get; set; }

            /// <summary>
            /// The closing character accepted before a dot or at the end; a segment opened with an
            /// escape after a dot replaces it.
            /// </summary>
            public char ClosingEscapeCharacterInNamespace { get; set; }
            
            public bool PreviousIsDot { get; set; }
        }

        #endregion

        #region Obsoletes

        // Overload without allowed acronyms.
        [System.Obsolete("Use the other overload instead.")]
        protected bool VerifyPascalOrCamelCaseSkippingFirstChar(string name, int startIndex, 
            int endIndex, StringBuilder correctName, char shouldEndWith, bool isFirstFoundLetterUpper)
        {
            return VerifyPascalOrCamelCaseSkippingFirstChar(name, startIndex, endIndex, correctName, 
                shouldEndWith, isFirstFoundLetterUpper, Enumerable.Empty<string>());
        }

        #endregion

        protected bool VerifyPascalOrCamelCaseSkippingFirstChar(string name, int startIndex,
            int endIndex, StringBuilder correctName, char shouldEndWith, bool isFirstFoundLetterUpper,
            IEnumerable<string> allowedAcronyms)
        {
            AnalysisProgressData progressData = new AnalysisProgressData(isFirstFoundLetterUpper, shouldEndWith);

            for (int i = startIndex; i < endIndex; i++)
            {
                // Upper Char
                if (Char.IsUpper(name[i]))
                {
                    this.ProcessUpperLetter(progressData, name, i, correctName);
                }
                // Lower Char
                else if (Char.IsLower(name[i]))
                {
                    // check an acronym with length of 3 or more
                    if(progressData.UpperLettersSequence - 1 >= ShortestUnallowedAcronymLength)
                    {
                        // The last upper-case letter of the run starts the following word, so the
                        // acronym is one shorter. In "HTMLParser", at 'a' the run is 5 and "HTML"
                        // is looked up.
                        CheckForAllowedAcronym(progressData, name, correctName, i, progressData.UpperLettersSequence - 1, allowedAcronyms);
                    }
                    this.ProcessLowerLetter(progressData, name, i, correctName);
                }
                // Escape/Digit/Dot
                else
                {
                    // check an acronym with length of 3 or more
                    if(progressData.UpperLettersSequence >= ShortestUnallowedAcronymLength)
                    {
                        // No word follows a non-letter, so the whole run is looked up.
                        CheckForAllowedAcronym(progressData, name, correctName, i, progressData.UpperLettersSequence, allowedAcronyms);
                    }

                    // Right after a dot, a digit or a second dot skips this branch and is handled
                    // by the later cases.
                    if (!progressData.PreviousIsDot && (Char.IsDigit(name[i]) || name[i] == '.') && correctName.Length != 0)
                    {
                        this.ProcessDigitOrDot(name, i, correctName, progressData);
                    }
                    // Underscore -> has higher priority than the escape character
                    // otherwise when the name is _Check_This_ it will return correct name as _check_This_ 
                    else if (this.SupportsUnderscore && name[i] == '_' && progressData.PreviousIsUnderscore == false)
                    {
                        this.ProcessUnderscore(name, i, correctName, progressData);
                    }
                    // Escape character
                    else if (i == endIndex - 1 && name[i] == shouldEndWith)
                    {
                        // Accepts the expected closing character, such as ']' in "[value]", only
                        // as the last character of the body.
                        this.ProcessLastCharAsEscapeChar(name, i, correctName, progressData);
                    }
                    else if (progressData.PreviousIsDot && this.IsOpeningEscapeCharacter(name[i]))
                    {
                        // Inside a dotted name a segment may open with '[' or '@', as in "a.[B]".
                        this.ProcessEscapeCharacterAfterDot(name, i, correctName, progressData);
                    }
                    else if (this.IsValidClosingEscapeCharacterInNamespace(name, i, endIndex, progressData))
                    {
                        this.ProcessClosingEscapeCharacter(name, i, correctName, progressData);
                    }
                    else
                    {
                        this.ProcessInvalidCharacter(name, i, correctName, progressData);
                    }
                }
            }

            // check an acronym with length of 3 or more
            if (progressData.UpperLettersSequence >= ShortestUnallowedAcronymLength)
            {
                // A run that reaches the end is looked up whole; "GetURL" looks up "URL" and, if
                // it is not allowed, fails and is corrected to "GetUrl".
                CheckForAllowedAcronym(progressData, name, correctName, endIndex, progressData.UpperLettersSequence, allowedAcronyms);
            }

            // A capitalised letter after a separator, any dropped character, or any unresolved
            // long abbreviation makes the name fail.
            return progressData.IsRuleObeyed
                && !progressData.ContainsUnallowedCharacters
                && progressData.CountOfLongAbbreviations == 0;
        }

        /// <summary>
        /// Takes the first length letters of the run ending before currentIndex and looks them up
        /// in the allowed list. On a match it upper-cases the last length characters of the
        /// corrected name, undoing the lowering from ProcessUpperLetter, and cancels one counted
        /// abbreviation.
        /// </summary>
        private void CheckForAllowedAcronym(AnalysisProgressData progressData, string name, StringBuilder correctName,
            int currentIndex, int length, IEnumerable<string> allowedAcronyms)
        {
            string acronym = name.Substring(currentIndex - progressData.UpperLettersSequence, length);
            if (allowedAcronyms.Contains(acronym))
            {
                //change corret name's letters to upper case
                for (int j = correctName.Length - 1; j >= correctName.Length - length; j--)
                {
                    correctName[j] = char.ToUpper(correctName[j]);
                }
                //and decrease counter of long abbreviations
                progressData.CountOfLongAbbreviations--; 
            }
        }

        /// <summary>
        /// The first two letters of a run keep their case. At the third letter of a run that began
        /// with a real upper-case letter, the second letter is lowered and one abbreviation is
        /// counted. From then on each letter is written in lower case, so "HTML" is written "Htm"
        /// and then "Html".
        /// </summary>
        private void ProcessUpperLetter(AnalysisProgressData progressData, string name, int index, StringBuilder correctName)
        {
            progressData.UpperLettersSequence++;
            
            if (progressData.UpperLettersSequence == 1)
            {
                progressData.IsFirstUpperPartOfSequence = true;
            }

            // if sequance is less than 3 keep the letter as it is
            if (progressData.UpperLettersSequence < 3)
            {
                correctName.Append(name[index]);
            }

            if (progressData.UpperLettersSequence == 3 && progressData.IsFirstUpperPartOfSequence)
            {
                // if its the first match of 3 uppercase,
                // then we need to make the last uppercase of the sequance lowercase.
                correctName[correctName.Length - 1] = char.ToLower(correctName[correctName.Length - 1]);
                progressData.CountOfLongAbbreviations++;
            }
			// if sequance is 3 or more always use toLower
            if (progressData.UpperLettersSequence >= 3)
            {
                correctName.Append(char.ToLower(name[index]));
            }
            progressData.NextToUpper = false;
            progressData.PreviousIsUnderscore = false;
            progressData.PreviousIsDot = false;
        }

        /// <summary>
        /// A lower-case letter ends the run. For a run of exactly 3, as in "IOStream", "Ios" is
        /// turned back into "IOS" before 't' and the abbreviation is cancelled. For longer runs
        /// only the last letter is restored as the start of the next word, and the abbreviation
        /// stays counted; "HTMLParser" becomes "HtmlParser".
        /// </summary>
        private void ProcessLowerLetter(AnalysisProgressData progressData, string name, int index, StringBuilder correctName)
        {
            // This letter follows a separator and should have been upper case; it also starts a
            // new run of one.
            if (progressData.NextToUpper)
            {
                // after a separator we need to uppercase the letter
                correctName.Append(char.ToUpper(name[index]));
                progressData.UpperLettersSequence += 1;

                progressData.IsFirstUpperPartOfSequence = false;
                progressData.IsRuleObeyed = false;
                progressData.NextToUpper = false;
            }
            else
            {
                // a lower letter ends the upper case sequance
                if (progressData.UpperLettersSequence == 3)
                {
                    //make the two uppercase sequanced chars to upper
                    correctName[correctName.Length - 2] = char.ToUpper(correctName[correctName.Length - 2]);
                    correctName[correctName.Length - 1] = char.ToUpper(correctName[correctName.Length - 1]);

                    correctName.Append(name[index]);
                    // if sequance is 3 and also the next is letter then we decrease abriv.
                    progressData.CountOfLongAbbreviations--;
                    
                    progressData.UpperLettersSequence = 0;
                }
                else if (progressData.UpperLettersSequence > 3)
                {
                    correctName[correctName.Length - 1] = char.ToUpper(correctName[correctName.Length - 1]);     
                    correctName.Append(name[index]);
                    progressData.UpperLettersSequence = 0;
                }
                else
                {
                    correctName.Append(name[index]);
                    progressData.UpperLettersSequence = 0;
                }
                progressData.PreviousIsUnderscore = false;
                progressData.PreviousIsDot = false;
            }
        }

        /// <summary>
        /// When the current character is a dot right after an accepted underscore, it is left out.
        /// A kept dot requires the next letter to start a word.
        /// </summary>
        private void ProcessDigitOrDot(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            bool previousWasDot = name[i] == '.';

            if (progressData.PreviousIsUnderscore && previousWasDot)
            {
                return;
            }

            correctName.Append(name[i]);
            progressData.UpperLettersSequence = 0;
            progressData.PreviousIsUnderscore = false;
            if (!previousWasDot)
            {
                return;
            }

            progressData.PreviousIsDot = true;
            progressData.NextToUpper = true;
        }

        /// <summary>
        /// Keeps one underscore and requires the next letter to be upper case. PreviousIsUnderscore
        /// sends a second underscore to the invalid-character case, so "a__B" is corrected to "a_B"
        /// and fails.
        /// </summary>
        private void ProcessUnderscore(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.NextToUpper = true;
            progressData.UpperLettersSequence = 0;
            progressData.PreviousIsUnderscore = true;
            progressData.PreviousIsDot = false;
        }

        private void ProcessLastCharAsEscapeChar(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            // needed when match something like name[ as an outcome name_
            progressData.PreviousIsUnderscore = false;
            progressData.PreviousIsDot = false;
        }

        /// <summary>
        /// Opens a bracketed segment after a dot; its closing character becomes the one accepted
        /// before the next dot or at the end.
        /// </summary>
        private void ProcessEscapeCharacterAfterDot(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.NextToUpper = true;
            progressData.UpperLettersSequence = 0;
            progressData.PreviousIsUnderscore = false;
            progressData.PreviousIsDot = false;
            progressData.ClosingEscapeCharacterInNamespace = this.GetClosingEscapeCharacter(name[i]);
        }

        private void ProcessClosingEscapeCharacter(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            correctName.Append(name[i]);
            progressData.NextToUpper = true;
            progressData.UpperLettersSequence = 0;
            progressData.PreviousIsUnderscore = false;
            progressData.PreviousIsDot = false;
            // Storing '\n' means a later ']' is no longer taken as a closing character.
            progressData.ClosingEscapeCharacterInNamespace = '\n';
        }

        /// <summary>
        /// The character is left out of the corrected name, except "._" followed by a digit, which
        /// is kept and not counted as unallowed. An underscore that is the last character of the
        /// name, right after a dot, also removes the written dot. In every case the next lower-case
        /// letter is capitalised.
        /// </summary>
        private void ProcessInvalidCharacter(string name, int i, StringBuilder correctName, AnalysisProgressData progressData)
        {
            bool isLastCharUnderscoreWithSpecialCase = false;
            // An underscore right after a dot and followed by a digit
            // is marked as correct.
            if (i + 1 < name.Length)
            {
                isLastCharUnderscoreWithSpecialCase = progressData.PreviousIsDot && name[i] == '_' && char.IsDigit(name[i + 1]);
                if (isLastCharUnderscoreWithSpecialCase)
                {
                    correctName.Append(name[i]);
                    progressData.PreviousIsDot = false;
                }
            }
            else if (progressData.PreviousIsDot && name[i] == '_')
            {
                correctName.Remove(correctName.Length - 1, 1);
            }

            // Once set, the flag stays set, so a later special case cannot clear an earlier
            // dropped character.
            if (!progressData.ContainsUnallowedCharacters)
            {
                progressData.ContainsUnallowedCharacters = !isLastCharUnderscoreWithSpecialCase;
            }
            progressData.NextToUpper = true;
            progressData.UpperLettersSequence = 0;
        }

        /// <summary>
        /// A closing character counts only where a segment may end: right before a dot or as the
        /// last character of the body.
        /// </summary>
        private bool IsValidClosingEscapeCharacterInNamespace(string name, int currentIndex, 
            int endIndex, AnalysisProgressData progressData)
        {
            if (name[currentIndex] == progressData.ClosingEscapeCharacterInNamespace)
            {
                bool isNextCharDot = currentIndex < endIndex - 1 && name[currentIndex + 1] == '.';
                bool isLastCharClosingEscapeCharacter = currentIndex == endIndex - 1;

                return isNextCharDot || isLastCharClosingEscapeCharacter;
            }

            return false;
        }
    }
}
