/*
 * Sets the spaces around semicolons from the two for-header semicolon settings, each mapped to 1
 * or 0. Both public methods return null for Node.None or for any tag other than SemiColon. The tag
 * check does not look at the parent, so any semicolon node this provider is asked about receives
 * the for-header values.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    [SpacingProvidersPartCapability()]
    internal class ForHeaderStatementSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        #region Public Methods

        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                // Example: with the before setting off and the after setting on, the header
                // becomes for (i = 0; i < n; i++), with 0 spaces before each semicolon and 1
                // after.
                case SyntaxTag.SemiColon: return this.GetSpacesBeforeSemicolon(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case SyntaxTag.SemiColon: return this.GetSpacesAfterSemicolon(node, operationContext);
            }

            return null;
        }

        #endregion

        #region Private Methods

        private uint? GetSpacesBeforeSemicolon(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.SemicolonsInForHeaderSpaceBefore ? 1u : 0u;
        }

        private uint? GetSpacesAfterSemicolon(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Before and after read separate settings, so the two sides of a semicolon can differ.
            return (bool)operationContext.Settings.SpacesSettings.SemicolonsInForHeaderSpaceAfter ? 1u : 0u;
        }
        #endregion
    }
}
