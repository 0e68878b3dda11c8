/*
 * Decides how the parenthesized header of a JavaScript for statement is wrapped and unwrapped. The
 * wrap elements are the header's child nodes tagged as variable statement, comma operator
 * expression or expression statement. The wrap style is fixed, and most yes/no decisions are
 * handed to WrappingProviderHelper with this provider passed back in, so the helper can call the
 * anchor and indentation methods below. The first element is anchored to the open parenthesis, and
 * later ones to the semicolon that ends the clause before them. Indentation is computed as a delta
 * from each element's current indentation, relative to the line where the statement starts.
 */
namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    using System.Linq;
    using CodeStyleSettings.Common;
    using CodeStyleSettings.JavaScript;
    using CommonLanguageModel.Core;
    using Common;
    using Common.Wrapping;

    internal class ForStatementFormatterWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Always true, so an element that itself spans several lines is always indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        } 
        
        /// <summary>
        /// Reports true as soon as any wrap element needs a pre-wrap or a wrap, using the fixed
        /// line-indentation lookup of the indentations maintainer. A header with no matching
        /// children yields false, since Any on an empty sequence is false.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);
            return wrapElements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) || this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Unwrapping starts at the same node that wrapping does: the first wrap element, or
        /// Node.None when there is none.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }   
        
        /// <summary>
        /// Consults the same helper as ShouldWrapElement but passes true as its final flag, and it
        /// does not skip elements that are already wrapped.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, System.Func<int, int> getLineIndentation)
        {
            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }
        
        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, System.Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already begins its line is never wrapped again, so the helper is not
            // consulted for it.
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
       
        }
        
        /// <summary>
        /// Takes the sibling immediately to the left of the segment's last child and returns it
        /// only if it is a close parenthesis. This marks the end of the header as the last point to
        /// unwrap. An empty segment, or any other tag there, gives Node.None.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                Node lastChildNode = operationContext.Ast.GetLastChildNode(segmentNode);
                if (lastChildNode != Node.None)
                {
                    lastChildNode = operationContext.Ast.GetLeftSisterNode(lastChildNode);
                    if (operationContext.Ast.GetSyntaxTag(lastChildNode) == JavaScriptSyntaxTags.CloseParen)
                    {
                        return lastChildNode;
                    }
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Read by GetWrapElementIndentationSize, where it adds one column when aligning to a
        /// column after a wrapped first element.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// An element counts as wrapped exactly when it is the first node on its line, as reported
        /// by the modifications maintainer.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node wrapElementFirstLineNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return wrapElementFirstLineNode == wrapElement;
        }
        
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, System.Func<int, int> getLineIndentation)
        {
            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// The sequence is a lazy LINQ query, so each enumeration walks the child nodes again.
        /// Callers such as GetSecondWrapElement, which counts and then indexes, traverse it more
        /// than once.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetChildNodes(node).Where((child) => operationContext.Ast.GetSyntaxTag(child) == JavaScriptSyntaxTags.VariableStatement ||
                operationContext.Ast.GetSyntaxTag(child) == JavaScriptSyntaxTags.CommaOperatorExpression ||
                operationContext.Ast.GetSyntaxTag(child) == JavaScriptSyntaxTags.ExpressionStatement);
        }
        
        /// <summary>
        /// Returns the node after which a line break for this element is placed. The parent of the
        /// element is taken as the segment, and Node.None is returned if there is no parent.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            Node segmentNode = operationContext.Ast.GetParentNode(wrapElement);
            if (segmentNode == Node.None)
            {
                return Node.None;
            }

            Node firstElement = this.GetFirstWrapElement(segmentNode, operationContext);
            // The first element breaks right after the open parenthesis, so it takes precedence
            // over both the semicolon and the previous-element lookups.
            if (wrapElement == firstElement)
            {
                Node openingParentheses = this.GetOpenParenthesisNode(segmentNode, operationContext);
                if (openingParentheses != Node.None)
                {
                    return openingParentheses;
                }
            }

            // A real wrap operation anchors to the nearest semicolon or open parenthesis to the
            // left. Other callers get the previous wrap element instead.
            if (getNodeForRealWrapOperation)
            {
                Node previousSemicolonNode = this.GetPreviousSemicolonNode(wrapElement, operationContext);
                if (previousSemicolonNode != Node.None)
                {
                    return previousSemicolonNode;
                }
            }
            else
            {
                Node previousWrapElement = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetPreviousWrapElement(
                    this.GetWrapElements(segmentNode, operationContext), wrapElement, operationContext);
                if (previousWrapElement != Node.None)
                {
                    return previousWrapElement;
                }
            }

            // Falls back to the segment node when no anchor was found.
            return segmentNode;
        }
        
        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(node, operationContext);
            // Count enumerates the whole filtered sequence before ElementAt walks it again to
            // position 1.
            if (wrapElements.Count() >= 2) 
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstElement = this.GetFirstWrapElement(segmentNode, operationContext);
            // For the first element, the unwrap point is the real-wrap anchor, normally the open
            // parenthesis. Other elements use the helper's generic rule.
            if (wrapElement == firstElement)
            {
                return this.GetNodeForWrapElement(wrapElement, operationContext, true);
            }
            
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns how many columns to add to the element's current inferred indentation. For
        /// example, if the statement's line is indented 4, indentationSize is 4 and the element
        /// currently sits at 2, the all-elements branch returns 4 + 4 - 2 = 6.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var segmentNodeWrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            var wrapElementIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            // GetWrapStyle always includes WrapAllElementsOrLeaveAsIs, so every segment handled
            // here takes this branch.
            if (segmentNodeWrapStyle.HasFlag(WrapStyle.WrapAllElementsOrLeaveAsIs))
            {
                // if all elements are wrapped we need to indent elements by one indentation unit
                var indentation = this.GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                return indentation + indentationSize - wrapElementIndentation;
            }
            
            // wrap elements on column
            if (segmentNodeWrapStyle.HasFlag(WrapStyle.WrapOnColumn))
            {
                int indentationColumn;
                var nodeForColumn = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (nodeForColumn == Node.None)
                {
                    // Without a node to align to, the element's indentation is left unchanged.
                    return 0;
                }

                int nodeForColumnIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(nodeForColumn, operationContext);
                int newIndentation = nodeForColumnIndentation - wrapElementIndentation;
                var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                if (this.IsElementWrapped(firstWrapElement, operationContext))
                {
                    newIndentation += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return newIndentation;
            }

            return 0;
        }

        /// <summary>
        /// Uses the helper's choice of alignment node first. If the helper finds none and the style
        /// asks to align with the open parenthesis, it uses that parenthesis, with the column set
        /// to its end column.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            var nodeForIndentationAtColumn = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (nodeForIndentationAtColumn != Node.None)
            {
                return nodeForIndentationAtColumn;
            }

            if (wrapStyle.HasFlag(WrapStyle.AlignWithOpenParenthesis))
            {
                var openParenthesisNode = this.GetOpenParenthesisNode(segmentNode, operationContext);
                if (openParenthesisNode != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openParenthesisNode);
                    return openParenthesisNode;
                }
            }

            // The out parameter must be assigned on every path, so a failed lookup reports column
            // 0 together with Node.None.
            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The style does not depend on the segment or the settings: every for header wraps all
            // of its elements or is left as is, and breaks after the open parenthesis.
            return WrapStyle.WrapAllElementsOrLeaveAsIs | WrapStyle.WrapParenthesisAfterOpenParenthesis;
        }

        /// <summary>
        /// Walks left through the element's siblings. It stops at the open parenthesis, or at the
        /// first sibling whose last child is a semicolon, and returns that semicolon. If the left
        /// edge is reached without either, it returns Node.None.
        /// </summary>
        private Node GetPreviousSemicolonNode(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node lastElementToUnWrap = operationContext.Ast.GetLeftSisterNode(wrapElement);
            while (lastElementToUnWrap != Node.None)
            {
                // Reaching the open parenthesis means no clause lies in between, so the
                // parenthesis itself becomes the anchor.
                if (operationContext.Ast.GetSyntaxTag(lastElementToUnWrap) == JavaScriptSyntaxTags.OpenParen)
                {
                    return lastElementToUnWrap;
                }
                else
                {
                    Node lastChildNode = operationContext.Ast.GetLastChildNode(lastElementToUnWrap);
                    if (lastChildNode != Node.None)
                    {
                        if (operationContext.Ast.GetSyntaxTag(lastChildNode) == JavaScriptSyntaxTags.Semicolon)
                        {
                            return lastChildNode;
                        }
                    }
                }

                lastElementToUnWrap = operationContext.Ast.GetLeftSisterNode(lastElementToUnWrap);
            } 
            return Node.None;
        }

        private Node GetOpenParenthesisNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Only the child at index 1 is checked. If that child is not an open parenthesis, the
            // result is Node.None, even if one appears at a different position.
            Node firstChildNode = operationContext.Ast.GetChildNode(segmentNode, 1);
            if (firstChildNode != Node.None && operationContext.Ast.GetSyntaxTag(firstChildNode) == JavaScriptSyntaxTags.OpenParen)
            {
                return firstChildNode;
            }

            return Node.None;
        }

        /// <summary>
        /// The base is the inferred indentation of the first node on the line where the segment
        /// begins, or 0 when no such node exists.
        /// </summary>
        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            Node lineNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);
            if (lineNode != Node.None)
            {
                return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(lineNode, operationContext);
            }

            return 0;
        }

        /// <summary>
        /// Delegates to the helper, which measures how far right the element extends when deciding
        /// whether it overflows the line.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
