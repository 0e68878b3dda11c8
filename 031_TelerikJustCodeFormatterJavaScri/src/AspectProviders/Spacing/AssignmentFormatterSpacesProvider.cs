/*
 * Pads the assignment token on both sides with one space or none, from the single
 * AssignmentOperatorSpace setting. Every other tag gets null. Example: on gives `a = b`, off gives
 * `a=b`. Because one flag drives both sides, a one-sided form such as `a =b` cannot come from this
 * provider.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class AssignmentFormatterSpacesProvider : ISpacingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Returns a count only for AssignToken and null for any other node.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.AssignToken:
                    return this.GetSpacesBeforeAssign(node, operationContext);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Mirrors GetRequiredSpacesBefore, with the same tag and the same setting.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case JavaScriptSyntaxTag.AssignToken:
                    return this.GetSpacesAfterAssign(node, operationContext);
                default:
                    return null;
            }
        }
        /// <summary>
        /// The flag maps to 1 or 0 and is never null.
        /// </summary>
        private uint? GetSpacesBeforeAssign(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.Spacing.AssignmentOperatorSpace ? 1 : 0);
        }
        /// <summary>
        /// Reads the same flag as GetSpacesBeforeAssign, keeping both sides equal.
        /// </summary>
        private uint? GetSpacesAfterAssign(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.Spacing.AssignmentOperatorSpace ? 1 : 0);
        }
    }
}
