namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The literal true.
    /// </summary>
    public interface ITrue : IExpression
    {    }
}
