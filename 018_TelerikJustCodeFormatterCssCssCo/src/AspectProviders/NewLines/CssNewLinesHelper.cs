/*
 * Supplies new-line decisions for CSS-based languages: the interface members pass straight to the
 * shared NewLinesHelper, and two static checks answer sibling and same-line questions for other
 * formatters. The checks read the syntax tree and the modifications maintainer on the operation
 * context.
 */
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CommonLanguageModel.Data.Core;

    internal class CssNewLinesHelper : INewLinesHelper<CssBasedLanguagesCodeStyleSettings>
    {
        #region INewLinesHelper<...> Members

        public int InferNewLinesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<CssBasedLanguagesCodeStyleSettings>.InferNewLinesBefore(node, operationContext);
        }

        public int InferNewLinesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<CssBasedLanguagesCodeStyleSettings>.InferNewLinesAfter(node, operationContext);
        }

        #endregion

        /// <summary>
        /// True only when the node has a right sister whose syntax tag is 64; Less and CSS settings
        /// get the same comparison.
        /// </summary>
        public static bool IsRightSisterClosingBrace(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var rightSisterNode = operationContext.Ast.GetRightSisterNode(node);

            if (operationContext.Settings is LessCodeStyleSettings)
            {
                return rightSisterNode != Node.None &&
                    operationContext.Ast.GetSyntaxTag(rightSisterNode) == 64;
            }
            
            return rightSisterNode != Node.None &&
                operationContext.Ast.GetSyntaxTag(rightSisterNode) == 64;
        }

        public static bool AreTwoNodesOnTheSameLine(Node firstNode, Node secondNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (firstNode != Node.None && secondNode != Node.None)
            {
                var nodeLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, firstNode);
                var currRuleLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, secondNode);

                return nodeLine == currRuleLine;
            }

            // A missing node on either side counts as not on the same line.
            return false;
        }
    }
}
