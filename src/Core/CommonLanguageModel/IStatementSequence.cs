using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A run of statements of one block.
    /// </summary>
    public interface IStatementSequence : IStatement
    {
        IEnumerable<IStatement> ChildStatements { get; }

        /// <summary>
        /// The statements of type T in the sequence, nested ones included.
        /// </summary>
        IEnumerable<T> AllChildStatements<T>() where T : IStatement;
    }
}
