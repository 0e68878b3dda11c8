/*
 * String keys that name identifier casing styles, plus a Disabled option. Being const, their
 * values are compiled into callers. SentenceUnderscore carries the value "SentenceCaseUnderscore",
 * and that value is what matching code sees.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    public sealed class NamingRulesIdentifiers
    {
        public const string CamelCase = "CamelCase";
        
        public const string PascalCase = "PascalCase";
        
        public const string LowerCaseUnderscore = "LowerCaseUnderscore";

        public const string UpperCaseUnderscore = "UpperCaseUnderscore";

        public const string SentenceUnderscore = "SentenceCaseUnderscore";

        public const string PascalCaseUnderscore = "PascalCaseUnderscore";

        public const string CamelCaseUnderscore = "CamelCaseUnderscore";

        public const string Disabled = "Disabled";
    }
}
