using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Lines;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    /// <summary>
    /// Open and close curly braces spacing for explicit lambda block.
    /// </summary>
    [SpacingProvidersPartCapability()]
    internal class ExplicitLambdaSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        #region Public Methods

        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case SyntaxTag.OpenBrace: return this.GetSpacesBeforeOpenBrace(node, operationContext);
                case SyntaxTag.CloseBrace: return this.GetSpacesBeforeCloseBrace(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                case SyntaxTag.OpenBrace: return this.GetSpacesAfterOpenBrace(node, operationContext);
                case SyntaxTag.CloseBrace: return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the spaces before open brace. (lambda block)
        /// </summary>
        /// <param name="openBraceNode">The open brace node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesBeforeOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return null;
        }

        /// <summary>
        /// Gets the spaces before close brace. (lambda block)
        /// </summary>
        /// <param name="closeBraceNode">The close brace node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesBeforeCloseBrace(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.ExplicitLambdaSpaceBeforeCloseBrace ? 1u : 0u;
        }

        /// <summary>
        /// Gets the spaces after open brace. (lambda block)
        /// </summary>
        /// <param name="openBraceNode">The open brace node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesAfterOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.ExplicitLambdaSpaceAfterOpenBrace ? 1u : 0u;
        }

        #endregion
    }
}
