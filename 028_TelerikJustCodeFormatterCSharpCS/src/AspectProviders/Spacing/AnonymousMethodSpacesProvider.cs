/*
 * Gives the space counts around the braces of an anonymous method body. It dispatches on the
 * token's tag as the anonymous-class provider does, but it has no comma case, so a comma passed
 * here gets null. The counts before and after an open brace, and before a close brace, come from
 * AnonymousMethod booleans turned into 1 or 0. After a close brace the count comes from
 * BlockSpacesProvider, and any other tag yields null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class AnonymousMethodSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        public uint? GetRequiredSpacesBefore(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case (int)SyntaxTags.OpenBrace:
                    return this.GetSpacesBeforeOpenBrace(node, operationContext);
                case (int)SyntaxTags.CloseBrace:
                    return this.GetSpacesBeforeCloseBrace(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case (int)SyntaxTags.OpenBrace:
                    return this.GetSpacesAfterOpenBrace(node, operationContext);
                case (int)SyntaxTags.CloseBrace:
                    // No AnonymousMethod setting affects the space after the closing brace; the
                    // count is whatever BlockSpacesProvider computes for this node.
                    return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);
            }

            return null;
        }

        private uint? GetSpacesBeforeOpenBrace(Telerik.JustCode.CommonLanguageModel.Core.Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A true setting gives 1 and a false one gives 0. Once a brace tag has matched, the
            // result is never null.
            return (uint)(operationContext.Settings.SpacesSettings.AnonymousMethodSpaceBeforeOpenBrace ? 1 : 0);
        }

        private uint? GetSpacesBeforeCloseBrace(Telerik.JustCode.CommonLanguageModel.Core.Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.AnonymousMethodSpaceBeforeCloseBrace ? 1 : 0);
        }

        private uint? GetSpacesAfterOpenBrace(Telerik.JustCode.CommonLanguageModel.Core.Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.AnonymousMethodSpaceAfterOpenBrace ? 1 : 0);
        }
    }
}
