namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of a class, struct or interface.
    /// </summary>
    public interface IClassDeclaration : IDeclaration
    {
        IIdentifier Identifier { get; }
    }
}
