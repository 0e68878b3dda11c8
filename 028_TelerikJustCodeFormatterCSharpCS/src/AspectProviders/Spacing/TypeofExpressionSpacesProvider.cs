/*
 * Sets the spaces just inside the parentheses of a typeof expression: after '(' and before ')',
 * each 1 when its Typeof setting is true and 0 when false. Node.None and every other tag,
 * including the typeof keyword, return null, so no count is required for them.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class TypeofExpressionSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Only ')' is handled on the before side; '(' gets no before-count, so the gap between the
        /// keyword and '(' is not set by this provider.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            int tag = operationContext.Ast.GetSyntaxTag(node);

            switch (tag)
            {
                case CSharpSyntaxTag.CloseParenToken:
                    return GetSpacesBeforeCloseParenthesis(node, operationContext);

                default:

                    return null;
            }
        }

        /// <summary>
        /// Only '(' is handled on the after side; for example, TypeofOpenParenthesisSpaceAfter set
        /// to true gives 1 space after '('.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            int tag = operationContext.Ast.GetSyntaxTag(node);

            switch (tag)
            {
                case CSharpSyntaxTag.OpenParenToken:
                    return GetSpacesAfterOpenParenthesis(node, operationContext);

                default:

                    return null;
            }
        }

        private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.TypeofCloseParenthesisSpaceBefore ? 1U : 0U;
        }

        private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.TypeofOpenParenthesisSpaceAfter ? 1U : 0U;
        }
    }
}
