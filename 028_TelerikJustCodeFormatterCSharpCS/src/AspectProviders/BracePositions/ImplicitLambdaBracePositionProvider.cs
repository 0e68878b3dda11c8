/*
 * Decides where the braces of a lambda's block body go, and how far they and the body are
 * indented, from the brace-position settings. Two tests steer most answers:
 * IsSingleLineImplicitLambda, which asks the shared helper whether the segment is a single-line
 * initializer, and ShouldFormatOnSingleLineIfSimpleBlock, which decides whether a simple block
 * collapses onto one line. If single-line lambdas are excluded from formatting and this lambda is
 * single-line, the braces report SameLine and the body is left alone. Otherwise
 * LambdaExpressionBracePosition decides the braces. The open brace is placed relative to the
 * lambda operator. Indentation is returned as a shift from the current column, not as an absolute
 * column.
 */
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class ImplicitLambdaBracePositionProvider : IBracePositionProvider<CSharpCodeStyleSettings>
    {
        public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// Single-line lambdas are never unwrapped. Any other lambda is unwrapped only when simple
        /// blocks are set to collapse and the helper classes this segment as a simple block.
        /// </summary>
        public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (IsSingleLineImplicitLambda(segmentNode, operationContext))
            {
                return false;
            }

            return ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        public BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // False only for a single-line lambda when FormatSingleLineAnonymousMethods is off.
            // Its open brace then reports SameLine whatever the lambda setting says.
            if (!ShouldFormatIfSingleLineBlock(segmentNode, operationContext))
            {
                return BracePosition.SameLine;
            }

            return operationContext.Settings.BracePositionSettings.LambdaExpressionBracePosition.Value;
        }

        public BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (!ShouldFormatIfSingleLineBlock(segmentNode, operationContext))
            {
                return BracePosition.SameLine;
            }

            // The close brace never reports SameLine for a formatted lambda. That setting maps to
            // BothOnSeparateLine, while the open brace keeps SameLine from GetOpenBracePosition.
            if (operationContext.Settings.BracePositionSettings.LambdaExpressionBracePosition == BracePosition.SameLine)
            {
                return BracePosition.BothOnSeparateLine;
            }

            return operationContext.Settings.BracePositionSettings.LambdaExpressionBracePosition.Value;
        }

        public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldFormatIfSingleLineBlock(segmentNode, operationContext);
        }

        /// <summary>
        /// The bracePosition argument is ignored, so this gives the same answer as ShouldFormatBody
        /// and ShouldIndentBody.
        /// </summary>
        public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        private bool IsSingleLineImplicitLambda(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(segmentNode, operationContext, false);
        }

        /// <summary>
        /// The result is a delta, base + desired - current. For example, base 4, desired 4 and
        /// current 12 give 4 + 4 - 12 = -4, which moves the brace four columns left. A brace
        /// already in place gives 0.
        /// </summary>
        public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            int desiredBraceIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBraceIndentationSize(
                segmentNode, operationContext, bracePosition, indentationSize);

            int currentBraceIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);

            int baseIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

            return baseIndentation + desiredBraceIndentation - currentBraceIndentation;
        }

        public int GetBodyIndentationSize(
            Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            Node initializerBodyNode = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            // An empty body has no node after the open brace, so there is nothing to move and the
            // shift is 0.
            if (initializerBodyNode == Node.None)
            {
                return 0;
            }

            int desiredBodyIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBodyIndentationSize(
                segmentNode, operationContext, bracePosition, indentationSize);
            int currentBodyIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(initializerBodyNode, operationContext);

            int baseIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

            // The same delta as for braces: base 0, desired 8 and current 4 give 0 + 8 - 4 = 4
            // columns to the right.
            return baseIndentation + desiredBodyIndentation - currentBodyIndentation;
        }

        public bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// A single-line lambda is processed only if FormatSingleLineAnonymousMethods is on. Any
        /// other lambda is processed unless its simple block is being collapsed onto one line,
        /// which mirrors ShouldUnwrapBody.
        /// </summary>
        private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
        {
            if (IsSingleLineImplicitLambda(segmentNode, operationContext))
            {
                return operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousMethods.Value;
            }

            return !ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        /// <summary>
        /// Checks children in order and returns the first one whose syntax tag is 53. It returns
        /// Node.None when no child matches or the node has no children.
        /// </summary>
        private Node GetLambdaOperatorNode(Node lambdaNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            for (int i = 0, count = operationContext.Ast.GetChildCount(lambdaNode); i < count; i++)
            {
                var childNode = operationContext.Ast.GetChildNode(lambdaNode, i);
                if (operationContext.Ast.GetSyntaxTag(childNode) == 53)
                {
                    return childNode;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Only a multi-line lambda whose open brace is not on the same line gets an indented open
        /// brace.
        /// </summary>
        public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            if (IsSingleLineImplicitLambda(segmentNode, operationContext))
            {
                return false;
            }

            if (bracePosition == BracePosition.SameLine)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The order of the checks matters. A collapsed simple block is rejected first, even when
        /// the next check would return true.
        /// </summary>
        public bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            // Braces are placed on a single line; no need for indentation
            if (this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext))
            {
                return false;
            }

            // This is true for every multi-line lambda. So the bracePosition test below is reached
            // only for a single-line lambda while FormatSingleLineAnonymousMethods is off.
            if (this.ShouldFormatIfSingleLineBlock(segmentNode, operationContext))
            {
                return true;
            }

            if (bracePosition == BracePosition.SameLine)
            {
                return false;
            }

            return true;
        }

        public Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The segment is the lambda body, so the operator is looked for among the children of
            // its parent. Both branches return the operator node, or Node.None when no child has
            // the operator tag.
            Node lambdaNode = operationContext.Ast.GetParentNode(segmentNode);
            Node lambdaOperator = GetLambdaOperatorNode(lambdaNode, operationContext);

            if (lambdaOperator != Node.None)
            {
                return lambdaOperator;
            }

            return Node.None;
        }

        public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // This resolves through the same helper call as GetFirstNodeAfterOpenBraceNode, so
            // both methods return the same node.
            return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
        }

        private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The && short-circuits, so IsSimpleBlock is consulted only when the collapse setting
            // is on.
            return operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value &&
                           AspectFormatterInteropHelper.IsSimpleBlock(operationContext, segmentNode);
        }

        private bool ShouldFormatIfSingleLineBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // This is false only for a single-line lambda while FormatSingleLineAnonymousMethods
            // is off. It gates both brace positions and whether the open brace is formatted.
            return (operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousMethods.Value) ||
                   !this.IsSingleLineImplicitLambda(segmentNode, operationContext);
        }
    }
}
