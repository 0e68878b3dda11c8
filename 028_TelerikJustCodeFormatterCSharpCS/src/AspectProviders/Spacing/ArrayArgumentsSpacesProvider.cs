/*
 * Decides the spaces around brackets and commas. Commas always get a count from the
 * ArrayCommaInIndex settings. Brackets get a count only in one case: the node two levels up the
 * tree must be an instance array initializer or an implicit one. Any other ancestor, or none at
 * all, gives null. The public methods dispatch on the token's own tag, the bracket helpers go
 * through GetParentNodeTag, and a Node.None input returns null before the tree is asked anything.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class ArrayArgumentsSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        public uint? GetRequiredSpacesBefore(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // This guard keeps GetSyntaxTag from being asked about an absent node; the caller
            // simply gets null.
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
                case (int)SyntaxTags.Comma:
                    return this.GetSpacesBeforeComma(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Telerik.JustCode.CommonLanguageModel.Core.Node.None)
            {
                return null;
            }

            // There is no CloseBracket case here, so this provider never sets the space after a
            // closing bracket and returns null for it.
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case (int)SyntaxTags.OpenBracket:
                    return this.GetSpacesAfterOpenBracket(node, operationContext);
                case (int)SyntaxTags.Comma:
                    return this.GetSpacesAfterComma(node, operationContext);
            }

            return null;
        }

        /// <summary>
        /// This returns the syntax tag two levels above the node (its parent's parent), not the tag
        /// of its direct parent. It returns null when that grandparent is Node.None, and the
        /// bracket helpers pass that null straight on.
        /// </summary>
        private int? GetParentNodeTag(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentOfParentNode = operationContext.Ast.GetParentNode(operationContext.Ast.GetParentNode(node));
            if (parentOfParentNode == Telerik.JustCode.CommonLanguageModel.Core.Node.None)
            {
                return null;
            }

            return operationContext.Ast.GetSyntaxTag(parentOfParentNode);
        }

        private uint? GetSpacesBeforeOpenBracket(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentSyntaxTag = this.GetParentNodeTag(node, operationContext);
            if (parentSyntaxTag == null)
            {
                return null;
            }

            // The tags compared here come from Common.LanguageElements.SyntaxTags, a different set
            // from the token tags matched in the public methods. Only the two initializer kinds
            // get a count. For example, a grandparent tagged INSTANCE_IMPLICIT_ARRAY_INITIALIZER
            // with ArrayOpenBracketSpaceBefore true yields 1, while a grandparent with any other
            // tag yields null.
            switch (parentSyntaxTag)
            {
                case (int)Common.LanguageElements.SyntaxTags.INSTANCE_ARRAY_INITIALIZER:
                case (int)Common.LanguageElements.SyntaxTags.INSTANCE_IMPLICIT_ARRAY_INITIALIZER:
                    return (uint)(operationContext.Settings.SpacesSettings.ArrayOpenBracketSpaceBefore ? 1 : 0);
            }

            return null;
        }

        private uint? GetSpacesAfterOpenBracket(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentSyntaxTag = this.GetParentNodeTag(node, operationContext);
            if (parentSyntaxTag == null)
            {
                return null;
            }

            switch (parentSyntaxTag)
            {
                case (int)Common.LanguageElements.SyntaxTags.INSTANCE_ARRAY_INITIALIZER:
                case (int)Common.LanguageElements.SyntaxTags.INSTANCE_IMPLICIT_ARRAY_INITIALIZER:
                    return (uint)(operationContext.Settings.SpacesSettings.ArrayOpenBracketSpaceAfter ? 1 : 0);
            }

            return null;
        }

        private uint? GetSpacesBeforeCloseBracket(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentSyntaxTag = this.GetParentNodeTag(node, operationContext);
            if (parentSyntaxTag == null)
            {
                return null;
            }

            switch (parentSyntaxTag)
            {
                // This uses the same two-level ancestor check as the open bracket, so a close
                // bracket anywhere else gets null rather than 0.
                case (int)Common.LanguageElements.SyntaxTags.INSTANCE_ARRAY_INITIALIZER:
                case (int)Common.LanguageElements.SyntaxTags.INSTANCE_IMPLICIT_ARRAY_INITIALIZER:
                    return (uint)(operationContext.Settings.SpacesSettings.ArrayCloseBracketSpaceBefore ? 1 : 0);
            }

            return null;
        }

        private uint? GetSpacesBeforeComma(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Unlike the bracket helpers, comma spacing ignores the ancestors and always returns 1
            // or 0 from ArrayCommaInIndexSpaceBefore.
            return (uint)(operationContext.Settings.SpacesSettings.ArrayCommaInIndexSpaceBefore ? 1 : 0);
        }

        private uint? GetSpacesAfterComma(Telerik.JustCode.CommonLanguageModel.Core.Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (uint)(operationContext.Settings.SpacesSettings.ArrayCommaInIndexSpaceAfter ? 1 : 0);
        }
    }
}
