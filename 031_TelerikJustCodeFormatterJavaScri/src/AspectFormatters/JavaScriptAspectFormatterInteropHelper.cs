/*
 * Adapts a JavaScriptCodeSegmentFormatter to the IFormatterHelper interface used by the generic
 * aspect formatters. Wrap, unwrap and empty-line requests are forwarded to that formatter together
 * with the operation context's Ast and ModificationsMaintainer.
 */
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters
{
    internal class JavaScriptAspectFormatterInteropHelper : IFormatterHelper<JavaScriptCodeStyleSettings>
    {
        private readonly JavaScriptCodeSegmentFormatter formatter;

        public JavaScriptAspectFormatterInteropHelper(JavaScriptCodeSegmentFormatter formatter)
        {
            this.formatter = formatter;
        }

        public void TryUnWrapLine(int line, int destinationLine, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool insertSpaceAfterUnWrap)
        {
        }
        /// <summary>
        /// Returns the result of EnsureWrapIfNot unchanged to the aspect formatter.
        /// </summary>
        public bool WrapNodes(Node node1, Node node2, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.formatter.EnsureWrapIfNot(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2);
        }
        public void UnwrapNodes(Node node1, Node node2, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            this.formatter.EnsureUnwrap(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2);
        }
        public void AddEmptyLines(Node node1, Node node2, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, uint linesCount)
        {
            this.formatter.EnsureAtLeastNEmptyRowsBetweenNodes(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2, (int)linesCount);
        }

        /// <summary>
        /// Narrows the formatter's indentation size to ushort. Values above short.MaxValue (32767)
        /// become 4, so 40000 yields 4 while 2 stays 2.
        /// </summary>
        public ushort IndentationSize
        {
            get 
            {
                if (this.formatter.IndentationSize > short.MaxValue)
                {
                    return 4;
                }

                return (ushort)this.formatter.IndentationSize;
            }
        }
    }
}
