using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class BreakStatementNewLinesProvider : NewLinesProvider<JavaScriptCodeStyleSettings>
    { 
        #region Overrides of NewLinesProvider<JavaScriptCodeStyleSettings>

        /// <summary>
        /// Gets the minimum required number of lines after the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The current operation context.</param>
        /// <param name="isNextConstructSimilar">if set to true the next construct is similar.</param>
        /// <returns>The mandatory amount of lines required after the specified node or null.</returns>
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        { 
            if (IsBreakInsideSwitchStatement(node, operationContext.Ast))
            {
                return operationContext.Settings.BlankLines.BlankLineAfterBreakInsideSwitchStatement ? 1 : 0;
            }

            return null;
        }

        /// <summary>
        /// Gets the maximum required number of lines after the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The current operation context.</param>
        /// <param name="isNextConstructSimilar">if set to <c>true</c> the next construct is similar.</param>
        /// <returns>The maximum amount of lines allowed after the specified node or null.</returns>
        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (IsBreakInsideSwitchStatement(node, operationContext.Ast))
            {
                return operationContext.Settings.BlankLines.BlankLineAfterBreakInsideSwitchStatement ? 1 : 0;
            }

            return null;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return false;
        }

        #endregion

        private bool IsBreakInsideSwitchStatement(Node node, SyntaxTree ast)
        {
            Node parent = ast.GetParentNode(node);

            if (ast.GetSyntaxTag(parent) == SyntaxTags.BLOCK_STATEMENT)
            {
                parent = ast.GetParentNode(parent);
                if (ast.GetSyntaxTag(parent) == SyntaxTags.SWITCH_STATEMENT)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
