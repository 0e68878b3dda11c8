/*
 * Measures whitespace around a node in the current text held by the ModificationsMaintainer,
 * without editing anything. InferNewLinesBefore and InferNewLinesAfter count blank lines between a
 * node and its nearest sibling that has text, and InferEmptySpaceBeforeAfterNode returns the whole
 * whitespace span on one side of a node. Lines and columns are 1-based throughout, with a line's
 * end at its length + 1.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.NewLines
{
    public class NewLinesHelper<TSettings>
        where TSettings : ISharedSettingObject
    {
        public static int InferNewLinesBefore(Node node, FormatOperationContext<TSettings> operationContext)
        {
            int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
            Node prevNode = operationContext.Ast.GetLeftSisterNode(node);

            while (prevNode != Node.None && !operationContext.Ast.DoesTextuallyExist(prevNode, true))
            {
                prevNode = operationContext.Ast.GetLeftSisterNode(prevNode);
            }

            int prevNodeEndLine = prevNode != Node.None ? operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, prevNode) : 1;
            // A previous node ending on the line just above means no blank lines, so the scan is
            // skipped.
            if (prevNodeEndLine == nodeStartLine - 1)
            {
                return 0;
            }

            int prevNodeEndColumn = prevNode != Node.None ? operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, prevNode) : 1;
            CodeSpan searchSpan = new CodeSpan(prevNodeEndLine, prevNodeEndColumn, nodeStartLine, 1);
            if (!searchSpan.Exists)
            {
                return 0;
            }

            string searchText = operationContext.ModificationsMaintainer.GetContent(searchSpan);

            // Scans backward from the start of the node's line over spaces, tabs and \r\n pairs;
            // any other character or a \n without \r before it ends the scan, so only CRLF line
            // endings are counted.
            int pos = searchText.Length - 1;
            int newLinesBefore = 0;
            while (pos >= 0)
            {
                if (searchText[pos] == '\t' || searchText[pos] == ' ')
                {
                    pos--;
                }
                else
                {
                    if (searchText[pos] != '\n')
                    {
                        break;
                    }

                    if (--pos < 0 || searchText[pos] != '\r')
                    {
                        break;
                    }

                    if (pos == searchText.Length - 2)
                    {
                        pos--;
                    }
                    else
                    {
                        newLinesBefore++;
                        pos--;
                    }
                }
            }
            return newLinesBefore;
        }

        public static int InferNewLinesAfter(Node node, FormatOperationContext<TSettings> operationContext)
        {
            int nodeEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, node);
            Node nextNode = operationContext.Ast.GetRightSisterNode(node);
            while (nextNode != Node.None && !operationContext.Ast.DoesTextuallyExist(nextNode, true))
            {
                nextNode = operationContext.Ast.GetRightSisterNode(nextNode);
            }

            // With no textual right sibling the span runs to the end of the text: the last line
            // and that line's length.
            int nextNodeStartLine = nextNode != Node.None ? operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, nextNode) : operationContext.ModificationsMaintainer.GetLineCount();
            // A next node starting on the node's own end line gives 0.
            if (nextNodeStartLine < nodeEndLine + 1)
            {
                return 0;
            }

            int nextNodeStartColumn = nextNode != Node.None ? operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, nextNode) : operationContext.ModificationsMaintainer.GetLineContent(nextNodeStartLine).Length;
            CodeSpan searchSpan = new CodeSpan(nodeEndLine + 1, 1, nextNodeStartLine, nextNodeStartColumn);
            if (!searchSpan.Exists)
            {
                return 0;
            }

            string searchText = operationContext.ModificationsMaintainer.GetContent(searchSpan);
            int pos = 0;
            int newLinesAfter = 0;
            while (pos < searchText.Length)
            {
                if (searchText[pos] == '\t' || searchText[pos] == ' ')
                {
                    pos++;
                }
                else
                {
                    // Only \r\n pairs count; a lone \r, a lone \n or any other text ends the scan.
                    if (searchText[pos] != '\r')
                    {
                        break;
                    }
                    if (++pos >= searchText.Length || searchText[pos] != '\n')
                    {
                        break;
                    }
                    newLinesAfter++;
                    pos++;
                }
            }
            return newLinesAfter;
        }

        public static CodeSpan InferEmptySpaceBeforeAfterNode(Node node, FormatOperationContext<TSettings> operationContext, bool searchBefore)
        {
            // Synthetic nodes get CodeSpan.None.
            if (operationContext.Ast.IsSyntheticNode(node))
            {
                return CodeSpan.None;
            }
            CodeSpan nodeCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, node);
            if (searchBefore)
            {
                string lineContentBefore = operationContext.ModificationsMaintainer.GetContent(nodeCodeSpan.StartLine, 1, nodeCodeSpan.StartLine, nodeCodeSpan.StartColumn).TrimEnd();
                if (lineContentBefore != string.Empty)
                {
                    return new CodeSpan(nodeCodeSpan.StartLine, lineContentBefore.Length + 1, nodeCodeSpan.StartLine, nodeCodeSpan.StartColumn);
                }

                for (int line = nodeCodeSpan.StartLine - 1; line > 0; line--)
                {
                    string lineContent = operationContext.ModificationsMaintainer.GetLineContent(line).TrimEnd();
                    if (lineContent != string.Empty)
                    {
                        return new CodeSpan(line, lineContent.Length + 1, nodeCodeSpan.StartLine, nodeCodeSpan.StartColumn);
                    }
                }

                return new CodeSpan(1, 1, nodeCodeSpan.StartLine, nodeCodeSpan.StartColumn);
            }
            else
            {
                string lineContentAfter = operationContext.ModificationsMaintainer.GetContent(nodeCodeSpan.EndLine, nodeCodeSpan.EndColumn, nodeCodeSpan.EndLine, 9999);
                string lineContentAfterTrimStart = lineContentAfter.TrimStart();

                int emptySpanStartColumn = nodeCodeSpan.EndColumn;
                if (lineContentAfterTrimStart != string.Empty)
                {
                    // After the node: if more text follows on the same line, the span covers only
                    // the whitespace run after the node; a node ending at column 5 followed by
                    // three spaces and x gives columns 5 to 8.
                    return new CodeSpan(nodeCodeSpan.EndLine, emptySpanStartColumn, nodeCodeSpan.EndLine, emptySpanStartColumn + lineContentAfter.Length - lineContentAfterTrimStart.Length);
                }

                int lineAfter = nodeCodeSpan.EndLine + 1;
                for (; lineAfter <= operationContext.ModificationsMaintainer.GetLineCount(); lineAfter++)
                {
                    string lineContent = operationContext.ModificationsMaintainer.GetLineContent(lineAfter);
                    string lineContentTrimStart = lineContent.TrimStart();
                    if (lineContentTrimStart != string.Empty)
                    {
                        // Otherwise the span runs to the first non-white character of the next
                        // line with text, whose column is the leading whitespace length + 1.
                        return new CodeSpan(nodeCodeSpan.EndLine, emptySpanStartColumn, lineAfter, lineContent.Length - lineContentTrimStart.Length + 1);
                    }
                }

                // No later line has text; lineAfter has run one past the line count, so lineAfter
                // - 1 is the last line.
                return new CodeSpan(nodeCodeSpan.EndLine, emptySpanStartColumn, lineAfter - 1, 9999);
            }
        }
    }
}
