namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A type parameter of a method.
    /// </summary>
    public interface IMethodTypeParameter : IConstruct
    {
        IType Type { get; }
    }
}
