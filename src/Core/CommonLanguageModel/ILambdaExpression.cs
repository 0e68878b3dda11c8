namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A lambda expression; its type is the delegate type it is meant for.
    /// </summary>
    public interface ILambdaExpression : IExpression
    {
        new IType Type { get; set; }
    }
}
