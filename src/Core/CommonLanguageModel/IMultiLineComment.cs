namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A delimited comment, which may span lines.
    /// </summary>
    public interface IMultiLineComment : IConstruct
    {
        /// <summary>
        /// The text between the comment's opening and closing marks.
        /// </summary>
        string Comment { get; }
    }
}
