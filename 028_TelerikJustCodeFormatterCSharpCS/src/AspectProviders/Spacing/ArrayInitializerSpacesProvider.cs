/*
 * Gives the space counts around the braces and commas of an array initializer list, dispatched on
 * the token's own syntax tag. The open brace, close brace and comma each get a before-count from
 * an ArrayInitializer setting. The open brace and comma also get an after-count from those
 * settings, but the close brace takes its after-count from BlockSpacesProvider. Any tag outside
 * these three gives null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.LanguageElements;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class ArrayInitializerSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        public uint? GetRequiredSpacesBefore(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Matching uses only the token's tag, so every open brace, close brace or comma passed
            // to this provider is treated as part of an initializer.
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case (int)SyntaxTags.OpenBrace:
                    return this.GetSpacesBeforeOpenBrace(node, operationContext);
                case (int)SyntaxTags.CloseBrace:
                    return this.GetSpacesBeforeCloseBrace(node, operationContext);
                case (int)SyntaxTags.Comma:
                    return this.GetSpacesBeforeComma(node, operationContext);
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
                    // The space after the closing brace is not an ArrayInitializer setting; it is
                    // whatever BlockSpacesProvider computes for this node.
                    return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);
                case (int)SyntaxTags.Comma:
                    return this.GetSpacesAfterComma(node, operationContext);
            }

            return null;
        }

        private uint? GetSpacesBeforeOpenBrace(Telerik.JustCode.CommonLanguageModel.Core.Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Each helper casts the int 1 or 0 to uint, so a matched brace or comma always gets a
            // definite count and never null.
            return (uint)(operationContext.Settings.SpacesSettings.ArrayInitializerSpaceBeforeOpenBrace ? 1 : 0);
        }

        private uint? GetSpacesBeforeCloseBrace(Telerik.JustCode.CommonLanguageModel.Core.Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.ArrayInitializerSpaceBeforeCloseBrace ? 1 : 0);
        }

        private uint? GetSpacesBeforeComma(Telerik.JustCode.CommonLanguageModel.Core.Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // For example, with BeforeComma false and AfterComma true, each comma in { 1, 2, 3 }
            // gets 0 before and 1 after, giving 1, 2.
            return (uint)(operationContext.Settings.SpacesSettings.ArrayInitializerSpaceBeforeComma ? 1 : 0);
        }

        private uint? GetSpacesAfterOpenBrace(Telerik.JustCode.CommonLanguageModel.Core.Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.ArrayInitializerSpaceAfterOpenBrace ? 1 : 0);
        }

        private uint? GetSpacesAfterComma(Telerik.JustCode.CommonLanguageModel.Core.Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A true ArrayInitializerSpaceAfterComma gives 1 after every comma routed here,
            // including a trailing comma before the closing brace.
            return (uint)(operationContext.Settings.SpacesSettings.ArrayInitializerSpaceAfterComma ? 1 : 0);
        }
    }
}
