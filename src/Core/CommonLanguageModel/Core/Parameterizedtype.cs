/*
 * Wraps a constructed generic type so callers can reach its generic definition.
 */
using Microsoft.CodeAnalysis;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A generic classtype with its type arguments.
    /// </summary>
    public class Parameterizedtype : TypeEntity
    {
        internal Parameterizedtype(INamedTypeSymbol symbol, SemanticContext context)
            : base(symbol, context)
        {
        }

        public Classtype GetClasstype()
        {
            // OriginalDefinition drops the type arguments, so List<int> yields List<T>.
            return new Classtype(((INamedTypeSymbol)this.Symbol).OriginalDefinition, this.Context);
        }
    }
}
