namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A string literal.
    /// </summary>
    public interface IStringLiteral : IExpression
    {
        /// <summary>
        /// The text between the quotes as written (escapes not resolved).
        /// </summary>
        string Content { get; }

        /// <summary>
        /// True for a verbatim literal (@"...").
        /// </summary>
        bool IsVerbatim { get; }
    }
}
