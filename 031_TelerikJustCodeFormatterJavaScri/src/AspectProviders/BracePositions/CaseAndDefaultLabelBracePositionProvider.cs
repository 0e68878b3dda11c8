/*
 * Places and indents braces around case and default label bodies, driven by the
 * CaseLabelBracePosition setting. The formatting decisions are inherited from the block provider.
 * Indentation is measured from the nearest preceding sister tagged _caseClause or _defaultClause
 * instead of the helper's base. Both the brace and body offsets get one extra indentationSize on
 * top of the helper's value, and the base class's labeled-statement adjustment is not used here.
 */
namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions
{
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.JavaScript;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common.BracePositions;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters;
    using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions;

    internal class CaseAndDefaultLabelBracePositionProvider : BlockBracePositionProvider
    {
        /// <summary>
        /// Syntax tags checked by GetBaseIndentation while it walks left through sister nodes.
        /// </summary>
        private const int _caseBlock = 138;
        private const int _caseClause = 143;
        private const int _defaultClause = 144;

        public override BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return (BracePosition)operationContext.Settings.BracePositionSettings.CaseLabelBracePosition;
        }

        public override BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // BracePosition2Identation is turned into BracePosition1 for the close brace; any
            // other setting passes through unchanged.
            if ((BracePosition)operationContext.Settings.BracePositionSettings.CaseLabelBracePosition == BracePosition.BracePosition2Identation)
            {
                return BracePosition.BracePosition1;
            }
            else
            {
                return (BracePosition)operationContext.Settings.BracePositionSettings.CaseLabelBracePosition;
            }
        }

        /// <summary>
        /// Walks left from the segment. The first sister tagged _caseClause or _defaultClause
        /// supplies the base, taken as that sister's inferred indentation. Reaching a _caseBlock
        /// sister, or running out of sisters, falls back to the helper's base indentation.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int tag = 0;
            for (Node sisterNode = operationContext.Ast.GetLeftSisterNode(segmentNode); sisterNode != Node.None; sisterNode = operationContext.Ast.GetLeftSisterNode(sisterNode))
            {
                tag = operationContext.Ast.GetSyntaxTag(sisterNode);
                if (tag == _caseBlock)
                {
                    break;
                }

                if (tag == _caseClause || tag == _defaultClause)
                {
                    return BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(sisterNode, operationContext);
                }
            }
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
        }

        public override int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            // The helper's offset plus one step, so the brace sits one level deeper than the
            // label.
            int baseBraceIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize) + (int)indentationSize;
            int braceNodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
            int baseIndentation = this.GetBaseIndentation(segmentNode, operationContext);

            // Example: label at 4, helper offset 0, indentationSize 4 and brace at 2 give 4 + 4 -
            // 2 = 6.
            return baseIndentation + baseBraceIndentation - braceNodeIndentation;
        }

        public override int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            Node firstNode = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            // An empty body yields no shift.
            if (firstNode == Node.None)
            {
                return 0;
            }

            // One extra step over the helper's body offset, matching the brace calculation.
            int baseIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize) + (int)indentationSize;
            int firstNodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(firstNode, operationContext);
            int baseBodyIndentation = this.GetBaseIndentation(segmentNode, operationContext);

            // Example: label at 4, offset 0 + 4 and first node at 8 give 0, so the body stays put.
            return baseBodyIndentation + baseIndentation - firstNodeIndentation;
        }
    }
}
