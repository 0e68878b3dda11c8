/*
 * Brings the line breaks around a syntax node and its listed child elements into the ranges a
 * NewLinesProvider asks for, editing the text through the operation context's
 * ModificationsMaintainer. Format first adjusts either the blank lines before the node or the
 * blank lines after it, then runs NewLineChildren, which moves each listed element onto its own
 * line or joins it to the node before it. Counts of existing line breaks come from the
 * INewLinesHelper and rules come from the provider; a null rule means that adjustment is skipped.
 * After each insertion or removal, the line shift is passed to CodeFormatter.AddLines so its line
 * bookkeeping stays in step with the edited text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.NewLines
{
    /// <summary>
    /// Holds only the three readonly collaborators given to the constructor, so every Format call
    /// works on the passed context alone.
    /// </summary>
    public class NewLineAspectFormatter<TSettings>
        where TSettings : ISharedSettingObject
    {
        /// <summary>
        /// Supplies the rules: minimum and maximum line counts, the construct's start and end
        /// nodes, the elements to check and the per-element decisions.
        /// </summary>
        private readonly NewLinesProvider<TSettings> newLinesProvider;
        /// <summary>
        /// Counts the line breaks already present around a node.
        /// </summary>
        private readonly INewLinesHelper<TSettings> newLinesHelper;
        /// <summary>
        /// Used to filter elements with IsNodeInCodeSpans and to be told of every line shift
        /// through AddLines.
        /// </summary>
        private readonly CodeFormatter<TSettings> formatter;

        public NewLineAspectFormatter(NewLinesProvider<TSettings> newLinesProvider, CodeFormatter<TSettings> formatter, INewLinesHelper<TSettings> newLinesHelper)
        {
            this.newLinesProvider = newLinesProvider;
            this.newLinesHelper = newLinesHelper;
            this.formatter = formatter;
        }

        /// <summary>
        /// shouldAddNewLinesBeforeNode picks which side of segmentNode is checked; only one side is
        /// handled per call, while the child elements are handled on every call.
        /// </summary>
        public void Format(Node segmentNode, FormatOperationContext<TSettings> operationContext, bool shouldAddNewLinesBeforeNode = false)
        {
            NewLine(segmentNode, operationContext, shouldAddNewLinesBeforeNode);
        }

        private void NewLine(Node segmentNode, FormatOperationContext<TSettings> operationContext, bool shouldAddNewLinesBeforeNode)
        {
            if (shouldAddNewLinesBeforeNode)
            {
                AdjustNewLinesBefore(segmentNode, operationContext);
            }
            else
            {
                AdjustNewLinesAfter(segmentNode, operationContext);
            }

            // Children are processed after the node's own side has been adjusted, so they are
            // measured in text already shifted by that edit.
            NewLineChildren(segmentNode, operationContext);
        }

        private void AdjustNewLinesBefore(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            // Both bounds must be present; the provider's defaults return null, so without an
            // override nothing changes here. An inverted range such as min 3 and max 1 is ignored
            // rather than resolved.
            int? numberOfNewLinesBefore = newLinesProvider.GetMinimumRequiredLinesBefore(segmentNode, operationContext);
            if (!numberOfNewLinesBefore.HasValue)
            {
                return;
            }

            int? numberOfNewLinesEnd = newLinesProvider.GetMaximumRequiredLinesBefore(segmentNode, operationContext);
            if (!numberOfNewLinesEnd.HasValue)
            {
                return;
            }
            if (numberOfNewLinesBefore > numberOfNewLinesEnd && numberOfNewLinesBefore.HasValue && numberOfNewLinesEnd.HasValue)
            {
                return;
            }
            NewLineBefore(segmentNode, numberOfNewLinesBefore.Value, numberOfNewLinesEnd.Value, operationContext);
        }

        private void AdjustNewLinesAfter(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            // The right sister is used only to ask whether the next construct is of the same kind,
            // and that answer is passed to the provider so it can return different bounds;
            // Node.None yields false.
            Node semiColonNode = operationContext.Ast.GetRightSisterNode(segmentNode);
            bool nextConstructIsSimilar = newLinesProvider.AreSimilarElements(segmentNode, semiColonNode, operationContext);
            int? numberOfNewLinesAfter = newLinesProvider.GetMinimumRequiredLinesAfter(segmentNode, operationContext, nextConstructIsSimilar);
            if (!numberOfNewLinesAfter.HasValue)
            {
                return;
            }

            int? numberOfNewLinesEnd = newLinesProvider.GetMaximumRequiredLinesAfter(segmentNode, operationContext, nextConstructIsSimilar);
            if (!numberOfNewLinesEnd.HasValue)
            {
                return;
            }
            if (numberOfNewLinesAfter > numberOfNewLinesEnd && numberOfNewLinesAfter.HasValue && numberOfNewLinesEnd.HasValue)
            {
                return;
            }

            NewLineAfter(segmentNode, numberOfNewLinesAfter.Value, numberOfNewLinesEnd.Value, operationContext);
        }

        private void NewLineChildren(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            IEnumerable<Node> newLineElements = newLinesProvider.GetNewLineElements(segmentNode, operationContext);

            // Elements outside the formatter's code spans are skipped and left untouched.
            foreach (Node element in newLineElements.Where(element => formatter.IsNodeInCodeSpans(element)))
            {
                bool? separateNodeOnNewLine = newLinesProvider.ShouldPlaceNodeOnNewLine(element, operationContext);
                bool? isNodeOnTheSameLine = newLinesProvider.IsNodeOnTheSameLine(element, operationContext);

                // Both answers must be known, otherwise the element is left as it is. Of the four
                // combinations only two cause edits: split when it should be separated but shares
                // a line, and join when it should not be separated but sits on a later line.
                if (separateNodeOnNewLine.HasValue && isNodeOnTheSameLine.HasValue)
                {
                    if (separateNodeOnNewLine.Value)
                    {
                        if (isNodeOnTheSameLine.Value)
                        {
                            // The break goes right after the node to the element's left, found by
                            // GetNodeTNewLine; it is only inserted when that node has text of its
                            // own.
                            Node nodeToNewLine = this.GetNodeTNewLine(element, operationContext);
                            if (operationContext.Ast.DoesTextuallyExist(nodeToNewLine, false))
                            {
                                // Replacing an empty range at the node's end inserts one
                                // Environment.NewLine there, pushing the element down exactly one
                                // line, which AddLines(line, 1) records.
                                operationContext.ModificationsMaintainer.ReplaceText(
                                    operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, nodeToNewLine),
                                    operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, nodeToNewLine),
                                    operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, nodeToNewLine),
                                    operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, nodeToNewLine),
                                    Environment.NewLine);
                                var line = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, nodeToNewLine);
                                this.formatter.AddLines(line, 1);
                            }
                        }
                    }
                    else if (!isNodeOnTheSameLine.Value)
                    {
                        Node nodeToWrapp = this.GetNodeTNewLine(element, operationContext);
                        // A join is made only when nothing but whitespace lies between the
                        // preceding node and the element, so any other text in between blocks it.
                        if (operationContext.Ast.DoesTextuallyExist(nodeToWrapp, false) && WrappingProviderHelper<TSettings>.HasOnlyWhitespacesBetweenNodes(operationContext.Ast, operationContext.ModificationsMaintainer, nodeToWrapp, element))
                        {
                            string content = newLinesProvider.ShouldSpaceNodeOnSameLine(element, operationContext) ? " " : string.Empty;
                            var removedLines = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, element) - operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, nodeToWrapp);
                            operationContext.ModificationsMaintainer.ReplaceText(
                                operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, nodeToWrapp),
                                operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, nodeToWrapp),
                                operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, element),
                                operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, element),
                                content);
                            var line = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, nodeToWrapp);

                            this.formatter.AddLines(line, -removedLines);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the element's left sister, or, when it has none, its parent's left sister; when
        /// neither exists, or the element is Node.None, the result is Node.None.
        /// </summary>
        private Node GetNodeTNewLine(Node newLineElement, FormatOperationContext<TSettings> operationContext)
        {
            if (newLineElement != Node.None)
            {
                var sisterNode = operationContext.Ast.GetLeftSisterNode(newLineElement);
                if (sisterNode != Node.None)
                {
                    return sisterNode;
                }

                var parrentNode = operationContext.Ast.GetParentNode(newLineElement);
                if (parrentNode != Node.None)
                {
                    var parrentSisterNode = operationContext.Ast.GetLeftSisterNode(parrentNode);
                    if (parrentSisterNode != Node.None)
                    {
                        return parrentSisterNode;
                    }
                }
            }

            return Node.None;
        }

        private void NewLineAfter(Node segmentNode, int minRequiredNewLinesAfter, int maxRequiredNewLinesAfter, FormatOperationContext<TSettings> operationContext)
        {
            // Existing breaks are counted from the construct's end node, which an override of
            // GetConstructEndNode may place beyond segmentNode, while the edits below are anchored
            // at segmentNode's own end.
            Node semiColonNode = newLinesProvider.GetConstructEndNode(segmentNode, operationContext);
            int actualNewLinesAfter = newLinesHelper.InferNewLinesAfter(semiColonNode, operationContext);

            if (actualNewLinesAfter >= minRequiredNewLinesAfter && actualNewLinesAfter <= maxRequiredNewLinesAfter)
            {
                return;
            }

            if (minRequiredNewLinesAfter > actualNewLinesAfter)
            {
                Location caretAfterNode = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, segmentNode);

                // The insertion point is moved to the end of the node's line, past any trailing
                // text, so added breaks never split that line; columns are 1-based, so the end of
                // a line is its length + 1.
                if (caretAfterNode.Column < (operationContext.ModificationsMaintainer.GetLineContent(caretAfterNode.Line).Length + 1))
                {
                    caretAfterNode.Column = operationContext.ModificationsMaintainer.GetLineContent(caretAfterNode.Line).Length + 1;
                }

                // Example: min 2 and actual 0 insert two line breaks at the end of the line, and
                // AddLines(line, 2) records the shift.
                int newLinesCountToAdd = minRequiredNewLinesAfter - actualNewLinesAfter;
                string newLinesToInsert = this.CreateNewLinesString(newLinesCountToAdd);
                operationContext.ModificationsMaintainer.InsertText(caretAfterNode, newLinesToInsert);
                this.formatter.AddLines(caretAfterNode.Line, newLinesCountToAdd);
            }
            else if (maxRequiredNewLinesAfter < actualNewLinesAfter)
            {
                Location caretAfterNode = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, segmentNode);

                if (caretAfterNode.Column < (operationContext.ModificationsMaintainer.GetLineContent(caretAfterNode.Line).Length + 1))
                {
                    caretAfterNode.Column = operationContext.ModificationsMaintainer.GetLineContent(caretAfterNode.Line).Length + 1;
                }

                int endLine = caretAfterNode.Line + actualNewLinesAfter - maxRequiredNewLinesAfter;
                var caretEndLocationToDelete = new Location(endLine, operationContext.ModificationsMaintainer.GetLineContent(endLine).Length + 1);
                var movedCaretLocation = operationContext.ModificationsMaintainer.GetMovedCaretLocation();
                // When the moved caret lies on one of the lines that would be deleted, the removal
                // is split into two ranges around the caret's line and the line above it, so those
                // two lines are not part of either range.
                if (caretAfterNode.Line < movedCaretLocation.Line && movedCaretLocation.Line <= caretEndLocationToDelete.Line)
                {
                    var caretStartLocation = new Location(movedCaretLocation.Line - 1, 1);
                    var caretEndLocation = new Location(movedCaretLocation.Line, operationContext.ModificationsMaintainer.GetLineContent(movedCaretLocation.Line).Length + 1);
                    if (caretAfterNode.Line < caretStartLocation.Line)
                    {
                        operationContext.ModificationsMaintainer.RemoveText(caretAfterNode, caretStartLocation);
                        this.formatter.AddLines(caretStartLocation.Line, caretAfterNode.Line - caretStartLocation.Line);
                    }

                    if (caretEndLocation.Line < caretEndLocationToDelete.Line)
                    {
                        // Removes from the end of the caret's line to the end of the deletion
                        // range, again recording a negative shift.
                        operationContext.ModificationsMaintainer.RemoveText(caretEndLocation, caretEndLocationToDelete);
                        this.formatter.AddLines(caretEndLocationToDelete.Line, caretEndLocation.Line - caretEndLocationToDelete.Line);
                    }
                }
                else
                {
                    // With no caret in the range the whole run goes in one edit;
                    // newlinesCountToRemove is negative, e.g. max 1 and actual 3 give -2.
                    operationContext.ModificationsMaintainer.RemoveText(caretAfterNode, caretEndLocationToDelete);
                    int newlinesCountToRemove = maxRequiredNewLinesAfter - actualNewLinesAfter;
                    this.formatter.AddLines(caretEndLocationToDelete.Line, newlinesCountToRemove);
                }
            }
        }

        private void NewLineBefore(Node segmentNode, int minRequiredNewLinesBefore, int maxRequiredNewLinesBefore, FormatOperationContext<TSettings> operationContext)
        {
            // Existing breaks are counted from the construct's start node, which an override of
            // GetConstructStartNode may set apart from segmentNode, while the edits are anchored
            // at segmentNode's start.
            Node bracketNode = newLinesProvider.GetConstructStartNode(segmentNode, operationContext);
            int actualNewLinesBefore = newLinesHelper.InferNewLinesBefore(bracketNode, operationContext);
            if (actualNewLinesBefore >= minRequiredNewLinesBefore && actualNewLinesBefore <= maxRequiredNewLinesBefore)
            {
                return;
            }
            if (minRequiredNewLinesBefore > actualNewLinesBefore)
            {
                Location caretBeforeNode = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, segmentNode);
                string newLinesToInsert = this.CreateNewLinesString(minRequiredNewLinesBefore - actualNewLinesBefore);
                // Breaks are inserted directly at the node's start, so whatever stood in front of
                // it on that line stays on the line above and the node begins its new line.
                operationContext.ModificationsMaintainer.InsertText(caretBeforeNode, newLinesToInsert);
                this.formatter.AddLines(caretBeforeNode.Line, minRequiredNewLinesBefore - actualNewLinesBefore);
            }
            else
            {
                if (maxRequiredNewLinesBefore < actualNewLinesBefore)
                {
                    Location caretBeforeNode = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, segmentNode);
                    int lineNo = caretBeforeNode.Line - actualNewLinesBefore + maxRequiredNewLinesBefore;
                    Location caretEndLocationToDelete = new Location(lineNo, operationContext.ModificationsMaintainer.GetLineContent(lineNo).Length + 1);

                    operationContext.ModificationsMaintainer.RemoveText(caretEndLocationToDelete, caretBeforeNode);
                    this.formatter.AddLines(caretEndLocationToDelete.Line, maxRequiredNewLinesBefore - actualNewLinesBefore);
                }
            }
        }

        /// <summary>
        /// A count of zero or less gives an empty string because the loop never runs; both callers
        /// pass only positive counts, since they call it only when the minimum exceeds the actual
        /// count.
        /// </summary>
        private string CreateNewLinesString(int newLinesCount)
        {
            if (newLinesCount == 1)
            {
                return Environment.NewLine;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int i = 0; i < newLinesCount; i++)
            {
                builder.Append(Environment.NewLine);
            }
            return builder.ToString();
        }
    }
}
