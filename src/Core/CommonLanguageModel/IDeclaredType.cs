using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A type declared by a class, struct, interface, enum or delegate.
    /// </summary>
    public interface IDeclaredType : IType
    {
        /// <summary>
        /// The type with its own type parameters as its type arguments.
        /// </summary>
        IDeclaredType WithCanonicTypeArguments { get; }

        IEnumerable<IType> TypeArguments { get; }
    }
}
