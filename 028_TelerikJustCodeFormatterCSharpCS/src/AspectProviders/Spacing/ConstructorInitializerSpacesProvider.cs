/*
 * Sets the spaces on either side of a colon from two constructor-initializer settings, each turned
 * into 1 or 0. Both public methods return null for Node.None and for any tag other than Colon. The
 * private helpers do not look at the node, so every colon this provider is asked about gets the
 * constructor-initializer values.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    [SpacingProvidersPartCapability()]
    internal class ConstructorInitializerSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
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
                // The before and after sides are decided independently. Example: with the before
                // setting on and the after setting off, a colon gets 1 space before it and 0
                // after.
                case SyntaxTag.Colon: return this.GetSpacesBeforeColon(node, operationContext);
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
                // Uses the same Node.None and tag filter as the before side, but reads the after
                // setting.
                case SyntaxTag.Colon: return this.GetSpacesAfterColon(node, operationContext);
            }

            return null;
        }

        #endregion

        #region Private Methods

        private uint? GetSpacesBeforeColon(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.ConstructorInitializerColonSpaceBefore ? 1u : 0u;
        }

        private uint? GetSpacesAfterColon(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.ConstructorInitializerColonSpaceAfter ? 1u : 0u;
        }
        #endregion
    }
}
