/*
 * Sets method braces by specialising BlockBracePositionProvider. The open brace follows
 * MethodBracePosition, and the close brace follows the same setting except that SameLine becomes
 * BothOnSeparateLine. When the segment's parent has syntax tag 212, the open brace is anchored to
 * a closing parenthesis found at fixed child positions. It uses the initializer's argument list
 * when that list has a real closing parenthesis, and the last child of the parameters node
 * otherwise. Segments with any other parent use the base anchor.
 */
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class MethodBracePositionProvider : BlockBracePositionProvider
    {
        public override BracePosition GetOpenBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (BracePosition)operationContext.Settings.BracePositionSettings.MethodBracePosition;
        }

        public override BracePosition GetCloseBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Settings.BracePositionSettings.MethodBracePosition == BracePosition.SameLine)
            {
                return BracePosition.BothOnSeparateLine;
            }

            return (BracePosition)operationContext.Settings.BracePositionSettings.MethodBracePosition;
        }

        public override Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The local names treat a parent with syntax tag 212 as a constructor. Every other
            // parent takes the base class path below.
            Node constructorNode = operationContext.Ast.GetParentNode(segmentNode);
            if (operationContext.Ast.GetSyntaxTag(constructorNode) == 212)
            {
                Node constructorInitializerNode;
                // The initializer is tried first, so a brace after an initializer such as
                // base(...) is placed from the initializer's closing parenthesis rather than from
                // the parameter list.
                if (this.TryGetConstructorInitializerForBracePosition(constructorNode, operationContext, out constructorInitializerNode))
                {
                    return constructorInitializerNode;
                }

                // This is the fallback when there is no initializer, or when its arguments or
                // closing parenthesis are synthetic. The anchor is the last child of the node at
                // child index 3.
                Node constructorParametersNode = this.GetParametersNode(constructorNode, operationContext);
                Node constructorParametersCloseParenthesisNode = this.GetParametersCloseParenthesisNode(constructorParametersNode, operationContext);

                return constructorParametersCloseParenthesisNode;
            }

            return base.GetNodeForOpenBracePosition(segmentNode, operationContext);
        }

        /// <summary>
        /// The initializer is expected at child index 4 and its arguments at child index 2. Each
        /// node on that path must be non-synthetic. A node with only 4 children fails at once, and
        /// so does any synthetic node along the way; either way the out value is Node.None.
        /// </summary>
        private bool TryGetConstructorInitializerForBracePosition(Node constructorNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out Node nodeForBracePosition)
        {
            if (operationContext.Ast.GetChildCount(constructorNode) < 5)
            {
                nodeForBracePosition = Node.None;
                return false;
            }

            Node initializerNode = operationContext.Ast.GetChildNode(constructorNode, 4);
            if (!operationContext.Ast.IsSyntheticNode(initializerNode))
            {
                var argumentsNode = this.GetArgumentsNode(initializerNode, operationContext);
                if (!operationContext.Ast.IsSyntheticNode(argumentsNode))
                {
                    var initializerCloseParen = this.GetConstructorInitializerArgumentsCloseParenthesisNode(argumentsNode, operationContext);
                    if (!operationContext.Ast.IsSyntheticNode(initializerCloseParen))
                    {
                        nodeForBracePosition = initializerCloseParen;
                        return true;
                    }
                }
            }

            nodeForBracePosition = Node.None;
            return false;
        }

        /// <summary>
        /// Returns Node.None when the initializer has fewer than 3 children, so index 2 is never
        /// read out of range.
        /// </summary>
        private Node GetArgumentsNode(Node constructorInitializerNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.GetChildCount(constructorInitializerNode) < 3)
            {
                return Node.None;
            }

            Node argumentsNode = operationContext.Ast.GetChildNode(
                constructorInitializerNode, 2);

            return argumentsNode;
        }

        /// <summary>
        /// Returns Node.None when there are fewer than 4 children; otherwise it returns the child
        /// at index 3.
        /// </summary>
        private Node GetParametersNode(Node constructorNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.GetChildCount(constructorNode) < 4)
            {
                return Node.None;
            }

            Node parametersNode = operationContext.Ast.GetChildNode(constructorNode, 3);
            return parametersNode;
        }

        /// <summary>
        /// The closing parenthesis is taken to be the last child of the parameters node; this
        /// method does not check its tag.
        /// </summary>
        private Node GetParametersCloseParenthesisNode(Node parametersNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node parenthesisNode = operationContext.Ast.GetLastChildNode(parametersNode);
            return parenthesisNode;
        }

        private Node GetConstructorInitializerArgumentsCloseParenthesisNode(Node argumentsNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node parenthesisNode = operationContext.Ast.GetLastChildNode(argumentsNode);
            return parenthesisNode;
        }
    }
}
