/*
 * Decides how a JavaScript infix expression is split across lines and how far each wrapped piece
 * is indented. GetWrapElements flattens nested nodes tagged InfixExpressionSyntaxTag into one lazy
 * sequence of operands, and every other member starts from that sequence. Wrap and unwrap
 * decisions go to WrappingProviderHelper with the fixed style from GetWrapStyle. Each element's
 * anchor node is found by walking left sisters and parents in the AST. No state is kept between
 * calls: each query recomputes from operationContext.Ast and the ModificationsMaintainer
 * positions.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptSegmentPartFormatters;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Implements the wrapping provider contract for infix expression segments, and passes itself
    /// as the provider to WrappingProviderHelper so the helper calls back into these members.
    /// </summary>
    internal class InfixExpressionFormatterWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// GetWrapElements flattens child nodes carrying this tag, and GetTopInfixExpression climbs
        /// parents while they carry it.
        /// </summary>
        private const int InfixExpressionSyntaxTag = 172;
        /// <summary>
        /// When the left neighbour found for a first wrap element carries this tag,
        /// GetNodeForWrapElement returns Node.None instead of that neighbour.
        /// </summary>
        private const int ParenthesizedExpressionSyntaxTag = 8;

        /// <summary>
        /// Every wrap element is indented when spread over several lines, whatever the node or
        /// context.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;            
        }

        /// <summary>
        /// True as soon as one element would be pre-wrapped or wrapped, with line indentation read
        /// through IndentationsMaintainer.GetIndentationForLineFixed; because the sequence is lazy,
        /// Any stops enumerating at the first match.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);
            return wrapElements.Any(element => 
                ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) ||
                ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }        

        /// <summary>
        /// Unwrapping starts from the same element as wrapping, the first flattened operand.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Unlike ShouldWrapElement, this has no early check for an element that already starts its
        /// line, and it passes true as the helper's last argument.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, 
            ushort indentationSize, System.Func<int, int> getLineIndentation)
        {
            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, 
            ushort indentationSize, System.Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already begins its line returns false before the style is read, so a
            // wrap is never requested for it twice; the wrapInitiallyWrappedElementsOnly argument
            // is not consulted and the helper always receives false.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }            
            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        /// <summary>
        /// Node.None for a segment with no wrap elements, otherwise the last flattened operand; Any
        /// and Last each enumerate the lazy sequence.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);
            return wrapElements.Any() ? wrapElements.Last() : Node.None;
        }        

        /// <summary>
        /// GetWrapElementIndentationSize reads this to add one column when the first element
        /// already starts its line.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get { return true; }
        }

        /// <summary>
        /// Being wrapped means only that the element is the first node on its line; nothing else
        /// about it is checked.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return IsWrapElementFirstOnLine(wrapElement, operationContext);
        }

        bool IsWrapElementFirstOnLine(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Start locations come from ModificationsMaintainer, and equal starts mean no other
            // node precedes the element on that line.
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            return operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstNodeOnLine)
                   == operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, wrapElement);
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, System.Func<int, int> getLineIndentation)
        {
            var wrapStyle = GetWrapStyle(node, operationContext);
            // Only the fixed style is supplied; unlike ShouldWrapElement there is no early check
            // of the element's current line position.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {            
            // Children whose tag is one of these values are skipped at every level of the
            // recursion, so they never become wrap elements and their subtrees are not searched.
            foreach (var childNode in operationContext.Ast.GetChildNodes(node).Where(childNode =>

                  operationContext.Ast.GetSyntaxTag(childNode) != 18 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 35 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 39 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 42 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 44 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 45 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 48 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 49 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 38 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 36 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 41 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 46 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 50 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 21 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 27 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 30 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 32 &&
                  operationContext.Ast.GetSyntaxTag(childNode) != 19))
            {
                // A nested child with the infix tag is replaced by its own wrap elements, in child
                // order. Example: if the children are an infix node with children x and y, then z,
                // the sequence is x, y, z.
                if (operationContext.Ast.GetSyntaxTag(childNode) == InfixExpressionSyntaxTag)
                {
                    foreach (var inInnerNode in GetWrapElements(childNode, operationContext))
                    {
                        yield return inInnerNode;
                    }
                }
                else
                {
                    yield return childNode;                    
                }
            }
        }

        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {                      
            // The segment is always taken as the element's AST parent, so an element without a
            // parent has no anchor.
            var segmentNode = operationContext.Ast.GetParentNode(wrapElement);
            if (segmentNode == Node.None)
            {
                return Node.None;
            }           

            var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);

            // Only the first element of its parent gets the special anchor below; later elements
            // are anchored to what precedes them.
            if (wrapElement == firstWrapElement)
            {
                // For assignments and ternary expressions the first element is anchored to the
                // whole parent expression.
                if (InfixExpressionFormatter.IsAssignment(operationContext.Ast, segmentNode) ||
                    InfixExpressionFormatter.IsTernaryOperator(operationContext.Ast, segmentNode))
                {
                    return segmentNode;
                }                

                var node = segmentNode; 
                var left = operationContext.Ast.GetLeftSisterNode(segmentNode);
                // If the segment has no left sister, the search moves to its parent and retries,
                // stopping at the first left sister found or when the ancestors run out.
                while (left == Node.None && node != Node.None)
                {
                    node = operationContext.Ast.GetParentNode(node);
                    left = operationContext.Ast.GetLeftSisterNode(node);
                }                

                if (operationContext.Ast.GetSyntaxTag(left) == ParenthesizedExpressionSyntaxTag)
                {
                    return Node.None;
                }                                          

                return left;
            }
            var nodeForWrapElement = Node.None;
            // A real wrap anchors to the node immediately to the left in the tree, found through
            // GetPreviousNode. Otherwise the anchor is the preceding element in the flattened list
            // of the whole top infix chain, so an operand of a nested node can be anchored to an
            // operand of an outer node.
            if (getNodeForRealWrapOperation)
            {
                nodeForWrapElement = GetPreviousNode(wrapElement, operationContext);                       
            }
            else
            {              
                var nodeForGetWrapElements = GetTopInfixExpression(segmentNode, operationContext);
                // No top infix expression was found above the segment, so only the segment's own
                // wrap elements are searched.
                if (nodeForGetWrapElements == Node.None)
                {
                    nodeForGetWrapElements = segmentNode;
                }

                nodeForWrapElement = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(nodeForGetWrapElements, operationContext), wrapElement, operationContext);
            }
            
            // With no previous node or previous element, the element is anchored to its own
            // parent.
            if (nodeForWrapElement != Node.None)
            {
                return nodeForWrapElement;
            }

            return segmentNode;
        }        

        /// <summary>
        /// Climbs from segmentNode while each node carries InfixExpressionSyntaxTag and returns the
        /// first one that IsTopInfixExpression accepts. The result is Node.None when segmentNode
        /// lacks the tag or when the tagged run ends first.
        /// </summary>
        private Node GetTopInfixExpression(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetSyntaxTag(segmentNode) == InfixExpressionSyntaxTag)
            {
                for (var node = segmentNode;
                    node != Node.None && operationContext.Ast.GetSyntaxTag(node) == InfixExpressionSyntaxTag;
                    node = operationContext.Ast.GetParentNode(node))
                {
                    if (InfixExpressionFormatter.IsTopInfixExpression(operationContext.Ast, node))
                    {
                        return node;
                    } 
                }                       
            }

            return Node.None;
        }

        /// <summary>
        /// Returns the nearest left sister of the node or of its closest ancestor that has one; the
        /// sister itself is returned, not its last descendant. Example: for a first child whose
        /// parent has left sister p, the result is p.
        /// </summary>
        private Node GetPreviousNode(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {                                  
                var parent = node;
                var left = operationContext.Ast.GetLeftSisterNode(node);
                while (left == Node.None && parent != Node.None)
                {
                    parent = operationContext.Ast.GetParentNode(parent);
                    left = operationContext.Ast.GetLeftSisterNode(parent);
                }

                return left;
            }

            return Node.None;
        }

        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(node, operationContext);
            // Count walks the whole sequence and ElementAt walks it again; fewer than two elements
            // give Node.None.
            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }
            
            return Node.None;
        }        

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);
            // Node.None when the segment yields no wrap elements.
            return wrapElements.Any() ? wrapElements.First() : Node.None;
        }        

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {         
            // The first element is unwrapped toward the same anchor a real wrap would use;
            // GetNodeForWrapElement derives the segment from the element's parent rather than from
            // segmentNode.
            var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            // Every other element follows the helper's general unwrap rule.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }       

        /// <summary>
        /// Returns an offset that is added to the element's current inferred indentation, not an
        /// absolute column.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);
            var wrapElementIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            // HasFlag with a combined value is true only when both flags are set. The target
            // column is the base indentation plus one indentation step. Example: base 8, step 4,
            // element currently at 20 gives 8 + 4 - 20 = -8, which moves the element to 12.
            if (wrapStyle.HasFlag(WrapStyle.DoubleBehindIndent | WrapStyle.AtColumn))
            {
                var baseIndentation = GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);

                return baseIndentation + indentationSize - wrapElementIndentation;
            }

            // The element is aligned with the anchor node's indentation, plus one column when the
            // first element already starts its line. Example: anchor at 10, element at 6 gives 4,
            // or 5 after the extra space. With no anchor the offset is 0.
            if (wrapStyle.HasFlag(WrapStyle.IndentOnce | WrapStyle.AtColumn))
            {
                int indentationColumn;
                var nodeForIndentationAtColumn = GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);

                if (nodeForIndentationAtColumn == Node.None)
                {
                    return 0;
                }

                var nodeForIndentationAtColumnIndentation =
                    WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(nodeForIndentationAtColumn, operationContext);

                var indentationSizeForWrapElement = nodeForIndentationAtColumnIndentation - wrapElementIndentation;

                var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
                if (IsElementWrapped(firstWrapElement, operationContext))
                {
                    indentationSizeForWrapElement += SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return indentationSizeForWrapElement;
            }

            return 0;
        }

        /// <summary>
        /// The helper is asked first for an alignment node for the top infix expression. If it
        /// finds none and the first element already starts its line, the top expression's left
        /// sister is used and its end column becomes indentationColumn. Otherwise the result is
        /// Node.None with column 0.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);            
            var topInfixExpression = GetTopInfixExpression(segmentNode, operationContext);
            var nodeForIndentationAtColumn = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(topInfixExpression, wrapStyle, operationContext, out indentationColumn, this);
            if (nodeForIndentationAtColumn != Node.None)
            {
                return nodeForIndentationAtColumn;
            }

            var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
            if (IsElementWrapped(firstWrapElement, operationContext))
            {                                
                var leftTopInfixExpression =
                    operationContext.Ast.GetLeftSisterNode(topInfixExpression);
                if (leftTopInfixExpression != Node.None)
                {                    
                    // The column is where the left sister ends, so wrapped operands line up just
                    // after the preceding code.
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, leftTopInfixExpression);
                    return leftTopInfixExpression;
                }
            }            

            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Indentation is inferred straight from the element's current position through the
            // shared helper.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// Neither the segment nor the code style settings affect the result, so every infix
        /// segment gets the same three flags.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrapStyle.AtColumn | WrapStyle.DoubleBehindIndent | WrapStyle.WrapIfLong;
        }

        /// <summary>
        /// Returns the indentation of the line that the wrapped expression is measured from, or 0
        /// when there is no segment.
        /// </summary>
        int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            if (segmentNode == Node.None)
            {
                return 0;
            }

            Node firstNodeFromLine = Node.None;            

            var parentOfSegmentNode = operationContext.Ast.GetParentNode(segmentNode);
            // Inside a ternary the base is the first node on the segment's own line.
            if (parentOfSegmentNode != Node.None && InfixExpressionFormatter.IsTernaryOperator(operationContext.Ast, operationContext.Ast.GetParentNode(segmentNode)))
            {
                firstNodeFromLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);
            }
            else
            {                
                // Otherwise the base is the line holding the node to the left of the segment, as
                // found by GetPreviousNode.
                var previousNode = GetPreviousNode(segmentNode, operationContext);
                firstNodeFromLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, previousNode);
            }            

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(firstNodeFromLine, operationContext);
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Delegates unchanged to the shared helper.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
