/*
 * Selects the lower-case mode of the shared underscore scanner, so names must be lower-case words
 * joined by single underscores. Upper-case letters are lowered and get an underscore before them
 * when they follow a lower-case letter. The rule is exported through MEF under both contracts.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.NamingConventions
{
    [Export(typeof(INamingConventionRuleDefinition))]
    [Export(typeof(IEngineModule))]
    public class LowerCaseUnderscoreRule : UpperLowerUnderscoreBase
    {
        #region Implementations

        public override string RuleIdentifier
        {
            get
            {
                return "LowerCaseUnderscore";
            }
        }

        public override string Text
        {
            get
            {
                return "lower_underscore";
            }
        }

        protected override bool IsLowerCase
        {
            get { return true; }
        }

        #endregion
    }
}
