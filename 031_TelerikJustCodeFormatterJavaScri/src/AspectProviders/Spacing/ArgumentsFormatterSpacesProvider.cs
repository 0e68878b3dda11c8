/*
 * Gives space counts around the parentheses and commas of an argument list. Each public method
 * reads the node's syntax tag and returns 1 or 0 from a spacing setting for the tokens it handles,
 * and null for every other tag. MethodCallSpace sets the space before `(`. ArgumentSpace sets both
 * inner edges, so `f( a )` and `f(a)` are the only outcomes. ArgumentCommaSpace sets the space
 * after a comma. No count is given for the space before a comma or after `)`.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class ArgumentsFormatterSpacesProvider : ISpacingProvider<JavaScriptCodeStyleSettings>
    {
        
        /// <summary>
        /// Only the two parentheses get a before-count. Before `(` uses MethodCallSpace, giving `f
        /// (a)` when on and `f(a)` when off.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.OpenParenthesesToken:
                    return this.GetSpacesBeforeOpenParenthesis(node, operationContext);
                case JavaScriptSyntaxTag.CloseParenthesesToken:
                    return this.GetSpacesBeforeCloseParenthesis(node, operationContext);
                default:
                    return null;
            }
        }
        /// <summary>
        /// After-counts cover `(` and the argument comma. With ArgumentCommaSpace on, `f(a,b)`
        /// becomes `f(a, b)`.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.OpenParenthesesToken:
                    return this.GetSpacesAfterOpenParenthesis(node, operationContext);
                case JavaScriptSyntaxTag.ArgumentComma:
                    return this.GetSpacesAfterComma(node, operationContext);
                default:
                    return null;
            }
        }
        private uint? GetSpacesBeforeOpenParenthesis(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The bool maps to 1 or 0, and the uint then converts to uint?, so the private helpers
            // never return null.
            return (uint)(operationContext.Settings.Spacing.MethodCallSpace ? 1 : 0);
        }
        private uint? GetSpacesAfterComma(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.Spacing.ArgumentCommaSpace ? 1 : 0);
        }
        private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Shares ArgumentSpace with GetSpacesAfterOpenParenthesis, so padding inside the
            // parentheses is always the same on both sides.
            return (uint)(operationContext.Settings.Spacing.ArgumentSpace ? 1 : 0);
        }
        private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.Spacing.ArgumentSpace ? 1 : 0);
        }
    }
}
