using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    [SpacingProvidersPartCapability()]
    internal class DoWhileStatementSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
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
                //before close parenthesis
                case SyntaxTag.CloseParenthesis: return this.GetSpacesBeforeCloseParenthesis(node, operationContext);
                default: return null;
            }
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
                //after keyword
                case SyntaxTag.WhileKeyword:
                    return this.GetSpacesAfterKeyword(node, operationContext);

                //after open parenthesis
                case SyntaxTag.OpenParenthesis: return this.GetSpacesAfterOpenParenthesis(node, operationContext);
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the spaces before close parenthesis.of do while header.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.WhileCloseParenthesisSpaceBefore ? 1u : 0u;
        }

        /// <summary>
        /// Gets the spaces after open parenthesis. of do while statement.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.WhileOpenParenthesisSpaceAfter ? 1u : 0u;
        }

        /// <summary>
        /// gets spaces after keyword settings
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesAfterKeyword(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (bool)operationContext.Settings.SpacesSettings.KeywordSpace ? 1u : 0u;
        }

        #endregion
    }
}
