using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Xml
{
    internal partial class XmlCodeSegmentFormatter
    {
        private readonly Model model;
        protected readonly XmlCodeFormatter formatter;

        protected internal XmlCodeSegmentFormatter(Model model, XmlCodeFormatter formatter)
        {
            this.model = model;
            this.formatter = formatter;
        }

        public XmlBasedLanguagesCodeStyleSettings CurrentSettings { get { return this.formatter.CurrentSettings; } }
        protected internal int IndentationSize { get { return this.formatter.IndentationSize; } }

        public virtual void Format(SyntaxTree ast, FormatModificationsMaintainer modificationsMaintainer, Node node)
        {
        }

        public virtual void NewLine(SyntaxTree ast, FormatModificationsMaintainer modificationsMaintainer, Node node)
        {
        }

        public virtual void Learn(SyntaxTree ast, FormatModificationsMaintainer modificationsMaintainer, Node node, IDictionary<int, int> lineIndentations)
        {
        }

        /// <summary>
        /// Ensures that the two nodes are on different lines. If the two nodes are on the same line - inserts New Line between
        /// them.
        /// </summary>
        /// <param name="ast">Abstract Syntax Tree of the current parsed document</param>
        /// <param name="modificationsMaintainer">The FormatModificationsMaintainer of the current document</param>
        /// <param name="node1">Left hand operand that will be used in the comparison.</param>
        /// <param name="node2">Right hand operand that will be used in the comparison.</param>
        /// <returns>True if there isAN ACTION PERFORMED ON THE AST</returns>
        internal bool EnsureWrap(SyntaxTree ast, FormatModificationsMaintainer modificationsMaintainer, Node node1, Node node2)
        {
            var end = modificationsMaintainer.GetEndLocation(ast, node1);
            var start = modificationsMaintainer.GetStartLocation(ast, node2);
            if (end.Line == start.Line)
            {
                modificationsMaintainer.ReplaceText(end, start, Environment.NewLine);
                this.formatter.AddLines(end.Line, 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// If the two nodes are on the same line - no actions will be performed. If the two nodes are on separate lines -
        /// the space between the nodes WILL be replaced.
        /// </summary>
        /// <param name="ast">Abstract Syntax Tree of the current parsed document</param>
        /// <param name="modificationsMaintainer">The FormatModificationsMaintainer of the current document</param>
        /// <param name="node1">Left hand operand that will be used in the comparison.</param>
        /// <param name="node2">Right hand operand that will be used in the comparison.</param>
        /// <returns>True if the two nodes are on separate lines and there IS AN ACTION PERFORMED ON THE AST to bring them on the same line</returns>
        internal bool EnsureUnwrap(SyntaxTree ast, FormatModificationsMaintainer modificationsMaintainer, Node node1, Node node2)
        {
            if (!ast.IsSyntheticNode(node1) && !ast.IsSyntheticNode(node2))
            {
                var end = modificationsMaintainer.GetEndLocation(ast, node1);
                var start = modificationsMaintainer.GetStartLocation(ast, node2);
                if (end.Line != start.Line)
                {
                    modificationsMaintainer.ReplaceText(end, start, " ");
                    this.formatter.AddLines(end.Line, -(start.Line - end.Line));
                    return true;
                }
            }

            return false;
        }

        public void EnsureNodeOnNewLine(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, bool? placeNodeOnNewLine, bool? isNodeOnSameLine, bool shouldPutSpaceWhenUnwrap)
        {
            if (placeNodeOnNewLine.HasValue && isNodeOnSameLine.HasValue)
            {
                if (placeNodeOnNewLine.Value)// place on new line
                {
                    if (isNodeOnSameLine.Value)
                    {
                        var previousNodeWithData = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(node, this.formatter.FormatOperationContext);
                        if (previousNodeWithData != Node.None)
                        {
                            var codeSpanBetween = XmlAspectFormatterInteropHelper.GetWhiteSpaceCodeSpanBetweenNodes(previousNodeWithData, node, this.formatter.FormatOperationContext);
                            if (codeSpanBetween != CodeSpan.None)
                            {
                                maintainer.ReplaceText(codeSpanBetween.StartLocation, codeSpanBetween.EndLocation, Environment.NewLine);
                                this.formatter.AddLines(codeSpanBetween.StartLine, 1 - (codeSpanBetween.EndLine - codeSpanBetween.StartLine));
                            }
                        }
                    }
                }
                else
                {
                    // place on the same line
                    if (!isNodeOnSameLine.Value)
                    {
                        var previousNodeWithData = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(node, this.formatter.FormatOperationContext);
                        if (previousNodeWithData != Node.None)
                        {
                            var separatingString = shouldPutSpaceWhenUnwrap ? " " : string.Empty;
                            var codeSpanBetween = XmlAspectFormatterInteropHelper.GetWhiteSpaceCodeSpanBetweenNodes(previousNodeWithData, node, this.formatter.FormatOperationContext);
                            if (codeSpanBetween != CodeSpan.None)
                            {
                                maintainer.ReplaceText(codeSpanBetween.StartLocation, codeSpanBetween.EndLocation, separatingString);
                                this.formatter.AddLines(codeSpanBetween.StartLine, -(codeSpanBetween.EndLine - codeSpanBetween.StartLine));
                            }
                        }
                    }
                }
            }
        }
    }
}
