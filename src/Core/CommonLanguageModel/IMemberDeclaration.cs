namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of a member of a type.
    /// </summary>
    public interface IMemberDeclaration : IDeclaration
    {
        IIdentifier Identifier { get; }

        bool IsStatic();

        bool IsPublic();

        bool IsProtected();

        bool IsInternal();

        bool IsPrivate();

        bool IsVisibleTo(IConstruct location);

        /// <summary>
        /// The type of the member (a method's return type).
        /// </summary>
        IType MemberType();

        IType BoolTypeAtThisLocation();

        IType VoidTypeAtThisLocation();
    }
}
