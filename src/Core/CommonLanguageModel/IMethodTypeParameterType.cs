using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A type parameter of a method, as a type.
    /// </summary>
    public interface IMethodTypeParameterType : IType
    {
        /// <summary>
        /// The types that its where clause names.
        /// </summary>
        IEnumerable<IType> ConstraintTypes { get; }
    }
}
