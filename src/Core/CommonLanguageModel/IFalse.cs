namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The literal false.
    /// </summary>
    public interface IFalse : IExpression
    {    }
}
