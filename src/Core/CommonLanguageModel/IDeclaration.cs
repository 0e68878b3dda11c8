namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of a type or of a member of a type.
    /// </summary>
    public interface IDeclaration : IConstruct
    {
        /// <summary>
        /// The declaration of the type that holds this one; a construct that does not exist for a top-level type.
        /// </summary>
        IClassDeclaration EnclosingClass { get; }
    }
}
