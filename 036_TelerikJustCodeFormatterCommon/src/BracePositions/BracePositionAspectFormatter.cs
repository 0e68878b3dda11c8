/*
 * Applies a brace-placement setting to one braced syntax node in two passes: Format adds or
 * removes line breaks around the braces and body, and Indent assigns indentation to line ranges.
 * The injected IBracePositionProvider finds the brace and boundary nodes and makes every
 * per-language decision: which position applies, whether each step runs, and how much to indent.
 * The IFormatterHelper performs the wrap, unwrap and empty-line edits. Line numbers are read
 * through the context's ModificationsMaintainer, so they reflect edits made earlier in the
 * operation. Indent writes its results into the context's IndentationsMaintainer.
 */
using System;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.BracePositions
{
    public class BracePositionAspectFormatter<TSettings>
         where TSettings : ISharedSettingObject
    {
        /// <summary>
        /// Source of the brace and body nodes, of the configured positions and of every gate that
        /// decides whether a step runs.
        /// </summary>
        private readonly IBracePositionProvider<TSettings> bracePositionProvider;
        private readonly IFormatterHelper<TSettings> formatterHelper;

        public BracePositionAspectFormatter(IBracePositionProvider<TSettings> context, IFormatterHelper<TSettings> formatterHelper)
        {
            this.formatterHelper = formatterHelper;
            this.bracePositionProvider = context;
        }

        /// <summary>
        /// Runs up to four steps in a fixed order, each gated by the provider: open brace, body
        /// onto new lines, body unwrapped onto one line, close brace. Both configured positions are
        /// read before any step edits the code. The body-wrap and body-unwrap gates are separate,
        /// so the provider decides which of them applies, if either.
        /// </summary>
        public void Format(Node node, FormatOperationContext<TSettings> operationContext)
        {
            var formattingBracePosition = this.bracePositionProvider.GetOpenBracePosition(node, operationContext);
            var formattingCloseBracePosition = this.bracePositionProvider.GetCloseBracePosition(node, operationContext);

            if (this.bracePositionProvider.ShouldFormatOpenBrace(node, operationContext))
            {
                this.FormatOpenBrace(node, operationContext, formattingBracePosition);
            }

            if (this.bracePositionProvider.ShouldFormatBody(node, operationContext))
            {
                this.FormatBody(node, operationContext);
            }

            if (this.bracePositionProvider.ShouldUnwrapBody(node, operationContext))
            {
                this.FormatBodyOnSameLine(node, operationContext);
            }

            if (this.bracePositionProvider.ShouldFormatCloseBrace(node, operationContext, formattingCloseBracePosition))
            {
                this.FormatCloseBrace(node, operationContext, formattingCloseBracePosition);
            }
        }


        /// <summary>
        /// Reports where a brace actually sits now, regardless of settings. If the first node on
        /// the brace's line starts somewhere else, the brace follows other code and counts as
        /// EndOfLine. If the brace itself starts the line, it counts as AllmanStyle.
        /// AllmanContentStyle is never returned.
        /// </summary>
        private BracePosition GetRealBracePosition(Node brace, FormatOperationContext<TSettings> operationContext)
        {
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, brace);
            var firstNodeOnLineStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstNodeOnLine);
            var braceStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, brace);

            if (firstNodeOnLineStartLocation != braceStartLocation)
            {
                return BracePosition.EndOfLine;
            }

            return BracePosition.AllmanStyle;
        }

        /// <summary>
        /// Sets indentation for the open brace line, the body lines and the close brace line, each
        /// gated by the provider. All updates go to the context's IndentationsMaintainer.
        /// </summary>
        public void Indent(Node node, FormatOperationContext<TSettings> operationContext, Action<int, int, int> updateIndentation)
        {
            var formattingBracePosition = this.bracePositionProvider.GetOpenBracePosition(node, operationContext);
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(node, operationContext);
            var openBracePosition = this.GetRealBracePosition(openBraceNode, operationContext);
            // If the setting wants the brace on its own line but the brace still follows other
            // code, the gate is given EndOfLine, because that line's indentation belongs to the
            // preceding code. Example: with AllmanStyle configured and the code "if (x) {", the
            // real position is EndOfLine, so the effective position is EndOfLine.
            var effectiveFormattingBracePosition = (formattingBracePosition != BracePosition.EndOfLine && openBracePosition == BracePosition.EndOfLine)
                ? BracePosition.EndOfLine
                : formattingBracePosition;

            if (this.bracePositionProvider.ShouldIndentOpenBrace(node, operationContext, effectiveFormattingBracePosition))
            {
                this.IndentOpenBrace(node, operationContext, formattingBracePosition);
            }
            if (this.ShouldIndentBody(node, operationContext))
            {
                this.IndentBody(node, operationContext);
            }

            // The close brace gate is given the brace's real placement; the configured close
            // position is only used inside IndentCloseBrace to size the indentation.
            var closeBraceNode = this.bracePositionProvider.GetCloseBraceNode(node, operationContext);
            var closeBracePosition = this.GetRealBracePosition(closeBraceNode, operationContext);

            if (this.bracePositionProvider.ShouldIndentCloseBrace(node, operationContext, closeBracePosition))
            {
                this.IndentCloseBrace(node, operationContext);
            }
        }

        /// <summary>
        /// AllmanStyle and AllmanContentStyle both put the brace on its own line, and EndOfLine
        /// pulls it up beside the preceding node. Any other position leaves the code unchanged.
        /// </summary>
        private void FormatOpenBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition)
        {
            if(bracePosition == BracePosition.AllmanStyle || bracePosition == BracePosition.AllmanContentStyle)
            {
                this.FormatOpenBraceOnNewLine(segmentNode, operationContext);
                return;
            }

            if (bracePosition == BracePosition.EndOfLine)
            {
                this.FormatOpenBraceOnSameLine(segmentNode, operationContext);
                return;
            }
        }

        private void FormatBody(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            this.FormatBodyOnNewLine(segmentNode, operationContext);
        }

        /// <summary>
        /// Same mapping as the open brace, applied between the last body node and the close brace.
        /// </summary>
        private void FormatCloseBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition)
        {
            if (bracePosition == BracePosition.AllmanStyle || bracePosition == BracePosition.AllmanContentStyle)
            {
                this.FormatCloseBraceOnNewLine(segmentNode, operationContext);
                return;
            }

            if (bracePosition == BracePosition.EndOfLine)
            {
                this.FormatCloseBraceOnSameLine(segmentNode, operationContext);
                return;
            }
        }

        /// <summary>
        /// Inserts a line break between the provider's anchor node and the open brace; nothing
        /// happens when either node is Node.None.
        /// </summary>
        private void FormatOpenBraceOnNewLine(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            var nodeToWrapWith = this.bracePositionProvider.GetNodeForOpenBracePosition(segmentNode, operationContext);

            if (nodeToWrapWith != Node.None && openBraceNode != Node.None)
            {
                this.formatterHelper.WrapNodes(nodeToWrapWith, openBraceNode, operationContext);
            }
        }

        /// <summary>
        /// Removes the break instead, so the open brace joins the anchor node's line; it is skipped
        /// when either node is missing.
        /// </summary>
        private void FormatOpenBraceOnSameLine(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            var nodeToUnwrapWith = this.bracePositionProvider.GetNodeForOpenBracePosition(segmentNode, operationContext);

            if (nodeToUnwrapWith != Node.None && openBraceNode != Node.None)
            {
                this.formatterHelper.UnwrapNodes(nodeToUnwrapWith, openBraceNode, operationContext);
            }
        }

        /// <summary>
        /// Joins the close brace onto the line of the last body node, but only when both nodes
        /// exist.
        /// </summary>
        private void FormatCloseBraceOnSameLine(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var closeBraceNode = this.bracePositionProvider.GetCloseBraceNode(segmentNode, operationContext);
            var lastNodeBeforeCloseBraceNode = this.bracePositionProvider.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);

            if (lastNodeBeforeCloseBraceNode != Node.None && closeBraceNode != Node.None)
            {
                this.formatterHelper.UnwrapNodes(lastNodeBeforeCloseBraceNode, closeBraceNode, operationContext);
            }
        }

        /// <summary>
        /// Breaks the line between the open brace and the first body node, so the body starts on
        /// the next line.
        /// </summary>
        private void FormatBodyOnNewLine(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            var closeBraceNode = this.bracePositionProvider.GetCloseBraceNode(segmentNode, operationContext);
            var firstNodeAfterOpenBraceNode = this.bracePositionProvider.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);

            if (firstNodeAfterOpenBraceNode == Node.None || closeBraceNode == firstNodeAfterOpenBraceNode)
            {
                // There are no block nodes or its only one node with zero width.
                return;
            }

            this.formatterHelper.WrapNodes(openBraceNode, firstNodeAfterOpenBraceNode, operationContext);
        }

        /// <summary>
        /// Pulls the body onto one line by joining each pair of consecutive visible children from
        /// the open brace onward. The open brace is the first element, so the first body node is
        /// joined to it. Example: visible children {, a, b give unwraps ({, a) and then (a, b).
        /// </summary>
        private void FormatBodyOnSameLine(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            // SkipWhile drops the children before the open brace. If the open brace is not among
            // the children, the sequence is empty and nothing is joined.
            var childNodes = operationContext.Ast.GetChildNodes(segmentNode).SkipWhile(child => child != openBraceNode);
            var lastBlockNode = Node.None;

            foreach (var child in childNodes)
            {
                // skip nodes with zero width
                if (!operationContext.Ast.DoesTextuallyExist(child, true))
                {
                    // A zero-width child that is not synthetic breaks the chain, so the nodes on
                    // either side of it are not joined. Synthetic zero-width children are passed
                    // over without breaking it.
                    if (!operationContext.Ast.IsSyntheticNode(child))
                    {
                        lastBlockNode = Node.None;
                    }
                }
                else
                {
                    if (lastBlockNode == Node.None)
                    {
                        lastBlockNode = child;
                    }
                    else
                    {
                        this.formatterHelper.UnwrapNodes(lastBlockNode, child, operationContext);
                        lastBlockNode = child;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the close brace on its own line after the last body node. When the segment has a
        /// next sibling, it then asks the helper for one empty line between that sibling and the
        /// segment.
        /// </summary>
        private void FormatCloseBraceOnNewLine(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var closeBraceNode = this.bracePositionProvider.GetCloseBraceNode(segmentNode, operationContext);
            var lastNodeBeforeCloseBraceNode = this.bracePositionProvider.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
            var firstNodeAfterSegmentNode = this.bracePositionProvider.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);

            this.formatterHelper.WrapNodes(lastNodeBeforeCloseBraceNode, closeBraceNode, operationContext);

            if (firstNodeAfterSegmentNode != Node.None)
            {
                this.formatterHelper.AddEmptyLines(firstNodeAfterSegmentNode, segmentNode, operationContext, 1u);
            }
        }

        /// <summary>
        /// A body whose first node is already on the open brace's line is not indented, because
        /// indenting that line would also move the brace. A null answer (missing brace or body
        /// node) or false leaves the decision to the provider.
        /// </summary>
        private bool ShouldIndentBody(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            var firstNodeAfterOpenBraceNode = this.bracePositionProvider.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            // Passing false makes the check cover a visible first node as well as a zero-width
            // one.
            var blockOnOpenBraceSameLine = BracePositionHelper<TSettings>.IsBlockStartingOnSameLineAsOpenBrace(openBraceNode, firstNodeAfterOpenBraceNode, false, operationContext);

            if(blockOnOpenBraceSameLine.HasValue && blockOnOpenBraceSameLine.Value)
            {
                return false;
            }

            return this.bracePositionProvider.ShouldIndentBody(segmentNode, operationContext);
        }

        /// <summary>
        /// Sets the indentation of only the open brace's current line, since start and end of the
        /// range are the same. The size comes from the provider, based on the position and the
        /// helper's indentation unit.
        /// </summary>
        private void IndentOpenBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition)
        {
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            var oldStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, openBraceNode);
            var newIndentation = this.bracePositionProvider.GetBraceIndentationSize(openBraceNode, segmentNode, operationContext, bracePosition, this.formatterHelper.IndentationSize);

            operationContext.IndentationsMaintainer.UpdateIndentation(oldStartLine, oldStartLine, newIndentation);
        }

        private void IndentBody(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            // NOTE: the method for retrieving the old body start and end are getting the actual state of the code
            var firstNodeAfterOpenBraceNode = this.bracePositionProvider.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            var bodyOldStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, firstNodeAfterOpenBraceNode);
            var lastNodeBeforeCloseBraceNode = this.bracePositionProvider.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
            var bodyOldEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, lastNodeBeforeCloseBraceNode);
            var openBracePosition = this.bracePositionProvider.GetOpenBracePosition(segmentNode, operationContext);
            var indentationSize = this.bracePositionProvider.GetBodyIndentationSize(segmentNode, operationContext, openBracePosition, this.formatterHelper.IndentationSize);

            // We need to update the start and end lines because of the possible wrapping under the braces.
            var openBraceNode = this.bracePositionProvider.GetOpenBraceNode(segmentNode, operationContext);
            var openBraceOldStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, openBraceNode);
            var closeBraceNode = this.bracePositionProvider.GetCloseBraceNode(segmentNode, operationContext);
            // Despite the variable name, this is the close brace's end line.
            var closeBraceOldStartLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, closeBraceNode);

            if (bodyOldStartLine == 0)  // first empty node
            {
                bodyOldStartLine = openBraceOldStartLine + 1;
            }

            // The same fallback at the end: the body is taken to end on the line before the close
            // brace.
            if (bodyOldEndLine == 0)
            {
                bodyOldEndLine = closeBraceOldStartLine - 1;
            }

            if (bodyOldStartLine > openBraceOldStartLine + 1)
            {
                bodyOldStartLine -= bodyOldStartLine - openBraceOldStartLine - 1;
            }

            // Likewise extends the end to the line just before the close brace. Example: body
            // ending on 17 and brace on 20 give 17 + (20 - 17) - 1 = 19.
            if (bodyOldEndLine < closeBraceOldStartLine - 1)
            {
                bodyOldEndLine += (closeBraceOldStartLine - bodyOldEndLine) - 1;
            }
            
            // Every line from start to end, inclusive, receives the provider's body indentation.
            operationContext.IndentationsMaintainer.UpdateIndentation(bodyOldStartLine, bodyOldEndLine, indentationSize);
        }

        /// <summary>
        /// Unlike the open brace, the amount here uses the configured close position, which is
        /// fetched inside this method.
        /// </summary>
        private void IndentCloseBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var bracePosition = this.bracePositionProvider.GetCloseBracePosition(segmentNode, operationContext);
            var closeBraceNode = this.bracePositionProvider.GetCloseBraceNode(segmentNode, operationContext);
            var oldStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, closeBraceNode);
            var newIndentation = this.bracePositionProvider.GetBraceIndentationSize(closeBraceNode, segmentNode, operationContext, bracePosition, this.formatterHelper.IndentationSize);

            operationContext.IndentationsMaintainer.UpdateIndentation(oldStartLine, oldStartLine, newIndentation);
        }
    }
}
