/*
 * Gives space counts around the brackets of an array argument such as `a[i]`. ArrayMethodCallSpace
 * sets the space before `[`. ArrayArgumentSpace sets both the space after `[` and the space before
 * `]`, so the inner padding is symmetric: `a[ i ]` or `a[i]`. Each public method returns 1 or 0
 * for the bracket tags it handles and null for every other tag, including any space after `]`.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class ArrayArgumentsFormatterSpacesProvider : ISpacingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Example: with ArrayMethodCallSpace on and ArrayArgumentSpace off, `a[i]` becomes `a
        /// [i]`.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.OpenBracketToken:
                    return this.GetSpacesBeforeOpenBracket(node, operationContext);
                case JavaScriptSyntaxTag.CloseBracketToken:
                    return this.GetSpacesBeforeCloseBracket(node, operationContext);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Only the open bracket gets an after-count. After `]`, null is returned like for any
        /// other tag.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.OpenBracketToken:
                    return this.GetSpacesAfterOpenBracket(node, operationContext);
                default:
                    return null;
            }
        }
        private uint? GetSpacesBeforeOpenBracket(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The flag maps to 1 or 0 and is never null.
            return (uint)(operationContext.Settings.Spacing.ArrayMethodCallSpace ? 1 : 0);
        }
        private uint? GetSpacesBeforeCloseBracket(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Shares ArrayArgumentSpace with GetSpacesAfterOpenBracket so both inner edges match.
            return (uint)(operationContext.Settings.Spacing.ArrayArgumentSpace ? 1 : 0);
        }
        private uint? GetSpacesAfterOpenBracket(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.Spacing.ArrayArgumentSpace ? 1 : 0);
        }
    }
}
