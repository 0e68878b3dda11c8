namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A parameter of a method or lambda.
    /// </summary>
    public interface IParameter : IConstruct
    {
        bool IsRef { get; set; }

        bool IsOut { get; }

        ITypeName TypeName { get; }

        IType Type { get; }

        IIdentifier Identifier { get; set; }
    }
}
