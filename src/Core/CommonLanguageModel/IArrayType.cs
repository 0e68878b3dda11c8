namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// An array type.
    /// </summary>
    public interface IArrayType : IType
    {
        IType ElementType { get; }
    }
}
