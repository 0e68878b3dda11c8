namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The kinds of entities of the code.
    /// </summary>
    public enum SourceEntityKind
    {
        Method,
        Property,
    }
}
