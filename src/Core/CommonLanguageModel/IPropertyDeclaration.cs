/*
 * Adds to a member declaration what a property exposes: its written type name, its accessors, and
 * whether it implements an interface member explicitly and through which interface.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of a property.
    /// </summary>
    public interface IPropertyDeclaration : IMemberDeclaration
    {
        ITypeName TypeName { get; }

        IEnumerable<IAccessor> Accessors { get; }

        IAccessor Getter();

        bool IsExplicitInterfaceImplementation { get; }

        ITypeName ImplementedInterface { get; }
    }
}
