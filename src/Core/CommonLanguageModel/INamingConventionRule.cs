using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A naming rule that checks a name and proposes the corrected one.
    /// </summary>
    public interface INamingConventionRule
    {
        string RuleIdentifier { get; }

        NamingRuleAnalysisResult Verify(string name, string prefix, string suffix);

        NamingRuleAnalysisResult Verify(string name, string prefix, string suffix, IEnumerable<string> allowedAcronyms);
    }
}
