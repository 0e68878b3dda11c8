/*
 * Sets the spaces around the dot tokens of a namespace declaration from two VB spacing settings.
 * Each spacing query checks the node's syntax tag. A DotToken gets 1 or 0 spaces depending on its
 * setting, and any other tag gets null, so this provider sets no value for it. Both line queries
 * always return null, so line breaks are left to other rules.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.Spacing
{
    internal class NamespaceDeclarationSpacesProvider : ISpacingProvider<VBCodeStyleSettings>
    {
        /// <summary>
        /// The tag is read through the context's syntax tree, so the node must belong to
        /// operationContext.Ast.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);

            switch(nodeSyntaxTag)
            {
                case (int)SyntaxKinds.DotToken:
                    return this.GetSpacesBeforeDot(operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);

            switch (nodeSyntaxTag)
            {
                case (int)SyntaxKinds.DotToken:
                    return this.GetSpacesAfterDot(operationContext);
            }

            return null;
        }

        private uint? GetSpacesBeforeDot(FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            // Gives 1 when NamespaceSpaceBeforeDot is set and 0 otherwise. It never returns null.
            return operationContext.Settings.SpacesSettings.NamespaceSpaceBeforeDot ? 1 : 0u;
        }

        private uint? GetSpacesAfterDot(FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            // Gives 1 when NamespaceSpaceAfterDot is set and 0 otherwise.
            return operationContext.Settings.SpacesSettings.NamespaceSpaceAfterDot ? 1 : 0u;
        }

        /// <summary>
        /// Null for both directions, so this provider never requires line breaks.
        /// </summary>
        public uint? GetRequiredLinesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return null;
        }

        public uint? GetRequiredLinesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return null;
        }
    }
}
