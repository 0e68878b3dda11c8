namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A comment to the end of its line.
    /// </summary>
    public interface ISingleLineComment : IConstruct
    {
        /// <summary>
        /// The text after the comment's opening mark.
        /// </summary>
        string Comment { get; }
    }
}
