/*
 * Supplies spacing counts for parentheses in CSS and Less selectors. The spacing formatter asks
 * for the spaces before and after a node. Only a left parenthesis gets a "before" count, and only
 * a right parenthesis gets an "after" count. Each count is read from the active settings, cast to
 * the Less or the CSS settings type depending on which one the context holds. A null answer means
 * this provider sets no requirement on that side of the node.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class ParenthesisSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
    {
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Any tag other than a left parenthesis falls through to null, so spaces before a
            // right parenthesis or any other token are not dictated here.
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case Syntax.Tag.Parenthesis.LeftParen:
                    return GetSpacesBeforeLeftParenthesis(operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case Syntax.Tag.Parenthesis.RightParen:
                    return GetSpacesAfterRightParenthesis(operationContext);
            }

            return null;
        }

        private uint? GetSpacesBeforeLeftParenthesis(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Less settings are detected first; otherwise the context's settings are treated as
            // CSS settings. The setting value is cast to uint, so a setting of 1 asks for exactly
            // one space before the parenthesis.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return (uint)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeParenthesisInSelectors.Value;
            }

            return (uint)((CssCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeParenthesisInSelectors.Value;
        }

        private uint? GetSpacesAfterRightParenthesis(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Mirrors the lookup for the left parenthesis, but reads the after-parenthesis setting
            // from whichever settings type is active.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return (uint)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterParenthesisInSelectors.Value;
            }

            return (uint)((CssCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterParenthesisInSelectors.Value;
        }
    }
}
