namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// What the settings show of a naming rule: its identifier and its display text.
    /// </summary>
    public interface INamingConventionRuleDefinition
    {
        string RuleIdentifier { get; }

        string Text { get; }
    }
}
