/*
 * Sets spaces around the commas of a variable declaration list, with a separate setting for each
 * side. VariableDeclarationCommaSpaceBefore and VariableDeclarationCommaSpaceAfter each give 1 or
 * 0. Example: before off and after on turn `var a , b` into `var a, b`, and both on give `var a ,
 * b`. Every tag other than ArgumentComma gets null. The comma is matched by the same ArgumentComma
 * tag that the argument-list provider uses.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class VariablesDeclarationFormatterSpacesProvider : ISpacingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Only the comma gets a before-count, unlike argument lists, where no space before a comma
        /// is counted.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.ArgumentComma:
                    return this.GetSpacesBeforeComma(node, operationContext);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Only the comma gets an after-count, read from a different flag than the before side.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.ArgumentComma:
                    return this.GetSpacesAfterComma(node, operationContext);
                default:
                    return null;
            }
        }
        private uint? GetSpacesBeforeComma(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The flag maps to 1 or 0 and is never null.
            return (uint)(operationContext.Settings.Spacing.VariableDeclarationCommaSpaceBefore ? 1 : 0);
        }
        private uint? GetSpacesAfterComma(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // This flag is independent of the before-side flag, so asymmetric forms such as `a ,b`
            // are possible.
            return (uint)(operationContext.Settings.Spacing.VariableDeclarationCommaSpaceAfter ? 1 : 0);
        }
    }
}
