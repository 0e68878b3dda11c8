using Microsoft.CodeAnalysis;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A type: a classtype, a parameterized type (a generic type with its arguments), an array type
    /// or a type parameter.
    /// </summary>
    public class TypeEntity : Entity
    {
        internal TypeEntity(ITypeSymbol symbol, SemanticContext context)
            : base(symbol, context)
        {
        }

        internal TypeEntity(FileEntry script, ILanguage language)
            : base(script, language)
        {
        }

        public bool IsArraytype()
        {
            return this.Symbol is IArrayTypeSymbol;
        }
    }
}
