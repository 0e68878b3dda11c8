namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// How a span of code is colored. Oper and Operator are two callers' names for the same kind.
    /// </summary>
    public enum HighlightingKind
    {
        None,
        PlainText,
        Keyword,
        Identifier,
        TypeIdentifier,
        DelegateIdentifier,
        NamespaceIdentifier,
        Type,
        Operator,
        Oper = Operator,
        Separator,
        Literal,
        StringLiteral,
        Comment,
        DocComment,
        Preprocessor,
        Script,
        ReadUsage,
        WriteUsage,
        ReadWriteUsage,
        NonUsage,
    }
}
