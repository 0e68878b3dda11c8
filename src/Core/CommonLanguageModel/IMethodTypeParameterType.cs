namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A type parameter of a method, as a type.
    /// </summary>
    public interface IMethodTypeParameterType : IType
    {    }
}
