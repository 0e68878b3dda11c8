namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A call of a method, or the access of a property or field when it has no arguments.
    /// </summary>
    public interface IMethodInvocation : IExpression
    {    }
}
