namespace Telerik.JustCode.CodeTemplates.Options
{
    /// <summary>
    /// The priority a code template is given among the templates of its language.
    /// </summary>
    public enum TemplatePriorities
    {
        Low,
        Medium,
        High
    }
}
