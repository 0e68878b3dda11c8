/*
 * Supplies blank-line rules for field declarations. A field's construct can stretch to include a
 * whitespace sibling that starts on the field's first line. The next construct counts as similar
 * when it is a field without an event modifier, after stepping past one whitespace sibling. The
 * min and max blank lines come from BlankLinesAfterField, chosen by that similarity flag.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.NewLines;

    internal class FieldNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override bool AreSimilarElements(Node node, Node otherNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None || otherNode == Node.None)
            {
                return false;
            }

            // Only one whitespace node is skipped. For field, whitespace, field, the second field
            // is compared; with two whitespace nodes in a row, the second whitespace is compared
            // and the result is false.
            if (operationContext.Ast.GetSyntaxTag(otherNode) == Tag.Whitespace)
            {
                otherNode = operationContext.Ast.GetRightSisterNode(otherNode);
            }

            // Fields carrying an event modifier are excluded, so they never count as similar to
            // ordinary fields.
            return operationContext.Ast.GetSyntaxTag(otherNode) == Tag.FieldDeclaration && !FieldsFormatter.HasEventModifier(otherNode, operationContext.Ast);
        }

        public override Node GetConstructEndNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            Node nodeRightSister = operationContext.Ast.GetRightSisterNode(node);
            if (nodeRightSister != Node.None && operationContext.Ast.GetSyntaxTag(nodeRightSister) == Tag.Whitespace)
            {
                int fieldStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
                int whitespaceStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, nodeRightSister);

                if (fieldStartLine == whitespaceStartLine)
                {
                    return nodeRightSister;
                }
            }

            return node;
        }

        /// <summary>
        /// The node is not used; the Similar or Different entry of BlankLinesAfterField gives the
        /// minimum.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(
            Node node,
            FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterField.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterField.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
        }

        /// <summary>
        /// Same selection as the minimum, but reads MaxBlankLinesAfter.
        /// </summary>
        public override int? GetMaximumRequiredLinesAfter(
            Node node,
            FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterField.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterField.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
        }

        /// <summary>
        /// Returns false for every node.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
