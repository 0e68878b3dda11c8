namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A throw statement.
    /// </summary>
    public interface IThrowStatement : IStatement
    {
        /// <summary>
        /// What is thrown; a construct that does not exist for a rethrow.
        /// </summary>
        IExpression Expression { get; }
    }
}
