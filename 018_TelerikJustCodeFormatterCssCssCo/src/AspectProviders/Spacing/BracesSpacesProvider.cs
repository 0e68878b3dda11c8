/*
 * Supplies the number of spaces before and after an opening curly brace under CSS and Less
 * settings. It implements ISpacingProvider directly instead of deriving from a provider base
 * class. Each public method reads the node's syntax tag and, for OPEN_CURLY_BRACE only, delegates
 * to a private helper. The helper reads BeforeOpenBrace or AfterOpenBrace from the Less or CSS
 * settings object, and every other tag gets null.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Less;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class BracesSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
    {
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var nodeTag = operationContext.Ast.GetSyntaxTag(node);

            // Both branches send the opening brace to the same helper, which checks the settings
            // type again itself.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                switch (nodeTag)
                {
                    case (int)ParseTreeConstants.OPEN_CURLY_BRACE:
                        return GetSpacesBeforeOpenBrace(operationContext);
                }
            }
            else
            {
                switch (nodeTag)
                {
                    case (int)ParseTreeConstants.OPEN_CURLY_BRACE:
                        return GetSpacesBeforeOpenBrace(operationContext);
                }
            }

            // Every other tag, closing braces included, returns null, so this provider sets no
            // spacing for them.
            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var nodeTag = operationContext.Ast.GetSyntaxTag(node);

            // Same tag routing as GetRequiredSpacesBefore, this time for the space after the
            // brace.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                switch (nodeTag)
                {
                    case (int)ParseTreeConstants.OPEN_CURLY_BRACE:
                        return GetSpacesAfterOpenBrace(operationContext);
                }
            }
            else
            {
                switch (nodeTag)
                {
                    case (int)ParseTreeConstants.OPEN_CURLY_BRACE:
                        return GetSpacesAfterOpenBrace(operationContext);
                }
            }

            // Null for any node that is not an opening brace.
            return null;
        }

        /// <summary>
        /// The setting's value is cast to uint and returned as the space count; a BeforeOpenBrace
        /// of 1 yields 1.
        /// </summary>
        private uint? GetSpacesBeforeOpenBrace(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                // Less is tested first, so the CSS cast below runs only for settings that are not
                // Less settings.
                return (uint)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeOpenBrace.Value;
            }

            return (uint)((CssCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeOpenBrace.Value;
        }

        /// <summary>
        /// Same shape as GetSpacesBeforeOpenBrace, but reads AfterOpenBrace to give the space count
        /// after the brace.
        /// </summary>
        private uint? GetSpacesAfterOpenBrace(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return (uint)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterOpenBrace.Value;
            }

            return (uint)((CssCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterOpenBrace.Value;
        }
    }
}
