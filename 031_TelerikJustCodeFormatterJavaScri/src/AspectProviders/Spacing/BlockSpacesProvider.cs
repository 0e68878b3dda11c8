/*
 * Requires one space or none before an opening brace, from OpenBraceSpaceBefore, for example `if
 * (a) {` versus `if (a){`. It gives no after-count for any node, and other tags get null.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class BlockSpacesProvider : ISpacingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Only OpenBraceToken gets a before-count; the close brace and every other tag get null.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);

            switch (tag)
            {
                case JavaScriptSyntaxTag.OpenBraceToken:
                    return this.GetSpacesBeforeOpenBrace(node, operationContext);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Null for every node, so no space after a brace is set here.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return null;
        }

        /// <summary>
        /// The node argument is unused; the count depends only on the setting and is 1 or 0.
        /// </summary>
        private uint? GetSpacesBeforeOpenBrace(Node closeBraceNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.Spacing.OpenBraceSpaceBefore ? 1 : 0);
        }
    }
}
