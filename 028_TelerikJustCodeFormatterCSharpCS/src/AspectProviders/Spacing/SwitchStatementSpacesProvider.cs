/*
 * Sets the spacing around the braces of a switch statement body, matched by the open and close
 * brace syntax tags. Only the space before the opening brace has a switch-specific setting. Both
 * inner sides read the Block settings, and the space after the closing brace is delegated to
 * BlockSpacesProvider.GetSpacesAfterCloseBrace. Other tags give null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class SwitchStatementSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// The values are the same as in PropertySpacesProvider; the tag does not identify the
        /// construct that encloses the brace.
        /// </summary>
        private const int OpenBrace = 150;
        private const int CloseBrace = 151;

        /// <summary>
        /// Before the opening brace the switch setting is read; before the closing brace the block
        /// setting is read.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                case OpenBrace:
                    return GetSpacesBeforeOpenBrace(node, operationContext);

                case CloseBrace:
                    return GetSpacesBeforeCloseBrace(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                case OpenBrace:
                    return GetSpacesAfterOpenBrace(node, operationContext);

                case CloseBrace:
                    // The rule after the closing brace is shared with the property provider
                    // through the same static method.
                    return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);
            }

            return null;
        }

        /// <summary>
        /// Gets the spaces to apply before the open brace.
        /// </summary>
        /// <param name="openBraceNode">The open brace node.</param>
        private uint? GetSpacesBeforeOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // The only switch-specific setting in this class; true gives 1 space before the
            // opening brace.
            return spacesSettings.SwitchStatementSpaceBeforeOpenBrace ? (uint)1 : 0;
        }

        /// <summary>
        /// Gets the spaces to apply before the close brace.
        /// </summary>
        /// <param name="closeBraceNode">The close brace node.</param>
        private uint? GetSpacesBeforeCloseBrace(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // Reads the block setting, so changing BlockSpaceBeforeCloseBrace also changes switch
            // bodies.
            return spacesSettings.BlockSpaceBeforeCloseBrace ? (uint)1 : 0;
        }

        /// <summary>
        /// Gets the spaces to apply after the open brace.
        /// </summary>
        /// <param name="openBraceNode">The open brace node.</param>
        private uint? GetSpacesAfterOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // Also a block setting; 1 when true and 0 when false.
            return spacesSettings.BlockSpaceAfterOpenBrace ? (uint)1 : 0;
        }
    }
}
