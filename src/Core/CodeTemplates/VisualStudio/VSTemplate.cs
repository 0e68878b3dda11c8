namespace Telerik.JustCode.CodeTemplates.VisualStudio
{
    /// <summary>
    /// The IDE's template description that a file template is created as.
    /// </summary>
    public static class VSTemplate
    {
        /// <summary>
        /// The kind of IDE template: a template of a single project item.
        /// </summary>
        public enum TemplateSubType
        {
            Item
        }
    }
}
