namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A return statement.
    /// </summary>
    public interface IReturnStatement : IStatement
    {
        IExpression Expression { get; }
    }
}
