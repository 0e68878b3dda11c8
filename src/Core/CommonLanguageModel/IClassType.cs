using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A class, struct or interface type.
    /// </summary>
    public interface IClassType : IDeclaredType
    {
        /// <summary>
        /// The members of the type and of its super types, each with the type that declares it.
        /// </summary>
        IEnumerable<KeyValuePair<IMemberDeclaration, IClassType>> AllMembers { get; }

        IEnumerable<IClassType> AllSuperTypesIncludingThis { get; }

        IClassDeclaration PrimaryClassDeclaration { get; }

        /// <summary>
        /// The type with the type parameters of this type's declaration replaced by this type's type arguments.
        /// </summary>
        IType ReplaceParameterTypesIn(IType type);
    }
}
