namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A statement.
    /// </summary>
    public interface IStatement : IConstruct
    {
        /// <summary>
        /// The statement that holds this one (a block, an if...).
        /// </summary>
        IStatement ParentStatement { get; }
    }
}
