/*
 * Variant of the camelCase rule in which single underscores separate words, as in
 * camel_Underscore. A letter right after an underscore must be upper case. Only SupportsUnderscore
 * differs from the parent.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.NamingConventions
{
    [Export(typeof(INamingConventionRuleDefinition))]
    [Export(typeof(IEngineModule))]
    public class CamelCaseUnderscoreRule : CamelCaseRule
    {
        public override string RuleIdentifier
        {
            get
            {
                return "CamelCaseUnderscore";
            }
        }

        public override string Text
        {
            get
            {
                return "camel_Underscore";
            }
        }

        protected override bool SupportsUnderscore
        {
            get { return true; }
        }
    }
}
