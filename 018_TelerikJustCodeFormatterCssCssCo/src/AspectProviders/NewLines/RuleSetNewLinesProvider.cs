/*
 * Decides the blank lines after a rule set and how its declarations are split across lines, under
 * both CSS and Less settings. Both blank-line bounds first call AreBlankLinesAfterNodeAllowed.
 * They return 0 when nothing follows the node, or when Less settings are in use and a ruleset
 * follows. Otherwise Less takes the values chosen by isNextConstructSimilar, and CSS takes its
 * single minimum or maximum setting. GetNewLineElements selects declaration children, plus
 * mixin-parameter children under Less. ShouldPlaceNodeOnNewLine turns the declarations formatting
 * option into true, false or null for nodes that follow such children.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class RuleSetNewLinesProvider : NewLinesProvider<CssBasedLanguagesCodeStyleSettings>
    {
        /// <summary>
        /// A false result forces both bounds to 0. For example, a ruleset that is last among its
        /// siblings gets no blank line after it, whatever minimum is configured.
        /// </summary>
        private bool AreBlankLinesAfterNodeAllowed(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var formatterIsLess = AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext);

            var rightSister = operationContext.Ast.GetRightSisterNode(node);
            // The short-circuiting || reads the syntax tag only when a right sister exists.
            if (rightSister == Node.None || (formatterIsLess && operationContext.Ast.GetSyntaxTag(rightSister) == (int)LessNodeType.CssRuleset))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Example: Less settings, a non-ruleset sibling follows and isNextConstructSimilar is
        /// false, so MinBlankLinesAfter of BlankLinesAfterIfNextConstructIsDifferent is returned.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (!AreBlankLinesAfterNodeAllowed(node, operationContext))
            {
                return 0;
            }

            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                if (isNextConstructSimilar)
                {
                    return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterRule.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
                }

                return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterRule.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
            }

            // CSS settings have one minimum with no similar/different split, so
            // isNextConstructSimilar does not affect this branch.
            return ((CssCodeStyleSettings)operationContext.Settings).BlankLines.MinNewLinesAfterRule.Value;
        }

        /// <summary>
        /// Follows GetMinimumRequiredLinesAfter branch for branch but reads the Max values, so both
        /// bounds come from the same settings group.
        /// </summary>
        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (!AreBlankLinesAfterNodeAllowed(node, operationContext))
            {
                return 0;
            }

            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                if (isNextConstructSimilar)
                {
                    return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterRule.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
                }

                return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterRule.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
            }

            return ((CssCodeStyleSettings)operationContext.Settings).BlankLines.MaxNewLinesAfterRule.Value;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var formatterIsLess = AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext);

            var leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);
            var leftSisterNodeTag = operationContext.Ast.GetSyntaxTag(leftSisterNode);

            // A node with no left sister, such as a first child, skips the tag filter and goes
            // straight to the option.
            if (leftSisterNode != Node.None)
            {
                // Under CSS the option applies only to a node that follows a declaration; after
                // any other sibling the result is null.
                if (!formatterIsLess && leftSisterNodeTag != (int)CssNodeTypes.Declaration)
                {
                    return null;
	            }

                // Under Less a preceding mixin parameter also qualifies, the same two tags that
                // GetNewLineElements selects.
                if (formatterIsLess && leftSisterNodeTag != (int)CssNodeTypes.Declaration && leftSisterNodeTag != (int)LessNodeType.MixinParameter)
	            {
	                return null;
	            }
            }

	        // Ignore maps to null (no preference), PlaceOnNewLine maps to true and PlaceOnSameLine
	        // maps to false.
	        switch (GetDeclarationsFormattingOption(operationContext))
	        {
	            case CssRulesetDeclarationFormatting.Ignore:
	                return null;
	            case CssRulesetDeclarationFormatting.PlaceOnNewLine:
	                return true;
	            case CssRulesetDeclarationFormatting.PlaceOnSameLine:
	                return false;
	        }

	        // Reached only for an enum value outside the three cases above.
	        return null;
        }

        /// <summary>
        /// CSS and Less both expose this option as a CssRulesetDeclarationFormatting value, so the
        /// switch above serves either language.
        /// </summary>
        private CssRulesetDeclarationFormatting GetDeclarationsFormattingOption(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return ((LessCodeStyleSettings)operationContext.Settings).NewLines.DeclarationsFormattingOption.Value;
            }

            return ((CssCodeStyleSettings)operationContext.Settings).NewLines.DeclarationsFormattingOption.Value;
        }

        /// <summary>
        /// Compares line numbers directly: the end line of the left sister (or of the parent, for a
        /// first child) against the node's start line. A sister ending on the line where the node
        /// starts gives true.
        /// </summary>
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // For Node.None the answer is left open as null.
            if (node != Node.None)
            {
                var leftSisterEndLine = GetLeftSisterEndLine(node, operationContext);
                // Both line values are read through ModificationsMaintainer, so start and end are
                // measured the same way.
                var nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return leftSisterEndLine == nodeStartLine;
            }

            return null;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var isLessFormatter = AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext);
            // Children that are neither declarations nor, under Less, mixin parameters are left
            // out, so only the selected kinds get new-line handling.
            return operationContext.Ast
                .GetChildNodes(segmentNode)
                .Where(child =>
                (!isLessFormatter && operationContext.Ast.GetSyntaxTag(child) == (int)CssNodeTypes.Declaration) ||
                (isLessFormatter && (operationContext.Ast.GetSyntaxTag(child) == (int)CssNodeTypes.Declaration
                || operationContext.Ast.GetSyntaxTag(child) == (int)LessNodeType.MixinParameter)));
        }

        /// <summary>
        /// Declarations kept on the same line are spaced apart. The operation, mixin and variable
        /// providers return false here instead.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return true;
        }

        private int GetLeftSisterEndLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var leftSister = operationContext.Ast.GetLeftSisterNode(node);

            if (leftSister != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
            }

            // A first child has no left sister, so the parent's end line stands in for it.
            var parent = operationContext.Ast.GetParentNode(node);
            return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, parent);
        }
    }
}
