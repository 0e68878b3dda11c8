namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// An expression.
    /// </summary>
    public interface IExpression : IConstruct
    {
        /// <summary>
        /// The type of the expression's value.
        /// </summary>
        IType Type { get; }
    }
}
