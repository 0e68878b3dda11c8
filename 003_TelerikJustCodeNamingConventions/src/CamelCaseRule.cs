/*
 * Checks the body of a name against camelCase and writes a corrected version. It is exported
 * through MEF under both contracts. IsCaseCorrect copies an opening escape character and a
 * following dot, drops other leading symbols, and writes the first letter in lower case. It then
 * hands the rest to the shared scanner in PascalCamelCaseBase, with underscores not allowed.
 * Afterwards it rereads the first written letter to decide whether an upper-case start is
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.NamingConventions
{
    [Export(typeof(INamingConventionRuleDefinition))]
    [Export(typeof(IEngineModule))]
    public class CamelCaseRule : PascalCamelCaseBase
    {
        #region Implementations

        public override string RuleIdentifier
        {
            get
            {
                return "CamelCase";
            }
        }

        public override string Text
        {
            get
            {
                return "camelCase";
            }
        }

        protected override bool SupportsUnderscore
        {
            get { return false; }
        }

        #region Obsoletes

        protected override bool IsCaseCorrect(string name, int startIndex, int endIndex, StringBuilder correctName)
        {
            return IsCaseCorrect(name, startIndex, endIndex, correctName, Enumerable.Empty<string>());
        }

        #endregion

        protected override bool IsCaseCorrect(string name, int startIndex, int endIndex, StringBuilder correctName, IEnumerable<string> allowedAcronyms)
        {
            bool isLowerCase = true; 
            bool isFirstFoundLetter = false;  // This variable saves if the first found letter was upper case.
            bool verifyRest = true;
            char closingEscapeCharacter = '\0';

            // Catch [ AND @ as an escape characters
            if (this.IsOpeningEscapeCharacter(name[startIndex]))
            {
                correctName.Append(name[startIndex]);
                closingEscapeCharacter = this.GetClosingEscapeCharacter(name[startIndex]);
                startIndex++;
            }

            // The startIndex > 0 test means a dot is copied here only when a prefix or an escape
            // character came before it.
            if (startIndex > 0 && startIndex < endIndex && name[startIndex] == '.')
            {
                correctName.Append(name[startIndex]);
                startIndex++;
            }

            int skipStart = startIndex;

            // This is used to skip the special characters in the name
            while (startIndex < endIndex && (!char.IsLetterOrDigit(name[startIndex])))
            {
                startIndex++;

                // Skipped symbols are not written and make the name fail; for example "_value" is
                // corrected to "value".
                isLowerCase = false;
            }

            // If whole string is escape character or dot then return string.
            if (startIndex == endIndex)
            {
                // A body made only of symbols is copied back unchanged and counts as correct, even
                // though isLowerCase was cleared.
                correctName.Append(name.Substring(skipStart, endIndex - skipStart));
                return true;
            }

            int oldCorrectNameLength = correctName.Length; // save the length before appending something to the correctName

            if (char.IsLower(name[startIndex]))
            {
                correctName.Append(name[startIndex]);
            }
            else if (Char.IsLetter(name[startIndex]))
            {
                correctName.Append(char.ToLower(name[startIndex]));
                verifyRest = false;
                isFirstFoundLetter = true;
            }
            else
            {
                correctName.Append(name[startIndex]);
                isLowerCase = false;
            }

            // The scanner always runs, even when the result is already false, because it also
            // writes the rest of the corrected name. isFirstFoundLetter makes the scanner start
            // with an upper-case run of one.
            bool containsOnlyCC = this.VerifyPascalOrCamelCaseSkippingFirstChar(name, startIndex + 1, endIndex, correctName, closingEscapeCharacter, isFirstFoundLetter, allowedAcronyms);

            // An upper-case start is accepted only when the scanner turned the lowered letter back
            // to upper case. With "URL" allowed, a whole body "URL" is written "url", the closing
            // acronym check restores "URL", and the name matches. "Url" gives "url" and fails.
            if (isFirstFoundLetter)
            {
                verifyRest = Char.IsUpper(correctName[oldCorrectNameLength]);  // true only if the lowered first letter was upper cased again
            }

            return (isLowerCase && verifyRest) ? containsOnlyCC : false;
        }

        #endregion
    }
}
