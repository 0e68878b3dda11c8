/*
 * Supplies bracket spacing from the shared array bracket settings, with no check of where the
 * bracket sits in the tree. An open bracket gets counts before and after it, while a close bracket
 * gets a count only before it. Node.None and all other tags give null. ArrayTypeSpacesProvider and
 * the initializer branch of ArrayArgumentsSpacesProvider read the same three ArrayOpenBracket and
 * ArrayCloseBracket settings, so changing one of them changes all three providers.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.LanguageElements;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class ArrayImplicitCreationSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        public uint? GetRequiredSpacesBefore(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The None check comes first so the tree is never asked for the tag of an absent node.
            if (node == Telerik.JustCode.CommonLanguageModel.Core.Node.None)
            {
                return null;
            }

            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case (int)SyntaxTags.OpenBracket:
                    return this.GetSpacesBeforeOpenBracket(node, operationContext);
                case (int)SyntaxTags.CloseBracket:
                    return this.GetSpacesBeforeCloseBracket(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Telerik.JustCode.CommonLanguageModel.Core.Node.None)
            {
                return null;
            }

            // Only OpenBracket has an after-count here; a close bracket returns null, so this
            // provider leaves the space after it unset.
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case (int)SyntaxTags.OpenBracket:
                    return this.GetSpacesAfterOpenBracket(node, operationContext);
            }

            return null;
        }

        private uint? GetSpacesBeforeOpenBracket(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Unlike ArrayArgumentsSpacesProvider, this makes no ancestor check. With
            // ArrayOpenBracketSpaceBefore true, every open bracket sent here gets 1.
            return (uint)(operationContext.Settings.SpacesSettings.ArrayOpenBracketSpaceBefore ? 1 : 0);
        }

        private uint? GetSpacesAfterOpenBracket(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.ArrayOpenBracketSpaceAfter ? 1 : 0);
        }

        private uint? GetSpacesBeforeCloseBracket(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.ArrayCloseBracketSpaceBefore ? 1 : 0);
        }
    }
}
