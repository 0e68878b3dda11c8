/*
 * Gives space counts around property accessor braces and after an accessor's semicolon, reading
 * one boolean spacing setting per case. A true setting becomes 1 space and a false one 0. Other
 * tags get null. The space after an accessor close brace is delegated to BlockSpacesProvider, so
 * it follows the general block rule. Line requests are not supported and throw.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class AccessorSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Only the accessor open and close symbols get a "before" value; a semicolon gets one only
        /// in GetRequiredSpacesAfter.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case CSLMConstants.SyntaxTags.AccessorSourceSymbol:
                    return GetSpacesBeforeOpenBrace(node, operationContext);
                case CSLMConstants.SyntaxTags.AccessorSourceSymbolClose:
                    return GetSpacesBeforeCloseBrace(node, operationContext);
                default:
                    return null;
            }
        }
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case CSLMConstants.SyntaxTags.AccessorSourceSymbol:
                    return GetSpacesAfterOpenBrace(node, operationContext);
                case CSLMConstants.SyntaxTags.AccessorSourceSymbolClose:
                    return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);
                case CSLMConstants.SyntaxTags.Semicolon:
                    return GetSpacesAfterSemicolon(node, operationContext);
                default:
                    return null;
            }
        }
        private uint? GetSpacesBeforeOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The boolean setting is turned into 1 or 0 and cast to uint. The same pattern is used
            // for the other brace and semicolon settings.
            return (uint)(operationContext.Settings.SpacesSettings.AccessorSpaceBeforeOpenBrace ? 1 : 0);
        }

        private uint? GetSpacesBeforeCloseBrace(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Before the accessor close symbol, the general block setting applies, not an
            // accessor-specific one.
            return (uint)(operationContext.Settings.SpacesSettings.BlockSpaceBeforeCloseBrace ? 1 : 0);
        }

        private uint? GetSpacesAfterOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.BlockSpaceAfterOpenBrace ? 1 : 0);
        }

        /// <summary>
        /// A count is given only when the semicolon exists in the text, its parent accessor has a
        /// right sister with tag 291, and that sister starts on the line where the accessor ends.
        /// In every other case the result is null and the semicolon's spacing is not set here.
        /// </summary>
        private uint? GetSpacesAfterSemicolon(Node semicolonNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.DoesTextuallyExist(semicolonNode, true))
            {
                Node accessorNode = operationContext.Ast.GetParentNode(semicolonNode);
                if (accessorNode != Node.None)
                {
                    Node accessorCloseParenthesis = operationContext.Ast.GetRightSisterNode(accessorNode);

                    if (accessorCloseParenthesis != Node.None && operationContext.Ast.GetSyntaxTag(accessorCloseParenthesis) == 291 && operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, accessorNode) == operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, accessorCloseParenthesis))
                    {
                        return (uint)(operationContext.Settings.SpacesSettings.AccessorSpaceAfterSemicolon ? 1 : 0);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Line counts are outside this spacing provider; calling either line method throws
        /// NotSupportedException.
        /// </summary>
        public uint? GetRequiredLinesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            throw new System.NotSupportedException();
        }

        public uint? GetRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            throw new System.NotSupportedException();
        }
    }
}
