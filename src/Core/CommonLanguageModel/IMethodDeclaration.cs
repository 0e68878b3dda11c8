/*
 * Adds to a member declaration what a method's signature exposes: its written type name, its type
 * parameter and parameter lists, and any explicit interface implementation.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of a method.
    /// </summary>
    public interface IMethodDeclaration : IMemberDeclaration
    {
        ITypeName TypeName { get; }

        ITypeParameters TypeParameters { get; }

        IParameters Parameters { get; }

        bool IsExplicitInterfaceImplementation { get; }

        ITypeName ImplementedInterface { get; }
    }
}
