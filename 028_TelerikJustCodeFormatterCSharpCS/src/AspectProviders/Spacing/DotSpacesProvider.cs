/*
 * Turns two dot-spacing settings into 1 or 0 spaces before and after a dot token. Each public
 * method fetches the node's syntax tag. For DotToken only, it calls a private helper that reads
 * one boolean setting; every other tag returns null. The helpers ignore where the dot sits, so
 * every dot-tagged node gets the same setting whatever its context.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    [SpacingProvidersPartCapability()]
    internal class DotSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        #region Public Methods

        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The tag is read directly from the node passed in, with no Node.None check before the
            // lookup.
            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case SyntaxTag.DotToken: return this.GetSpacesBeforeDot(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case SyntaxTag.DotToken: return this.GetSpacesAfterDot(node, operationContext);
            }

            return null;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Gets the spaces before dot. - settings
        /// </summary>
        /// <param name="openBraceNode">The open brace node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesBeforeDot(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The result depends only on DotSpaceBefore; the node argument plays no part in it.
            return (bool)operationContext.Settings.SpacesSettings.DotSpaceBefore ? 1u : 0u;
        }

        /// <summary>
        /// Gets the spaces after dot. - settings
        /// </summary>
        /// <param name="openBraceNode">The open brace node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesAfterDot(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Example: with DotSpaceBefore and DotSpaceAfter both off, the result is 0 and 0,
            // producing a.b. With both on, the result is 1 and 1, producing a . b.
            return (bool)operationContext.Settings.SpacesSettings.DotSpaceAfter ? 1u : 0u;
        }

        #endregion
    }
}
