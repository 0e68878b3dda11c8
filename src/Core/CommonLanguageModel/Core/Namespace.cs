using Microsoft.CodeAnalysis;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A namespace; the global namespace has an empty name.
    /// </summary>
    public class Namespace : Entity
    {
        internal Namespace(INamespaceSymbol symbol, SemanticContext context)
            : base(symbol, context)
        {
        }
    }
}
