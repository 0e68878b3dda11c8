/*
 * Controls the spaces just inside the parentheses of a sizeof expression: after the opening
 * parenthesis and before the closing one. Unlike the parenthesized-expression provider, each side
 * has its own setting. Node.None and unmatched tags return null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class SizeofExpressionSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// The values are the same as the parenthesized-expression tags, so the tag alone does not
        /// tell the two kinds apart.
        /// </summary>
        private const int SizeofExpressionOpenParenthesis = 154;
        private const int SizeofExpressionCloseParenthesis = 155;

        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Returns early so that Node.None never reaches GetSyntaxTag.
            if (node == Node.None)
            {
                return null;
            }

            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                // On the left side only the closing parenthesis counts; an opening one falls
                // through to null.
                case SizeofExpressionCloseParenthesis:
                    return GetSpacesBeforeCloseParenthesis(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                // On the right side only the opening parenthesis counts; a closing one falls
                // through to null.
                case SizeofExpressionOpenParenthesis:
                    return GetSpacesAfterOpenParenthesis(node, operationContext);
            }

            return null;
        }

        /// <summary>
        /// Gets the spaces before the close parenthesis.
        /// </summary>
        private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // SizeofCloseParenthesisSpaceBefore true gives 1 and false gives 0.
            return spacesSettings.SizeofCloseParenthesisSpaceBefore ? (uint)1 : 0;
        }

        /// <summary>
        /// Gets the spaces after the open parenthesis.
        /// </summary>
        private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // Independent of the closing-side setting: true here with that one false gives 1 after
            // the opening parenthesis and 0 before the closing one.
            return spacesSettings.SizeofOpenParenthesisSpaceAfter ? (uint)1 : 0;
        }
    }
}
