/*
 * Gives the required spaces inside and around the braces of a type body. Only the space before the
 * opening brace has its own TypeSpaceBeforeOpenBrace setting. The spaces after '{' and before '}'
 * reuse the Block settings, and the space after '}' is taken from
 * BlockSpacesProvider.GetSpacesAfterCloseBrace, so type braces follow block-brace rules apart from
 * that one case. Tags other than '{' and '}' return null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class TypeSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Before-counts: '{' uses the type setting and '}' the block setting, each giving 1 when
        /// its setting is true and 0 otherwise.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);

            switch (tag)
            {
                case CSharpSyntaxTag.OpenBraceToken:

                    return GetSpacesBeforeOpenBrace(node, operationContext);

                case CSharpSyntaxTag.CloseBraceToken:

                    return GetSpacesBeforeCloseBrace(node, operationContext);

                default:

                    return null;
            }
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);

            switch (tag)
            {
                case CSharpSyntaxTag.OpenBraceToken:

                    return GetSpacesAfterOpenBrace(node, operationContext);
                // The count after '}' is delegated to BlockSpacesProvider's static helper rather
                // than read from a setting here, so a change there also changes type bodies.
                case CSharpSyntaxTag.CloseBraceToken:

                    return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);

                default:

                    return null;
            }

        }

        private uint? GetSpacesBeforeOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.TypeSpaceBeforeOpenBrace ? 1U : 0U;
        }

        private uint? GetSpacesBeforeCloseBrace(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.BlockSpaceBeforeCloseBrace ? 1U : 0U;
        }

        private uint? GetSpacesAfterOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.BlockSpaceAfterOpenBrace ? 1U : 0U;
        }
    }
}
