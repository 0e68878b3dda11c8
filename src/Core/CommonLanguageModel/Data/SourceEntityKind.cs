namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// What a source entity is.
    /// </summary>
    public enum SourceEntityKind
    {
        Namespace,
        Project,
        Method,
        Property,
    }
}
