/*
 * Checks the body of a name against PascalCase and writes a corrected version; the rule is
 * exported through MEF under both contracts. IsCaseCorrect copies an opening escape character and
 * a following dot, drops other leading symbols, and writes the first letter in upper case. It
 * passes the remainder to the shared scanner in PascalCamelCaseBase, which finishes the corrected
 * name.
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
    public class PascalCaseRule : PascalCamelCaseBase
    {
        #region Implementations

        public override string RuleIdentifier
        {
            get
            {
                return "PascalCase";
            }
        }

        public override string Text
        {
            get
            {
                return "PascalCase";
            }
        }

        protected override bool SupportsUnderscore
        {
            get { return false; }
        }

        protected override bool IsCaseCorrect(string name, int startIndex, int endIndex, StringBuilder correctName, IEnumerable<string> allowedAcronyms)
        {
            bool isUpperCase = true;
            bool isFirstFoundLetter = true;  // This variable saves if the first found letter was upper case.

            char closingEscapeCharacter = '\0';

            if (IsOpeningEscapeCharacter(name[startIndex]))
            {
                correctName.Append(name[startIndex]);
                closingEscapeCharacter = this.GetClosingEscapeCharacter(name[startIndex]);
                startIndex++;
            }

            // A dot is copied here only when a prefix or an escape character came before it.
            if (startIndex > 0 && startIndex < endIndex && name[startIndex] == '.')
            {
                correctName.Append(name[startIndex]);
                startIndex++;
            }

            int skipStart = startIndex;

            //This is used to skip the special characters in the name
            while (startIndex < endIndex && (!Char.IsLetterOrDigit(name[startIndex])))
            {
                startIndex++;

                // Skipped symbols are not written and fail the name; "_Value" is corrected to
                // "Value".
                isUpperCase = false;
            }

            //If whole string is escape character or dot then return string.
            if (startIndex == endIndex)
            {
                // A body made only of symbols is copied back and counts as correct.
                correctName.Append(name.Substring(skipStart, endIndex - skipStart));

                return true;
            }

            // A lower-case first letter is capitalised and fails the name, so "value" gives
            // "Value". A digit is kept and also fails, but the scanner still starts with an
            // upper-case run of one.
            if (Char.IsUpper(name[startIndex]))
            {
                correctName.Append(name[startIndex]);
            }
            else if (Char.IsLetter(name[startIndex]))
            {
                correctName.Append(char.ToUpper(name[startIndex]));
                isUpperCase = false;
                isFirstFoundLetter = false;
            }
            else
            {
                correctName.Append(name[startIndex]);
                isUpperCase = false;
            }

            // Runs even when the result is already false, because it writes the rest of the
            // corrected name.
            bool containsOnlyPC = VerifyPascalOrCamelCaseSkippingFirstChar(name, startIndex + 1, endIndex, correctName, closingEscapeCharacter, isFirstFoundLetter, allowedAcronyms);

            return isUpperCase ? containsOnlyPC : false;
        }
        #endregion
    }
}
