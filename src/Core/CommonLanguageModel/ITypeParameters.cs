using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The type parameter list of a method.
    /// </summary>
    public interface ITypeParameters : IConstruct
    {
        IEnumerable<IMethodTypeParameter> TypeParameters { get; }
    }
}
