using Microsoft.CodeAnalysis;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// An array type: its element type and its number of dimensions.
    /// </summary>
    public class Arraytype : TypeEntity
    {
        internal Arraytype(IArrayTypeSymbol symbol, SemanticContext context)
            : base(symbol, context)
        {
        }

        public TypeEntity GetElementtype()
        {
            return this.Context.GetType(((IArrayTypeSymbol)this.Symbol).ElementType);
        }

        public int GetDimension()
        {
            return ((IArrayTypeSymbol)this.Symbol).Rank;
        }
    }
}
