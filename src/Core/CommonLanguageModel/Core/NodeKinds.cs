using System;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// What a language frontend tells the SyntaxTree about a node besides its tag.
    /// </summary>
    [Flags]
    public enum NodeKinds
    {
        None = 0,

        /// <summary>
        /// An optional part that is absent from the text; it has no position.
        /// </summary>
        Synthetic = 1,

        /// <summary>
        /// A braced body ({...}) of a type, namespace, method, accessor list or statement.
        /// </summary>
        Block = 2,

        Literal = 4,

        DocComment = 8,

        Keyword = 16,

        /// <summary>
        /// A statement, a block among them.
        /// </summary>
        Statement = 32,
    }
}
