/*
 * Variant of the PascalCase rule in which single underscores separate words, as in
 * Pascal_Underscore. A letter right after an underscore must be upper case. Only
 * SupportsUnderscore differs from the parent.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.NamingConventions
{
    [Export(typeof(IEngineModule))]
    [Export(typeof(INamingConventionRuleDefinition))]
    public class PascalCaseUnderscoreRule : PascalCaseRule
    {
        #region Implementations

        public override string RuleIdentifier
        {
            get
            {
                return "PascalCaseUnderscore";
            }
        }

        public override string Text
        {
            get
            {
                return "Pascal_Underscore";
            }
        }

        protected override bool SupportsUnderscore
        {
            get { return true; }
        }

        #endregion
    }
}
