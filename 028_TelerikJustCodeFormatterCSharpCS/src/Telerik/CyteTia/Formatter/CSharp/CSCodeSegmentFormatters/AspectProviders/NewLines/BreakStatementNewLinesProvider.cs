/*
 * Fixes the blank lines after a break statement that sits directly in a switch section. Both min
 * and max return the same value, so the count is exactly 1 or 0 depending on
 * BlankLineAfterBreakInsideSwitchStatement. Every other node gets null from both.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;

using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class BreakStatementNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (this.IsBreakInsideSwitchStatement(node, operationContext.Ast))
            {
                // Equal min and max pin the count: with the setting on, a blank line is always
                // added after the break and extra blank lines are removed down to one.
                return operationContext.Settings.BlankLines.BlankLineAfterBreakInsideSwitchStatement.Value ? 1 : 0;
            }
            
            return null;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (this.IsBreakInsideSwitchStatement(node, operationContext.Ast))
            {
                return operationContext.Settings.BlankLines.BlankLineAfterBreakInsideSwitchStatement.Value ? 1 : 0;
            }

            return null;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }

        /// <summary>
        /// True only when the parent is a SwitchBlock whose own parent is a SwitchStatement. The
        /// node's own tag is not examined, so the check relies on ancestry alone.
        /// </summary>
        private bool IsBreakInsideSwitchStatement(Node node, SyntaxTree ast)
        {
            Node includingNode = ast.GetParentNode(node);

            if ((CSharpSyntaxTag)ast.GetSyntaxTag(includingNode) == CSharpSyntaxTag.SwitchBlock)
            {
                includingNode = ast.GetParentNode(includingNode);

                if ((CSharpSyntaxTag)ast.GetSyntaxTag(includingNode) == CSharpSyntaxTag.SwitchStatement)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
