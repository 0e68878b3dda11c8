/*
 * Decides, for each wrap element of a segment, whether the formatter breaks the line before it,
 * joins it back, or keeps its existing break, and measures line widths for those decisions. All
 * methods are static and take a FormatOperationContext; most positions come from its
 * ModificationsMaintainer, while an IWrappingProvider passed in supplies the language's wrap
 * elements, their order, their wrapped state and their indentation. ShouldWrapElement combines the
 * WrapStyle flags with ExceedsMaxLineWidth and ShouldPreserveInitialWrapState. The private readers
 * map C# and JavaScript settings to the wrapping switches and the line limit, with fixed defaults
 * for any other settings type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.Wrapping
{
    public static class WrappingProviderHelper<T> where T : ISharedSettingObject
    {
        /// <summary>
        /// Checks run in a fixed order, and the first one that decides wins: the opt-out styles,
        /// the first-element rule, the always-wrap styles, the if-needed checks, and last the width
        /// of wrapElement itself unless preWrap is set. node is the segment whose wrap elements
        /// wrappingProvider lists; getLineIndentation maps a line number to that line's
        /// indentation.
        /// </summary>
        public static bool ShouldWrapElement(Node wrapElement, Node node, WrapStyle wrapStyleOption, FormatOperationContext<T> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, IWrappingProvider<T> wrappingProvider, bool preWrap)
        {
            // never
            if (wrapStyleOption.HasFlag(WrapStyle.DoNotWrap) || (wrapStyleOption.HasFlag(WrapStyle.DoNotChange) && !IsWrappingEnabled(operationContext)))
            {
                return false;
            }

            // The first wrap element can only be wrapped when the style carries SameAsInitial.
            var firstWrapElementNode = wrappingProvider.GetFirstWrapElement(node, operationContext);
            // same as initial
            if (wrapElement == firstWrapElementNode && !wrapStyleOption.HasFlag(WrapStyle.SameAsInitial))
            {
                return false;
            }

            // always on all elements
            if (wrapStyleOption.IsWrapAllAlways())
            {
                return true;
            }

            // always
            if (wrapStyleOption.IsWrapAlways())
            {
                // first element
                if (wrapStyleOption.HasFlag(WrapStyle.SameAsInitial))
                {
                    if (wrapElement == firstWrapElementNode)
                    {
                        return true;
                    }
                }
                else
                {
                    // Without SameAsInitial the first element has already returned false above, so
                    // plain always-wrap forces a break only before the second element; later
                    // elements fall through to the checks below.
                    var secondWrapElementNode = wrappingProvider.GetSecondWrapElement(node, operationContext);
                    // if the second node exists and it's the segment node
                    if (secondWrapElementNode != Node.None && wrapElement == secondWrapElementNode)
                    {
                        return true;
                    }
                }
            }

            // if it is not first element to wrap/unwrap, check the line width
            if (wrapStyleOption.HasFlag(WrapStyle.IfNeeded) && wrapStyleOption.HasFlag(WrapStyle.DoNotChange))
            {
                // Only the last element, in GetWrapElements order, that starts on wrapElement's
                // line is measured; Last throws if no listed element starts on that line.
                var wrapElementLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement);
                var wrapElements = wrappingProvider.GetWrapElements(node, operationContext);
                var lastWrapElementOnTheLine = wrapElements.Last(w => operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, w) == wrapElementLine);
                if (ExceedsMaxLineWidth(node, lastWrapElementOnTheLine, operationContext, indentationSize, getLineIndentation, wrappingProvider))
                {
                    return true;
                }

                // An earlier element that is wrapped, with a break that
                // ShouldPreserveInitialWrapState does not keep, forces this element to wrap as
                // well.
                if (wrapElements.TakeWhile(w => w != wrapElement).Any(e => wrappingProvider.IsElementWrapped(e, operationContext) && !ShouldPreserveInitialWrapState(e, wrappingProvider.GetNodeForWrapElement(e, operationContext, false), operationContext)))
                {
                    return true;
                }
            }

            // With preWrap set, the final width check on wrapElement itself is skipped.
            if (preWrap)
            {
                return false;
            }

            // if it is first element to wrap/unwrap(preWrap is false), check the line width
            return ExceedsMaxLineWidth(node, wrapElement, operationContext, indentationSize, getLineIndentation, wrappingProvider);
        }

        /// <summary>
        /// Estimates the width of the line that ends with wrapElement: the element's furthest end
        /// column, minus the column of the first node on its line, plus that line's indentation,
        /// plus one. Example: end column 90, first node at column 9 and indentation 8 give 90 - 9 +
        /// 8 + 1 = 90, which exceeds a limit of 80.
        /// </summary>
        public static bool ExceedsMaxLineWidth(Node segmentNode, Node wrapElement, FormatOperationContext<T> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, IWrappingProvider<T> wrappingProvider)
        {

            var wrapElementLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement);
            var maxEndColumnOfWrapElement = wrappingProvider.GetMaxEndColumnOfWrapElement(wrapElement, operationContext);
            var wrapElementLineIndentation = getLineIndentation(wrapElementLine);

            var wrapElementFirstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            var firstNodeColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, wrapElementFirstNode);

            var lineLength = maxEndColumnOfWrapElement - firstNodeColumn + wrapElementLineIndentation + 1; // 1 is for end of the line

            // For settings other than C# or JavaScript the limit is 0, so any positive length
            // counts as too long.
            var maxLineLength = GetMaxLineLength(operationContext);
            if (lineLength > maxLineLength)
            {
                return true;
            }

            // The second comparison matters only when an element before wrapElement is already
            // wrapped; it then adds the repeated wrap indentation, so it can only turn a false
            // result into true.
            var wrapElements = wrappingProvider.GetWrapElements(segmentNode, operationContext).TakeWhile(e => e != wrapElement).ToList();
            var elementIsWrapped = wrapElements.Any(e => wrappingProvider.IsElementWrapped(e, operationContext));
            if (elementIsWrapped)
            {
                // go through the elements with lower index and if some of them has different line number exclude the lines between
                var i = wrapElements.Count - 1;
                var firstSameLineElement = wrapElement;
                while (i >= 0)
                {
                    var previousElement = wrapElements[i];
                    var previousElementLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, previousElement);
                    if (previousElementLine != wrapElementLine)
                    {
                        break;
                    }

                    firstSameLineElement = previousElement;
                    i -= 1;
                }

                var repeateInEveryLineIndentationSize = wrappingProvider.GetWrapElementIndentationSize(firstSameLineElement, segmentNode, operationContext, indentationSize);
                lineLength += repeateInEveryLineIndentationSize;
            }

            if (lineLength > maxLineLength)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calculate the max ending column of a wrap element span
        /// </summary>
        /// <returns>max ending column of a wrap element span</returns>
        public static int GetMaxEndColumnOfWrapElement(FormatOperationContext<T> operationContext, Node wrapElement)
        {
            var wrapElementSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, wrapElement);
            var elementContent = operationContext.ModificationsMaintainer.GetContent(wrapElementSpan.StartLine, 1, wrapElementSpan.EndLine, wrapElementSpan.EndColumn);
            var lines = elementContent.SplitInLines();
            var maxColumnOfSplitElementInLines = lines.Max(line => line.Length);

            var lineLength = maxColumnOfSplitElementInLines + 1; // 1 is for end of the line
            return lineLength;
        }

        /// <summary>
        /// When will this method return true? 
        /// Sometimes we are blindly setting the wrap style for property without check
        /// If the wrap style if WrapStyle.IfNeeded for example we should not add wrap but it not harm anything if the wrap exists when wrap is not needed
        /// </summary>
        /// <returns>True if the line should be unwrapped</returns>
        public static bool ShouldUnWrapElement(Node wrapElement, WrapStyle wrapStyleOption, Node node, FormatOperationContext<T> operationContext, IWrappingProvider<T> wrappingProvider)
        {
            // if wrapping disabled in CodeStyleSettings.Wrapping, no forced wrapping should happen
            if (!IsWrappingEnabled(operationContext))
            {
                return false;
            }

            // if it should not be wrapped
            if (wrapStyleOption.HasFlag(WrapStyle.DoNotWrap) || wrapStyleOption.HasFlag(WrapStyle.DoNotChange))
            {
                return true;
            }

            // same as initial
            var firstWrapElement = wrappingProvider.GetFirstWrapElement(node, operationContext);
            if (wrapElement == firstWrapElement && !wrapStyleOption.HasFlag(WrapStyle.SameAsInitial))
            {
                return true;
            }

            // always on all elements
            if (wrapStyleOption.IsWrapAllAlways())
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// With SameAsInitial, returns the first wrap element and its start column only when the
        /// style also has DoNotChange and that element is not wrapped; without SameAsInitial it
        /// returns them whenever the element exists. Any other path gives Node.None and column 0,
        /// so test the node before trusting the column.
        /// </summary>
        public static Node GetNodeForIndentationAtColumn(Node segmentNode, WrapStyle wrapStyleOption, FormatOperationContext<T> operationContext, out int indentationColumn, IWrappingProvider<T> wrappingProvider)
        {
            var firstWrapElementNode = wrappingProvider.GetFirstWrapElement(segmentNode, operationContext);
            if (wrapStyleOption.HasFlag(WrapStyle.SameAsInitial))
            {
                // indentation column is the column where the first wrap element 
                if (firstWrapElementNode != Node.None && wrapStyleOption.HasFlag(WrapStyle.DoNotChange) && !wrappingProvider.IsElementWrapped(firstWrapElementNode, operationContext))
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, firstWrapElementNode);
                    return firstWrapElementNode;
                }
            }
            else
            {
                if (firstWrapElementNode != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, firstWrapElementNode);
                    return firstWrapElementNode;
                }
            }

            indentationColumn = 0;
            return Telerik.JustCode.CommonLanguageModel.Core.Node.None;
        }

        public static Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<T> operationContext)
        {
            return segmentNode; // valid for method invocation and method parameters
        }

        /// <summary>
        /// Adds the node's offset from the first node on its line to the line's fixed indentation,
        /// so the leading whitespace actually present on the line does not count. Example: fixed
        /// indentation 8, first node at column 5 and node at column 21 give 21 - 5 + 8 = 24.
        /// </summary>
        public static int InferNodeIndentation(Node node, FormatOperationContext<T> operationContext)
        {
            var nodeLineNumber = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
            var lineIndentation = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeLineNumber);
            var nodeStartColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, node);

            var wrapElementFirstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, node);
            var firstElementColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, wrapElementFirstNode);

            var indentation = (nodeStartColumn - firstElementColumn) + lineIndentation;
            return indentation;
        }

        public static bool ShouldPreserveInitialWrapState(Node wrapElement, Node nodeForWrapElement, FormatOperationContext<T> operationContext)
        {
            if (!IsWrappingEnabled(operationContext))
            {
                return false;
            }

            if (!ShouldPreserveNewLinesWhenWrapping(operationContext))
            {
                return false;
            }

            if (wrapElement == Node.None || nodeForWrapElement == Node.None)
            {
                return false;
            }

            // These lines are read from Ast itself, not through ModificationsMaintainer like the
            // other position lookups in this class.
            var wrapElementStartLine = operationContext.Ast.GetStartLine(wrapElement);
            var nodeForWrapElementEndLine = operationContext.Ast.GetEndLine(nodeForWrapElement);
            return wrapElementStartLine != nodeForWrapElementEndLine && wrapElementStartLine != 0 && nodeForWrapElementEndLine != 0;
        }

        /// <summary>
        /// Applies ShouldPreserveInitialWrapState to the segment's first wrap element and the node
        /// the provider pairs with it; the repeated guards return false before the provider is
        /// called, and a missing first element also gives false.
        /// </summary>
        public static bool ShouldPreserveFirstElementInitialWrapState(Node segmentNode, FormatOperationContext<T> operationContext, IWrappingProvider<T> provider)
        {
            if (!IsWrappingEnabled(operationContext))
            {
                return false;
            }

            if (!ShouldPreserveNewLinesWhenWrapping(operationContext))
            {
                return false;
            }

            if (segmentNode == Node.None)
            {
                return false;
            }

            var firstWrapElementNode = provider.GetFirstWrapElement(segmentNode, operationContext);
            if (firstWrapElementNode != Node.None)
            {
                var nodeForWrapElement = provider.GetNodeForWrapElement(firstWrapElementNode, operationContext, false);
                return ShouldPreserveInitialWrapState(firstWrapElementNode, nodeForWrapElement, operationContext);
            }

            return false;
        }

        /// <summary>
        /// Returns the element just before the first occurrence of wrapElement, or Node.None when
        /// wrapElement comes first or the list is empty; if wrapElement is not in the list, the
        /// last element of the list is returned.
        /// </summary>
        public static Node GetPreviousWrapElement(IEnumerable<Node> wrapElements, Node wrapElement, FormatOperationContext<T> operationContext)
        {
            var previousParameters = wrapElements.TakeWhile(elem => elem != wrapElement);
            if (previousParameters.Any())
            {
                return previousParameters.Last();
            }
            return Node.None;
        }

        /// <summary>
        /// Counts leading spaces and tabs at one each, so a tab, two spaces and then code give 3; a
        /// null or empty line gives 0.
        /// </summary>
        public static int InferLineLeadingEmptySpaces(int lineNumber, FormatOperationContext<T> operationContext)
        {
            var startOfLine = 0;
            var currentLineContent = operationContext.ModificationsMaintainer.GetLineContent(lineNumber);
            if (!string.IsNullOrEmpty(currentLineContent))
            {
                startOfLine = currentLineContent.TakeWhile(ch => ch == ' ' || ch == '\t').Count();
            }

            return startOfLine;
        }

        /// <summary>
        /// Trim also removes line breaks, so nodes separated only by blank lines give true, while
        /// any comment or code between them gives false.
        /// </summary>
        public static bool HasOnlyWhitespacesBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node from, Node to)
        {
            var text = maintainer.GetContent(
                maintainer.GetEndLine(ast, from),
                maintainer.GetEndColumn(ast, from),
                maintainer.GetStartLine(ast, to),
                maintainer.GetStartColumn(ast, to));
            return text.Trim() == string.Empty;
        }

        /// <summary>
        /// Compares start columns rather than nodes, so any node starting at the column of the
        /// line's first node qualifies; Node.None gives false.
        /// </summary>
        public static bool IsFirstRealNodeOnLine(Node node, FormatOperationContext<T> operationContext)
        {
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, node);
            if (node != Node.None && firstNodeOnLine != Node.None)
            {
                var columnStart = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, firstNodeOnLine);
                var columnStart2 = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, node);

                return columnStart == columnStart2;
            }

            return false;
        }

        /// <summary>
        /// Only C# settings can turn wrapping off; JavaScript and any other settings type count as
        /// enabled.
        /// </summary>
        private static bool IsWrappingEnabled(FormatOperationContext<T> operationContext)
        {
            return !(operationContext.Settings is CSharpCodeStyleSettings) || (operationContext.Settings as CSharpCodeStyleSettings).WrappingSettings.EnableCodeWrapping;
        }

        /// <summary>
        /// Unlike the wrapping switch, this defaults to false, so only C# settings can turn
        /// preservation on.
        /// </summary>
        private static bool ShouldPreserveNewLinesWhenWrapping(FormatOperationContext<T> operationContext)
        {
            return operationContext.Settings is CSharpCodeStyleSettings && (operationContext.Settings as CSharpCodeStyleSettings).WrappingSettings.PreserveNewLinesWhenWrapping;
        }

        private static int GetMaxLineLength(FormatOperationContext<T> operationContext)
        {
            if (operationContext.Settings is CSharpCodeStyleSettings)
            {
                return (operationContext.Settings as CSharpCodeStyleSettings).WrappingSettings.MaxLineLength.Value;
            }

            if (operationContext.Settings is JavaScriptCodeStyleSettings)
            {
                return (operationContext.Settings as JavaScriptCodeStyleSettings).Wrapping.MaxLineLength.Value;
            }

            return 0;
        }
    }
}
