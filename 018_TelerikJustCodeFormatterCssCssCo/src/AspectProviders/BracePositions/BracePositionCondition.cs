/*
 * Infers, during a learn operation, whether an existing brace sits on the same line as a
 * comparison node or on the next line aligned with it. The same-line case is checked first. The
 * next-line case needs a different line and equal indentation, measured in spaces with tabs
 * expanded to the context's indent size. Any other layout yields null, leaving the position
 * undetermined.
 */
namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.BracePositions
{
    using System;
    using System.Linq;
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;

    internal static class BracePositionCondition
    {
        public static BracePosition? InferBracePosition(Node braceNode, Node compareNode, LearnOperationContext<CssBasedLanguagesCodeStyleSettings> context)
        {
            if (IsSameLineBracePosition(braceNode, compareNode, context))
            {
                return BracePosition.Same;
            }

            if (IsNextLineBracePosition(braceNode, compareNode, context))
            {
                return BracePosition.NextLine;
            }

            return null;
        }

        private static bool IsSameLineBracePosition(Node braceNode, Node compareNode, LearnOperationContext<CssBasedLanguagesCodeStyleSettings> context)
        {
            // Both line numbers come from GetEndLine, so the test compares the lines on which the
            // two nodes end.
            int compareNodeEndLine = context.Maintainer.GetEndLine(context.Ast, compareNode);
            int braceNodeStartLine = context.Maintainer.GetEndLine(context.Ast, braceNode);

            return compareNodeEndLine == braceNodeStartLine;
        }

        private static bool IsNextLineBracePosition(Node braceNode, Node compareNode, LearnOperationContext<CssBasedLanguagesCodeStyleSettings> context)
        {
            if (IsSameLineBracePosition(braceNode, compareNode, context))
            {
                return false;
            }
            return IsIndentedAtNode(braceNode, compareNode, context);
        }

        private static bool IsIndentedAtNode(Node braceNode, Node compareNode, LearnOperationContext<CssBasedLanguagesCodeStyleSettings> context)
        {
            if (IsSameLineBracePosition(braceNode, compareNode, context))
            {
                return false;
            }

            // Comparing in spaces makes tab indentation and space indentation comparable.
            int braceNodeIndentationInSpaces = CalculateIndetationInSpaces(braceNode, context);
            int compareNodeIndentationInSpaces = CalculateIndetationInSpaces(compareNode, context);

            return compareNodeIndentationInSpaces == braceNodeIndentationInSpaces;
        }

        /// <summary>
        /// Reads the text from column 1 up to the node's start on its line and counts the tabs in
        /// it, so tab characters can be widened to IndentSize.
        /// </summary>
        private static int CalculateIndetationInSpaces(Node node, LearnOperationContext<CssBasedLanguagesCodeStyleSettings> context)
        {
            var location = context.Maintainer.GetStartLocation(context.Ast, node);
            var indentationInColumns = context.Maintainer.GetStartColumn(context.Ast, node);
            var indentationInChars = context.Maintainer.GetContent(location.Line, 1, location.Line, location.Column);
            var currentLineTabsCount = indentationInChars.Count(c => c == '\t');
            var tabsCountInSpaces = currentLineTabsCount * context.IndentSize;
            // Each tab counts as one column in the start column but as IndentSize spaces here, so
            // each tab adds IndentSize - 1; a start column of 10 with two tabs and IndentSize 4
            // gives 2*4 + 10 - 2 = 16.
            var totalIndetationSizeInSpaces = tabsCountInSpaces + indentationInColumns - currentLineTabsCount;

            return totalIndetationSizeInSpaces;
        }
    }
}
