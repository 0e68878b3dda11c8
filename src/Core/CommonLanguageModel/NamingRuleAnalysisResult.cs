namespace Telerik.JustCode.CommonLanguageModel
{
    public class NamingRuleAnalysisResult
    {
        /// <summary>
        /// True when the name complies with the rule.
        /// </summary>
        public bool Matches { get; set; }

        public string CorrectName { get; set; }
    }
}
