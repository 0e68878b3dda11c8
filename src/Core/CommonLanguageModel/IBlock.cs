namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A block of statements in braces.
    /// </summary>
    public interface IBlock : IStatementSequence
    {    }
}
