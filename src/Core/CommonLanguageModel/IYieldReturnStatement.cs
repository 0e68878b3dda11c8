namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A yield return statement.
    /// </summary>
    public interface IYieldReturnStatement : IStatement
    {
        IExpression Expression { get; }
    }
}
