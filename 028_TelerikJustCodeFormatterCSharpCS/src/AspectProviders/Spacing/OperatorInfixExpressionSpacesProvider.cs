/*
 * Decides how many spaces go before and after a binary operator in a C# expression, given the node
 * and the current formatting context. Each public method reads the node's syntax tag from the
 * context's syntax tree and picks the operator family by that tag. It then hands off to a private
 * helper that reads one boolean from the spaces settings and turns it into 1 or 0. The two public
 * methods list the same tags in the same groups, so each family has one setting for the left side
 * and one for the right. Tags outside these groups yield null from both methods.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    /// <summary>
    /// Implements the spacing-provider contract for C# settings and keeps no state of its own, so
    /// each result depends only on the node's tag and the settings passed in that call.
    /// </summary>
    internal class OperatorInfixExpressionSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Syntax tag values compared with the result of GetSyntaxTag; each must equal the tag the
        /// syntax tree assigns, or its case is never reached. These constants appear only as case
        /// labels in the two switch statements below.
        /// </summary>
        private const int InfixEqualsExpression = 18;
        private const int InfixNotEqualsExpression = 35;
        private const int InfixConditionalAndExpression = 39;
        private const int InfixConditionalOrExpression = 42;
        private const int InfixLeftThanExpression = 44;
        private const int InfixLeftThanOrEqualExpression = 45;
        private const int InfixGreaterThanExpression = 48;
        private const int InfixGreaterThanOrEqualExpression = 49;
        private const int InfixLogicalAndExpression = 36;
        private const int InfixBinaryOrExpression = 38;
        private const int InfixLogicalOrExpression = 41;
        private const int InfixLeftShiftExpression = 46;
        private const int InfixRightShiftExpression = 50;
        /// <summary>
        /// The null-coalescing tag is its own family, with a dedicated pair of settings instead of
        /// sharing one with another group.
        /// </summary>
        private const int InfixNullCoalescingExpression = 160;
        private const int InfixPlusExpression = 21;
        private const int InfixMinusExpression = 27;
        private const int InfixMultiplyExpression = 19;
        private const int InfixDivideExpression = 30;
        private const int InfixModuloExpression = 32;

        /// <summary>
        /// Returns the space count wanted to the left of the operator: 1 or 0 for a recognised tag,
        /// null otherwise. For example, a node tagged InfixNotEqualsExpression with
        /// OperatorEqualitySpaceBefore set to true returns 1.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The tag is read once and drives the whole decision; neither this method nor the
            // helpers inspect anything else about the node.
            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                case InfixEqualsExpression:
                case InfixNotEqualsExpression:
                    return GetSpacesBeforeEqualityOperator(node, operationContext);

                // These two tags read the OperatorConditionalLogical settings, kept apart from the
                // three tags of the OperatorLogical group below.
                case InfixConditionalAndExpression:
                case InfixConditionalOrExpression:
                    return GetSpacesBeforeConditionalOperator(node, operationContext);

                case InfixLeftThanExpression:
                case InfixLeftThanOrEqualExpression:
                case InfixGreaterThanExpression:
                case InfixGreaterThanOrEqualExpression:
                    return GetSpacesBeforeRelationalOperator(node, operationContext);

                // These three tags share the OperatorLogical settings, so one setting changes the
                // left spacing of all three at once.
                case InfixLogicalAndExpression:
                case InfixBinaryOrExpression:
                case InfixLogicalOrExpression:
                    return GetSpacesBeforeLogicalOperator(node, operationContext);

                case InfixLeftShiftExpression:
                case InfixRightShiftExpression:
                    return GetSpacesBeforeShiftOperator(node, operationContext);

                case InfixNullCoalescingExpression:
                    return GetSpacesBeforeNullCoalescingOperator(node, operationContext);

                case InfixPlusExpression:
                case InfixMinusExpression:
                    return GetSpacesBeforeAdditiveOperator(node, operationContext);

                case InfixMultiplyExpression:
                case InfixDivideExpression:
                case InfixModuloExpression:
                    return GetSpacesBeforeMultiplicativeOperator(node, operationContext);
            }

            // Reached for any tag not listed; the result is null rather than 0, so an unrecognised
            // node gets no count, while a recognised one always gets a number.
            return null;
        }

        /// <summary>
        /// Mirror of GetRequiredSpacesBefore for the right side of the operator. Its case groups
        /// must stay identical to those above, or a tag would get a count on one side and null on
        /// the other. Example: InfixPlusExpression with OperatorAdditiveSpaceAfter false returns 0.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                case InfixEqualsExpression:
                case InfixNotEqualsExpression:
                    return GetSpacesAfterEqualityOperator(node, operationContext);

                case InfixConditionalAndExpression:
                case InfixConditionalOrExpression:
                    return GetSpacesAfterConditionalOperator(node, operationContext);

                case InfixLeftThanExpression:
                case InfixLeftThanOrEqualExpression:
                case InfixGreaterThanExpression:
                case InfixGreaterThanOrEqualExpression:
                    return GetSpacesAfterRelationalOperator(node, operationContext);

                case InfixLogicalAndExpression:
                case InfixBinaryOrExpression:
                case InfixLogicalOrExpression:
                    return GetSpacesAfterLogicalOperator(node, operationContext);

                case InfixLeftShiftExpression:
                case InfixRightShiftExpression:
                    return GetSpacesAfterShiftOperator(node, operationContext);

                case InfixNullCoalescingExpression:
                    return GetSpacesAfterNullCoalescingOperator(node, operationContext);

                case InfixPlusExpression:
                case InfixMinusExpression:
                    return GetSpacesAfterAdditiveOperator(node, operationContext);

                case InfixMultiplyExpression:
                case InfixDivideExpression:
                case InfixModuloExpression:
                    return GetSpacesAfterMultiplicativeOperator(node, operationContext);
            }

            // As on the left side, any other tag returns null.
            return null;
        }

        /// <summary>
        /// Serves both equality tags, so they always get the same left spacing.
        /// </summary>
        private uint? GetSpacesBeforeEqualityOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // The (uint)1 cast gives the conditional a uint type, the literal 0 converts to it,
            // and the result is widened to uint?; a helper therefore never returns null.
            return spacesSettings.OperatorEqualitySpaceBefore ? (uint)1 : 0;
        }

        private uint? GetSpacesAfterEqualityOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorEqualitySpaceAfter ? (uint)1 : 0;
        }

        /// <summary>
        /// Reads OperatorConditionalLogicalSpaceBefore for both conditional tags.
        /// </summary>
        private uint? GetSpacesBeforeConditionalOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorConditionalLogicalSpaceBefore ? (uint)1 : 0;
        }

        private uint? GetSpacesAfterConditionalOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorConditionalLogicalSpaceAfter ? (uint)1 : 0;
        }

        /// <summary>
        /// Covers all four relational tags with a single setting for this side.
        /// </summary>
        private uint? GetSpacesBeforeRelationalOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorRelationalSpaceBefore ? (uint)1 : 0;
        }

        private uint? GetSpacesAfterRelationalOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorRelationalSpaceAfter ? (uint)1 : 0;
        }

        /// <summary>
        /// The same 1-or-0 mapping, applied to the three logical tags.
        /// </summary>
        private uint? GetSpacesBeforeLogicalOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorLogicalSpaceBefore ? (uint)1 : 0;
        }

        private uint? GetSpacesAfterLogicalOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorLogicalSpaceAfter ? (uint)1 : 0;
        }

        /// <summary>
        /// Both shift tags share one setting per side.
        /// </summary>
        private uint? GetSpacesBeforeShiftOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorShiftSpaceBefore ? (uint)1 : 0;
        }

        private uint? GetSpacesAfterShiftOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorShiftSpaceAfter ? (uint)1 : 0;
        }

        /// <summary>
        /// Used only for InfixNullCoalescingExpression.
        /// </summary>
        private uint? GetSpacesBeforeNullCoalescingOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorNullCoalescingSpaceBefore ? (uint)1 : 0;
        }

        private uint? GetSpacesAfterNullCoalescingOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorNullCoalescingSpaceAfter ? (uint)1 : 0;
        }

        /// <summary>
        /// Plus and minus share the additive setting.
        /// </summary>
        private uint? GetSpacesBeforeAdditiveOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorAdditiveSpaceBefore ? (uint)1 : 0;
        }

        /// <summary>
        /// Reads the setting inline without a local variable; the mapping to 1 or 0 is the same as
        /// in the other helpers.
        /// </summary>
        private uint? GetSpacesAfterAdditiveOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.OperatorAdditiveSpaceAfter ? (uint)1 : 0;
        }

        /// <summary>
        /// Multiply, divide and modulo share the multiplicative settings on both sides.
        /// </summary>
        private uint? GetSpacesBeforeMultiplicativeOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorMultiplicativeSpaceBefore ? (uint)1 : 0;
        }

        /// <summary>
        /// Right-side counterpart; as in every helper here, the result depends only on the
        /// settings.
        /// </summary>
        private uint? GetSpacesAfterMultiplicativeOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            return spacesSettings.OperatorMultiplicativeSpaceAfter ? (uint)1 : 0;
        }
    }
}
