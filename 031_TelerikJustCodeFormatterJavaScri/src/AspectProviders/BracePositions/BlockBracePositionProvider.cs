/*
 * Decides where braces go and how far to indent for JavaScript blocks. Brace positions are read
 * from the block setting in the operation context, and most node lookups and size calculations are
 * delegated to BracePositionHelper. The close brace follows the open-brace setting, except that
 * BracePosition2Identation becomes BracePosition1. Indentation results are shifts rather than
 * columns: the wanted column (base indentation plus the brace or body offset) minus the column the
 * node is at now. When the parent node carries the _labeledStatement syntax tag, one more
 * indentation step is added. Subclasses override the virtual getters to read a per-construct
 * setting.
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

    /// <exclude/>
    internal class BlockBracePositionProvider : IBracePositionProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Compared with the parent node's syntax tag in both private indentation helpers. A match
        /// adds one indentationSize to the brace and body offsets.
        /// </summary>
        private const int _labeledStatement = 133;

        /// <summary>
        /// Returns false for every block; subclasses may override it.
        /// </summary>
        public virtual bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return false;
        }

        public virtual BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The setting is cast straight to BracePosition, so its values must line up with the
            // enum's members.
            return (BracePosition)operationContext.Settings.BracePositionSettings.BlocksBracePosition;
        }

        /// <summary>
        /// Mirrors the open-brace setting with one exception. If the setting is
        /// BracePosition2Identation, the result is BracePosition1; any other value, such as
        /// TheSameAsOpenBrace, is returned unchanged.
        /// </summary>
        public virtual BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if ((BracePosition)operationContext.Settings.BracePositionSettings.BlocksBracePosition == BracePosition.BracePosition2Identation)
            {
                return BracePosition.BracePosition1;
            }
            else
            {
                return (BracePosition)operationContext.Settings.BracePositionSettings.BlocksBracePosition;
            }
        }

        public virtual bool ShouldFormatBody(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The helper answers with a nullable bool, and the true argument is passed through
            // unchanged.
            bool? startsOnSameLine = BracePositionHelper<JavaScriptCodeStyleSettings>.IsBlockStartingOnSameLineAsOpenBrace(this.GetOpenBraceNode(segmentNode, operationContext), this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext), true, operationContext);

            // A null answer counts like true, so the body is formatted unless the helper reports
            // false.
            return !startsOnSameLine.HasValue || startsOnSameLine.Value;
        }

        public virtual bool ShouldIndentBody(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.ShouldIndentOpenBrace(segmentNode, operationContext, bracePosition);
        }

        public virtual bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.ShouldIndentCloseBrace(segmentNode, operationContext, bracePosition);
        }

        public virtual bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        public virtual bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            // This nullable answer and the chosen position together decide whether the close brace
            // is formatted.
            bool? endsOnNewLine = BracePositionHelper<JavaScriptCodeStyleSettings>.IsBlockFinishingOnSameLineAsCloseBrace(this.GetCloseBraceNode(segmentNode, operationContext), this.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext), true, operationContext);

            // Formats the brace when the answer is null, when it is true with BracePosition1 or
            // TheSameAsOpenBrace, or when it is false with BracePosition2Identation. Example:
            // false with BracePosition1 returns false, so that brace is left as it is.
            return !endsOnNewLine.HasValue || ((endsOnNewLine.Value && (bracePosition == BracePosition.BracePosition1 || bracePosition == BracePosition.TheSameAsOpenBrace)) || (!endsOnNewLine.Value && bracePosition == BracePosition.BracePosition2Identation));
        }

        /// <summary>
        /// Walks left across sister nodes and skips any for which DoesTextuallyExist(node, true) is
        /// false. It returns the first one that exists, or Node.None once no sister is left.
        /// </summary>
        public virtual Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var sisterNode = operationContext.Ast.GetLeftSisterNode(segmentNode);
            while (sisterNode != Node.None && !operationContext.Ast.DoesTextuallyExist(sisterNode, true))
            {
                sisterNode = operationContext.Ast.GetLeftSisterNode(sisterNode);
            }

            return sisterNode;
        }

        /// <summary>
        /// Takes the helper's brace offset and adds one step under a _labeledStatement parent.
        /// Example: helper 4 and indentationSize 4 give 8 under such a parent, otherwise 4.
        /// </summary>
        private int GetBlockBraceIndentationSize(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            int indentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            Node parentNode = operationContext.Ast.GetParentNode(segmentNode);

            if (parentNode != Node.None && operationContext.Ast.GetSyntaxTag(parentNode) == _labeledStatement)
            {
                indentation += (int)indentationSize;
            }

            return indentation;
        }

        /// <summary>
        /// Same labeled-statement adjustment as the brace version, applied to the helper's body
        /// offset.
        /// </summary>
        private int GetBlockBodyIndentationSize(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            int indentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            Node parentNode = operationContext.Ast.GetParentNode(segmentNode);

            if (parentNode != Node.None && operationContext.Ast.GetSyntaxTag(parentNode) == _labeledStatement)
            {
                indentation += (int)indentationSize;
            }

            return indentation;
        }

        /// <summary>
        /// Returns how far to move the brace, computed as base indentation plus brace offset minus
        /// the brace's inferred current indentation. Example: base 4, offset 4 and brace at 10 give
        /// 4 + 4 - 10 = -2, so the result can be negative.
        /// </summary>
        public virtual int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            int baseBraceIndentation = this.GetBlockBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            int braceNodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
            int baseIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

            return baseIndentation + baseBraceIndentation - braceNodeIndentation;
        }

        public virtual int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            Node firstNode = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            // An empty block has no first node to measure, so no shift is applied.
            if (firstNode == Node.None)
            {
                return 0;
            }

            int baseIndentation = this.GetBlockBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
            int firstNodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(firstNode, operationContext);
            int rootNodeIndentation = BracePositionHelper<JavaScriptCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

            // Same shift formula as for braces, measured against the first node inside the braces.
            // Example: root 8, offset 4 and first node at 8 give 4.
            return rootNodeIndentation + baseIndentation - firstNodeIndentation;
        }

        /// <summary>
        /// These lookups pass straight through to BracePositionHelper. ShouldFormatBody,
        /// ShouldFormatCloseBrace and GetBodyIndentationSize get their nodes through them.
        /// </summary>
        public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
        }

        public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<JavaScriptCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
        }
    }
}
