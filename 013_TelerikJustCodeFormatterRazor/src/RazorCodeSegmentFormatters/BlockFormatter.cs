/*
 * Formats and indents Razor brace blocks. Structural questions go to BlockBracePositionProvider:
 * whether a node is a block, where its braces sit, which nodes begin and end the body, and how
 * much to indent. Newline placement of "@" nodes goes to BlockStatementNewLinesProvider. Format
 * wraps the open brace, the start of the body and the close brace onto new lines. Indent writes
 * line indentations for the same three parts into the IndentationsMaintainer, then runs the base
 * indenter. All methods read the tree, maintainers and settings from
 * formatter.FormatOperationContext rather than from their own ast and maintainer arguments.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectProviders.BracePositions;
using Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters {
    internal class BlockFormatter : RazorCodeSegmentFormatter {
        private readonly BlockStatementNewLinesProvider newLinesProvider;
        private readonly BlockBracePositionProvider bracePositionProvider;
        /// <summary>
        /// Built with this formatter so that its WrapNodes calls act for this segment formatter.
        /// </summary>
        private readonly RazorAspectFormatterInteropHelper formatterHelper;        

        public BlockFormatter(CommonLanguageModel.Core.Model model, RazorCodeFormatter formatter)
            : base(model, formatter) {
            newLinesProvider = new BlockStatementNewLinesProvider();
            bracePositionProvider = new BlockBracePositionProvider();
            formatterHelper = new RazorAspectFormatterInteropHelper(this);            
        }        

        /// <summary>
        /// The ast and maintainer arguments are not passed on; FormatBlock reads both from the
        /// formatter's operation context.
        /// </summary>
        public override void Format(CommonLanguageModel.Core.SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node) {
            FormatBlock(node);
        }

        public override void Indent(CommonLanguageModel.Core.SyntaxTree ast, FormatModificationsMaintainer maintainer,
                           Node node, System.Action<int, int, int> increaseIndentaionAtLine) {
            FormatOperationContext<RazorCodeStyleSettings> operationContext = formatter.FormatOperationContext;
            // Brace indentation is written only for blocks inside the indentation area. Other
            // nodes fall through to the base indenter unchanged.
            if (formatter.IsInIndentationArea(node) && bracePositionProvider.IsBlock(node, operationContext)) {
                var bracePosition = bracePositionProvider.GetOpenBracePosition(node, operationContext);
                // The open brace, body and close brace are each written as a separate line range
                // in this order. A later UpdateIndentation call on a shared line therefore runs
                // after the earlier one.
                if (bracePositionProvider.ShouldIndentOpenBrace(node, operationContext, bracePosition)) {
                    //only indent open brace here
                    IndentOpenBrace(node, bracePosition);
                }
                if (bracePositionProvider.ShouldIndentBody(node, operationContext)) {
                    IndentBody(node);
                }
                if (bracePositionProvider.ShouldIndentCloseBrace(node, operationContext, bracePosition)) {
                    IndentCloseBrace(node);
                }
            }
            // Runs for every node, block or not; increaseIndentaionAtLine is used only by the
            // base.
            base.Indent(ast, maintainer, node, increaseIndentaionAtLine);
        }

        /// <summary>
        /// For each "@" element, three answers are gathered and passed to EnsureNodeOnNewLine.
        /// Placement can be null when no construct matches, and same-line spacing is always true.
        /// </summary>
        public override void NewLine(Node node, CommonLanguageModel.Core.SyntaxTree ast, FormatModificationsMaintainer maintainer) {
            var newlineElements = newLinesProvider.GetNewLineElements(node, formatter.FormatOperationContext);
            foreach (var newlineElement in newlineElements) {
                bool? placeNodeOnNewLine = newLinesProvider.ShouldPlaceNodeOnNewLine(newlineElement, formatter.FormatOperationContext);
                bool? isOnTheSameLine = newLinesProvider.IsNodeOnTheSameLine(newlineElement, formatter.FormatOperationContext);
                bool spaceNodeOnSameLine = newLinesProvider.ShouldSpaceNodeOnSameLine(newlineElement, formatter.FormatOperationContext);
                EnsureNodeOnNewLine(formatter.FormatOperationContext.Ast,
                                    formatter.FormatOperationContext.ModificationsMaintainer,
                                    newlineElement,
                                    placeNodeOnNewLine,
                                    isOnTheSameLine,
                                    spaceNodeOnSameLine);
            }
        }

        /// <summary>
        /// The three wraps are independent. Each runs only when its own node lies in the
        /// formatter's code spans and the provider allows it, so a brace outside the spans stays in
        /// place even when the rest of the block is wrapped.
        /// </summary>
        private void FormatBlock(Node node) {
            FormatOperationContext<RazorCodeStyleSettings> operationContext = formatter.FormatOperationContext;
            if (bracePositionProvider.IsBlock(node, operationContext)) {
                if (formatter.IsNodeInCodeSpans(bracePositionProvider.GetOpenBraceNode(node, operationContext)) &&
                    bracePositionProvider.ShouldFormatOpenBrace(node, operationContext)) {
                    FormatOpenBraceOnNewLine(node);
                }

                if (formatter.IsNodeInCodeSpans(bracePositionProvider.GetFirstNodeAfterOpenBraceNode(node, operationContext)) &&
                    bracePositionProvider.ShouldFormatBody(node, operationContext)) {
                    FormatBodyOnNewLine(node);
                }

                if (formatter.IsNodeInCodeSpans(bracePositionProvider.GetCloseBraceNode(node, operationContext)) &&
                    bracePositionProvider.ShouldFormatCloseBrace(node, operationContext, bracePositionProvider.GetCloseBracePosition(node, operationContext))) {
                    FormatCloseBraceOnNewLine(node);
                }
            }
        }

        /// <summary>
        /// Wraps between the open brace and the node the provider gives for its position. Nothing
        /// happens if either node is missing.
        /// </summary>
        private void FormatOpenBraceOnNewLine(Node segmentNode) {
            Node openBraceNode = bracePositionProvider.GetOpenBraceNode(segmentNode, formatter.FormatOperationContext);
            Node nodeForOpenBracePosition = bracePositionProvider.GetNodeForOpenBracePosition(openBraceNode, formatter.FormatOperationContext);
            if (nodeForOpenBracePosition != Node.None && openBraceNode != Node.None) {
                formatterHelper.WrapNodes(nodeForOpenBracePosition, openBraceNode, formatter.FormatOperationContext);
            }
        }

        /// <summary>
        /// Puts the close brace on its own line after the last body node. Nothing happens for a
        /// block with no close brace or an empty body.
        /// </summary>
        private void FormatCloseBraceOnNewLine(Node segmentNode) {
            Node closeBraceNode = bracePositionProvider.GetCloseBraceNode(segmentNode, formatter.FormatOperationContext);
            Node lastNodeBeforeCloseBrace = bracePositionProvider.GetLastNodeBeforeCloseBraceNode(segmentNode, formatter.FormatOperationContext);
            if (closeBraceNode != Node.None && lastNodeBeforeCloseBrace != Node.None) {
                formatterHelper.WrapNodes(lastNodeBeforeCloseBrace, closeBraceNode, formatter.FormatOperationContext);
            }
        }

        /// <summary>
        /// The body is wrapped after the "real" open brace node rather than GetOpenBraceNode. When
        /// the first node after the brace is the close brace, as in "{}", the body wrap is skipped
        /// and the close brace is left to FormatCloseBraceOnNewLine.
        /// </summary>
        private void FormatBodyOnNewLine(Node segmentNode) {
            Node realOpenBraceNode = bracePositionProvider.GetRealOpenBraceNode(segmentNode, formatter.FormatOperationContext);
            Node closeBraceNode = bracePositionProvider.GetCloseBraceNode(segmentNode, formatter.FormatOperationContext);

            Node firstNodeAfterOpenBraceNode = bracePositionProvider.GetFirstNodeAfterOpenBraceNode(segmentNode, formatter.FormatOperationContext);
            if (realOpenBraceNode != Node.None && firstNodeAfterOpenBraceNode != Node.None && closeBraceNode != firstNodeAfterOpenBraceNode) {                
                formatterHelper.WrapNodes(realOpenBraceNode, firstNodeAfterOpenBraceNode, formatter.FormatOperationContext);
            }
        }

        /// <summary>
        /// Writes a single-line range, from the brace's start line to the same line, with the size
        /// the provider computes for the given brace position.
        /// </summary>
        private void IndentOpenBrace(Node segmentNode, BracePosition bracePosition) {
            FormatOperationContext<RazorCodeStyleSettings> operationContext = formatter.FormatOperationContext;
            Node openBraceNode = bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            if (openBraceNode == Node.None) {
                return;
            }
            int startLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, openBraceNode);
            int braceIndentationSize = bracePositionProvider.GetBraceIndentationSize(openBraceNode, segmentNode, operationContext, bracePosition, (ushort) IndentationSize);
            operationContext.IndentationsMaintainer.UpdateIndentation(startLine, startLine, braceIndentationSize);
        }

        /// <summary>
        /// Same as IndentOpenBrace but for the close brace. It uses the close brace position, which
        /// can differ from the open brace's.
        /// </summary>
        private void IndentCloseBrace(Node segmentNode) {
            FormatOperationContext<RazorCodeStyleSettings> operationContext = formatter.FormatOperationContext;
            BracePosition closeBracePosition = bracePositionProvider.GetCloseBracePosition(segmentNode, operationContext);
            Node closeBraceNode = bracePositionProvider.GetCloseBraceNode(segmentNode, operationContext);
            if (closeBraceNode == Node.None) {
                return;
            }
            int startLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, closeBraceNode);            
            int braceIndentationSize = bracePositionProvider.GetBraceIndentationSize(closeBraceNode, segmentNode, operationContext, closeBracePosition, (ushort)IndentationSize);
            operationContext.IndentationsMaintainer.UpdateIndentation(startLine, startLine, braceIndentationSize);
        }

        /// <summary>
        /// Indents the body lines between the braces. The range is narrowed so that lines holding
        /// only a brace keep the indentation that IndentOpenBrace and IndentCloseBrace give them.
        /// </summary>
        private void IndentBody(Node segmentNode) {
            FormatOperationContext<RazorCodeStyleSettings> operationContext = formatter.FormatOperationContext;
            Node firstNodeAfterOpenBrace = bracePositionProvider.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            Node lastNodeBeforeCloseBrace = bracePositionProvider.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);

            if (firstNodeAfterOpenBrace == Node.None || lastNodeBeforeCloseBrace == Node.None) {
                return;
            }

            int firstNodeAfterOpenBraceStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, firstNodeAfterOpenBrace);
            int lastNodeBeforeCloseBraceEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, lastNodeBeforeCloseBrace);
            string trimmedLeftFirstNodeAfterOpenBraceContent = RazorAspectFormatterInteropHelper.GetTrimmedNodeContent(operationContext.Ast, operationContext.ModificationsMaintainer, firstNodeAfterOpenBrace, TrimOptions.TrimLeft);
            if (trimmedLeftFirstNodeAfterOpenBraceContent.StartsWith("\n") || trimmedLeftFirstNodeAfterOpenBraceContent.StartsWith("\r\n")) {
                firstNodeAfterOpenBraceStartLine++;
            }
            string trimmedRightlastNodeBeforeCloseBraceContent = RazorAspectFormatterInteropHelper.GetTrimmedNodeContent(operationContext.Ast, operationContext.ModificationsMaintainer, lastNodeBeforeCloseBrace, TrimOptions.TrimRight);
            if (trimmedRightlastNodeBeforeCloseBraceContent.EndsWith("\n")) {
                lastNodeBeforeCloseBraceEndLine--;
            }

            BracePosition openBracePosition = bracePositionProvider.GetOpenBracePosition(segmentNode, operationContext);
            // The body size depends on the open brace position, not the close brace position.
            int bodyIndentationSize = bracePositionProvider.GetBodyIndentationSize(segmentNode, operationContext, openBracePosition, (ushort)IndentationSize);
            operationContext.IndentationsMaintainer.UpdateIndentation(firstNodeAfterOpenBraceStartLine, lastNodeBeforeCloseBraceEndLine, bodyIndentationSize);
        }
    }
}
