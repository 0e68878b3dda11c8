using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.NamingConventions
{
    /// <summary>
    /// Represents the UPPERCASE_UNDERSCORE naming convention rule.
    /// </summary>
    [Export(typeof(IEngineModule))]
    [Export(typeof(INamingConventionRuleDefinition))]
    public class UpperCaseUnderscoreRule : UpperLowerUnderscoreBase
    {
        /// <summary>
        /// Gets the rule identifier string constant.
        /// </summary>
        public override string RuleIdentifier 
        {
            get 
            {
                return "UpperCaseUnderscore";
            }
        }

        /// <summary>
        /// Gets the text representation of the naming convention rule.
        /// </summary>
        public override string Text
        {
            get 
            {
                return "UPPER_UNDERSCORE";
            }
        }

        protected override bool IsLowerCase
        {
            get { return false; }
        }
    }
}
