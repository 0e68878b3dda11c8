namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A yield break statement.
    /// </summary>
    public interface IYieldBreakStatement : IStatement
    {    }
}
