/*
 * Supplies static answers for brace formatting. It locates the open and close braces as the first
 * and last children of a node, finds the first and last non-synthetic body nodes and the next
 * sibling, and computes indentation amounts for each BracePosition. It also tests whether a block
 * sits on one line or shares a line with a brace. Positions are read through the context's
 * ModificationsMaintainer, so they reflect the current state of the code, except when
 * IsSingleLineBlock is asked to use the AST's own spans. The class holds no state.
 */
using System;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CodeStyleSettings.CSharp;

namespace Telerik.JustCode.Formatter.Common.BracePositions
{
    public static class BracePositionHelper<TSettings> where TSettings : ISharedSettingObject
    {
        /// <summary>
        /// The open brace is taken to be the node's first child in the AST; nothing checks that it
        /// is actually a brace token.
        /// </summary>
        public static Node GetOpenBraceNode(Node initializerNode, FormatOperationContext<TSettings> operationContext)
        {
            return operationContext.Ast.GetFirstChildNode(initializerNode);
        }

        /// <summary>
        /// Likewise, the last child is treated as the close brace.
        /// </summary>
        public static Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            return operationContext.Ast.GetLastChildNode(segmentNode);
        }

        /// <summary>
        /// Scans the maintainer's current child list for the first child that is neither synthetic
        /// nor the open brace, and returns the default Node value when there is none. For an empty
        /// block this is the close brace itself.
        /// </summary>
        public static Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var childNodes = operationContext.ModificationsMaintainer.GetChildNodes(operationContext.Ast, segmentNode);
            var openBraceNode = BracePositionHelper<TSettings>.GetOpenBraceNode(segmentNode, operationContext);
            var firstNodeAfterOpenBraceNode = childNodes.FirstOrDefault(x => !operationContext.Ast.IsSyntheticNode(x) && x != openBraceNode);

            return firstNodeAfterOpenBraceNode;
        }

        /// <summary>
        /// Mirror scan from the end: the last non-synthetic child other than the close brace, which
        /// is the open brace for an empty block.
        /// </summary>
        public static Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var childNodes = operationContext.ModificationsMaintainer.GetChildNodes(operationContext.Ast, segmentNode);
            var closeBraceNode = BracePositionHelper<TSettings>.GetCloseBraceNode(segmentNode, operationContext);
            var lastNodeBeforeCloseBrace = childNodes.LastOrDefault(x => !operationContext.Ast.IsSyntheticNode(x) && x != closeBraceNode);

            return lastNodeBeforeCloseBrace;
        }

        public static Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            var firstNodeAfterSegmentNode = operationContext.Ast.GetRightSisterNode(segmentNode);
            
            return firstNodeAfterSegmentNode;
        }

        /// <summary>
        /// Only AllmanContentStyle indents the brace itself, by one unit; every other position
        /// gives 0. Example: a unit of 4 gives 4 for AllmanContentStyle.
        /// </summary>
        public static int GetBraceIndentationSize(Node segmentNode, FormatOperationContext<TSettings> context, BracePosition bracePosition, ushort indentationSize)
        {
            var braceIndentationSize = 0;

            if (bracePosition == BracePosition.AllmanContentStyle)
            {
                braceIndentationSize = indentationSize;
            }

            return braceIndentationSize;
        }

        /// <summary>
        /// Body indentation is one unit plus the brace's own indentation. Example with a unit of 4:
        /// AllmanStyle gives 4 + 0 = 4, and AllmanContentStyle gives 4 + 4 = 8.
        /// </summary>
        public static int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<TSettings> context, BracePosition bracePosition, ushort indentationSize)
        {
            int bodyIndentationSize = indentationSize;

            if (bracePosition == BracePosition.AllmanContentStyle)
            {
                // Only C# or JavaScript settings with BlockContentsIndent off drop the body's own
                // unit, giving 0 + 4 = 4, so the body lines up with the indented braces. Settings
                // of any other type keep the extra unit.
                if (context.Settings is CSharpCodeStyleSettings && !(context.Settings as CSharpCodeStyleSettings).BracePositionSettings.BlockContentsIndent 
                    || context.Settings is JavaScriptCodeStyleSettings && !(context.Settings as JavaScriptCodeStyleSettings).BracePositionSettings.BlockContentsIndent)
                {
                    bodyIndentationSize = 0;
                }
            }

            return bodyIndentationSize + BracePositionHelper<TSettings>.GetBraceIndentationSize(segmentNode, context, bracePosition, indentationSize);
        }

        /// <summary>
        /// An end-of-line brace shares its line with preceding code, so that line is not
        /// re-indented for it; every other position is.
        /// </summary>
        public static bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition)
        {
            if (bracePosition == BracePosition.EndOfLine)
            {
                return false;
            }

            return true;
        }

        public static bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition)
        {
            return true;
        }

        /// <summary>
        /// Uses the indentation of the first node on the parent's line. A node without a parent, or
        /// a parent line with no first node, gets 0.
        /// </summary>
        public static int GetBaseIndentation(Node node, FormatOperationContext<TSettings> operationContext)
        {
            var parentNode = operationContext.Ast.GetParentNode(node);
            if (parentNode != Node.None)
            {
                var parentFirstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, parentNode);
                if (parentFirstNodeOnLine != Node.None)
                {
                    return BracePositionHelper<TSettings>.InferNodeIndentation(parentFirstNodeOnLine, operationContext);
                }
            }

            return 0;
        }

        public static bool IsSingleLineInitializer(Node initializerNode, FormatOperationContext<TSettings> operationContext, bool useCurrentState)
        {
            var openBraceNode = GetOpenBraceNode(initializerNode, operationContext);
            var closeBraceNode = GetCloseBraceNode(initializerNode, operationContext);

            var isSingleLineBlock = IsSingleLineBlock(openBraceNode, closeBraceNode, useCurrentState, operationContext);

            return isSingleLineBlock;
        }

        /// <summary>
        /// useCurrentState chooses the maintainer's current spans over the AST's own spans. Both
        /// braces must share their start line and their end line. A missing brace gives false.
        /// </summary>
        public static bool IsSingleLineBlock(Node openBraceNode, Node closeBraceNode, bool useCurrentState, FormatOperationContext<TSettings> operationContext)
        {
            if(openBraceNode == Node.None || closeBraceNode == Node.None)
            {
                return false;
            }

            CodeSpan openBraceCodeSpan = CodeSpan.None;
            CodeSpan closeBraceCodeSpan = CodeSpan.None;

            if (useCurrentState)
            {
                openBraceCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, openBraceNode);
                closeBraceCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, closeBraceNode);
            }
            else
            {
                openBraceCodeSpan = operationContext.Ast.GetCodeSpan(openBraceNode);
                closeBraceCodeSpan = operationContext.Ast.GetCodeSpan(closeBraceNode);
            }

            var isSingleLineBlock = openBraceCodeSpan.StartLine == closeBraceCodeSpan.StartLine && openBraceCodeSpan.EndLine == closeBraceCodeSpan.EndLine;
            return isSingleLineBlock;
        }

        /// <summary>
        /// Returns the node's column offset from the first node on its line, plus that line's
        /// recorded indentation. Example: line indentation 8, first node at column 9 and node at
        /// column 15 give 15 - 9 + 8 = 14. A start line of 0 is treated as having no location and
        /// gives 0.
        /// </summary>
        public static int InferNodeIndentation(Node node, FormatOperationContext<TSettings> operationContext)
        {
            var nodeStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, node);
            if (nodeStartLocation.Line == 0)
            {
                return 0;
            }
            var lineIndentationSize = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeStartLocation.Line);
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, node);
            var firstNodeStartColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, firstNodeOnLine);
            var indentationSize = nodeStartLocation.Column - firstNodeStartColumn + lineIndentationSize;

            return indentationSize;
        }

        /// <summary>
        /// Has three results. It returns null when either node is Node.None, or when the first body
        /// node is visible and the flag limits the check to zero-width nodes. Otherwise it returns
        /// true or false.
        /// </summary>
        public static bool? IsBlockStartingOnSameLineAsOpenBrace(Node openBraceNode, Node firstNodeAfterOpenBrace, bool inCaseOnlyWhenFirstBlockNodeIsTextualyNonExisting, FormatOperationContext<TSettings> operationContext)
        {
            if(openBraceNode != Node.None && firstNodeAfterOpenBrace != Node.None)
            {
                // If we have such node, but its body/block/children are zero-width nodes (do not exist)
                if (!operationContext.Ast.DoesTextuallyExist(firstNodeAfterOpenBrace, true))
                {
                    // If there are comments, then this "block" should be on a separate line
                    var context = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, openBraceNode);
                    // For a zero-width first node, the answer comes from the raw text that follows
                    // the open brace's end column on the same line.
                    var line = operationContext.ModificationsMaintainer.GetLineContent(context.Line);
                    // A column of 0, or one past the end of the line, gives false; this also keeps
                    // the Substring call in range.
                    if(context.Column == 0 || line.Length < context.Column)
                    {
                        return false;
                    }

                    // Takes the text from index Column - 1 to the end of the line and trims it;
                    // any non-blank remainder yields true.
                    var bodyContent = line.Substring(context.Column - 1).Trim();
                    return !string.IsNullOrEmpty(bodyContent);
                }
                else if (!inCaseOnlyWhenFirstBlockNodeIsTextualyNonExisting)
                {
                    var firstBlockNodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, firstNodeAfterOpenBrace);
                    var openBraceEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, openBraceNode);

                    // For a visible first node, only the line numbers are compared.
                    return firstBlockNodeStartLine == openBraceEndLine;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of the start check for the close brace. It returns null when either node is
        /// missing, or when the last body node is visible and the flag is set.
        /// </summary>
        public static bool? IsBlockFinishingOnSameLineAsCloseBrace(Node closeBraceNode, Node lastNodeBeforeCloseBrace, bool inCaseOnlyWhenLastBlockNodeIsTextualyNonExisting, FormatOperationContext<TSettings> operationContext)
        {
            if (closeBraceNode != Node.None && lastNodeBeforeCloseBrace != Node.None)
            {
                // If we have such node, but its body/block/children are zero-width nodes (do not exist)
                if (!operationContext.Ast.DoesTextuallyExist(lastNodeBeforeCloseBrace, true))
                {
                    // If there are comments, then this "block" should be on a separate line
                    var context = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, closeBraceNode);
                    var line = operationContext.ModificationsMaintainer.GetLineContent(context.Line);
                    if(context.Column == 0 || line.Length < context.Column)
                    {
                        return false;
                    }

                    // Here the text before the close brace is examined, indices 0 to Column - 2
                    // trimmed, so anything non-blank to the left of the brace yields true.
                    var bodyContent = line.Substring(0, context.Column - 1).Trim();
                    return !string.IsNullOrEmpty(bodyContent);
                }
                else if (!inCaseOnlyWhenLastBlockNodeIsTextualyNonExisting)
                {
                    var lastBlockNodeEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, lastNodeBeforeCloseBrace);
                    var closeBraceStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, closeBraceNode);

                    // For a visible last body node, true means it ends on the close brace's start
                    // line.
                    return lastBlockNodeEndLine == closeBraceStartLine;
                }
            }
            return null;
        }
    }
}
