using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB
{
    /// <summary>
    /// The part of the segment formatters' base that indents.
    /// </summary>
    internal abstract partial class VBCodeSegmentFormatter
    {
        /// <summary>
        /// Indents the lines of the node; the base indents the children that exist, each by its own formatter.
        /// </summary>
        public virtual void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            ast.ApplyActionToChildrenIfNotSynthetic(node, this.formatter.IndentNode);
        }
    }
}
