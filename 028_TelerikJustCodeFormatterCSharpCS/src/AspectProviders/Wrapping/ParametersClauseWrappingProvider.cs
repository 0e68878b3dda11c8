/*
 * Decides how a C# parameter list is wrapped, treating each ParameterDeclarationSegment child of
 * the segment as one wrap element. GetWrapStyle reads the style from settings, but only when the
 * segment's parent is a method-like declaration, and its result drives the wrap, pre-wrap, unwrap
 * and indentation decisions. Most of the work is delegated to WrappingProviderHelper, which is
 * passed this provider so it can call back into the element lookups. GetNodeForWrapElement maps a
 * parameter to its anchor: the open parenthesis for the first parameter, otherwise the preceding
 * comma or the previous parameter. The class keeps no state of its own and reads everything
 * through operationContext.Ast and ModificationsMaintainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
	/// <summary>
	/// Holds no fields, so one instance can serve any number of segments; every answer is
	/// recomputed from the tree passed in.
	/// </summary>
	internal class ParametersClauseWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        #region IWrappingProvider Members

        /// <summary>
        /// Returns true for every element, so wrapped parameters that span several lines are always
        /// indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Reports that every segment needs wrapping whatever its length; the per-element Should*
        /// methods make the real decisions.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {      
            return true;
        }

	    /// <summary>
	    /// Unwrapping starts from the same first parameter as wrapping, or Node.None if the list
	    /// has no parameters.
	    /// </summary>
	    public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
	    {
	        return GetFirstWrapElement(segmentNode, operationContext);
	    }

        /// <summary>
        /// The preserve check uses the non-real anchor, which is the open parenthesis for the first
        /// parameter and the previous parameter for the others.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // If initial wrap is preserved use existing wrap state.
            var shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            // A preserved initial wrap returns true at once, so the configured style is never
            // consulted for that element.
            if (shouldPreserveInitialWrapState)
            {
                return true;
            }

            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, preWrap: true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // A parameter that already starts its line is not wrapped again, which keeps repeated
            // passes from adding more line breaks.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                // Element is wrapped - no need to check.
                return false;
            }  

            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, wrapInitiallyWrappedElementsOnly);
        }

	    /// <summary>
	    /// Returns the last child that is a close parenthesis or close bracket token, so for "(int
	    /// a, int b)" it returns the ')' token; Node.None is returned for an empty or missing
	    /// segment.
	    /// </summary>
	    public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
	    {
	        if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
	        {
	            var declarationNodes = operationContext.Ast.GetChildNodes(segmentNode).Where(child => operationContext.Ast.GetSyntaxTag(child) == (int)CsNodeType.CloseParenthesisToken || operationContext.Ast.GetSyntaxTag(child) == (int)CsNodeType.CloseBracketToken);
	            if (declarationNodes.Any())
	            {
	                return declarationNodes.Last();
	            }
	        }

	        return Node.None;
	    }

        /// <summary>
        /// Besides unwrapping, this flag adds 1 to the column shift in
        /// GetWrapElementIndentationSize when the first parameter is wrapped.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get { return true; }
        }

        /// <summary>
        /// An element counts as wrapped only when ModificationsMaintainer reports it as the very
        /// first node on its line; anything before it on that line, even a token, makes this false.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Checks if element is wrapped - e.g. it is first element on new line.
            var firstNodeOnWrapElementLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            return firstNodeOnWrapElementLine == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Only direct children are returned, so parentheses, commas and other tokens between
        /// parameters are never wrap elements. The result is a lazy query, so each Count, First or
        /// ElementAt call on it walks the children again.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            /*
             e.g. ParametersClauseSegment
             [(]<int x>[, ][out ]<int x>[,][)]
            */   
            return operationContext.Ast.GetChildNodes(node).Where(childNode => operationContext.Ast.GetSyntaxTag(childNode) == (int) CsNodeType.ParameterDeclarationSegment);
        }

        /// <summary>
        /// The wrap element's parent is the parameters segment. For "(int a, int b)": a maps to '('
        /// for either flag value; with the flag set, b maps to the ','; without it, b maps to a. If
        /// nothing matches, the segment itself is returned.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            var @operator = operationContext.Ast.GetParentNode(wrapElement);

            if (@operator == Node.None)
            {
                return Node.None;
            }

            var declaration = GetFirstWrapElement(@operator, operationContext);
            // The first parameter has no comma before it, so the open parenthesis is used as its
            // anchor instead.
            if (wrapElement == declaration)
            {
                var openParenthesisNode = GetOpenParenthesisNode(@operator, operationContext);
                if (openParenthesisNode != Node.None)
                {
                    return openParenthesisNode;
                }
            }

            if (getNodeForRealWrapOperation)
            {
                var commaNode = GetPreviousCommaNode(wrapElement, operationContext);
                if (commaNode != Node.None)
                {
                    // Wrap Element is declaration and open parenthesis clause is not ok - check if comma clause is Ok.
                    return commaNode;
                }
            }
            else
            {
                var lastNodeForOperation = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(@operator, operationContext), wrapElement, operationContext);
                if (lastNodeForOperation != Node.None)
                {
                    return lastNodeForOperation;
                }
            }

            return @operator;
        }

        /// <summary>
        /// Only the immediate left sibling is checked; if any other token sits between the comma
        /// and the parameter, Node.None is returned and the caller falls back to the segment.
        /// </summary>
        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var prevNode = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (prevNode != Node.None && operationContext.Ast.GetSyntaxTag(prevNode) == (int)CsNodeType.CommaToken)
            {
                return prevNode;
            }

            return Node.None;
        }

        private Node GetOpenParenthesisNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Only the first child is checked, so a segment that does not open with '(' yields
            // Node.None.
            var firstSegmentNode = operationContext.Ast.GetFirstChildNode(segmentNode);

            if (firstSegmentNode != Node.None && operationContext.Ast.GetSyntaxTag(firstSegmentNode) == (int) CsNodeType.OpenParenthesisToken)
            {
                return firstSegmentNode;
            }

            return Node.None;
        }

	    public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parameterDeclarations = GetWrapElements(node, operationContext);
            // Returns Node.None when there are fewer than two parameters; for "(a, b, c)" it
            // returns b.
            if (parameterDeclarations.Count() >= 2)
            {
                return parameterDeclarations.ElementAt(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parameterDeclarations = GetWrapElements(segmentNode, operationContext);
            if (parameterDeclarations.Any())
            {
                return parameterDeclarations.First();
            }

            return Node.None;          
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstWarpElement = GetFirstWrapElement(segmentNode, operationContext);

            // The first parameter is unwrapped against its open parenthesis; all other parameters
            // are handled by the helper.
            if (wrapElement == firstWarpElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, getNodeForRealWrapOperation: true);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns a column shift, not an absolute column, and 0 means leave the element where it
        /// is.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);

            var wrapElementIndentation = InferWrapElementIndentation(wrapElement, operationContext);

            var shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

            // HasFlag on combined flags needs every bit set, so this branch runs when both
            // CheckForMaxLineLength and IndentOnTabStops are present, or when the initial wrap is
            // preserved with IndentOnColumn.
            if (wrapStyle.HasFlag(WrapStyle.CheckForMaxLineLength | WrapStyle.IndentOnTabStops) ||
                (shouldPreserveInitialWrapState && wrapStyle.HasFlag(WrapStyle.IndentOnColumn)))
            {
                // Indentation will be base indentation of node which contains the children + indentation size - indentation of wrap element
                var baseIndentation = GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);

                // For example, a declaration at column 8, an indentation size of 4 and a parameter
                // at column 20 give 8 + 4 - 20 = -8, which moves the parameter 8 columns left.
                return baseIndentation + indentationSize - wrapElementIndentation;
            }

            // This branch aligns the parameter under the node chosen by
            // GetNodeForIndentationAtColumn; if no node is found, the result is 0.
            if (wrapStyle.HasFlag(WrapStyle.CheckForMaxLineLength | WrapStyle.IndentUnderOpenParenthesis))
            {
                int indentationColumn;
                var indentationNode = GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (indentationNode == Node.None)
                {
                    return 0;
                }

                var baseSegmentIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(indentationNode, operationContext);
                var totalChange = baseSegmentIndentation - wrapElementIndentation;

                // Do not move additionally - we have moved by one before - skip formatting that wrap element.
                var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
                // For example, with the node at column 15 and the parameter at column 4 the shift
                // is 11; when the first parameter starts its own line, 1 is added, giving 12.
                if (IsElementWrapped(firstWrapElement, operationContext))
                {
                    totalChange += SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return totalChange;
            }

            return 0;
        }

        /// <summary>
        /// Measures from the declaration that owns the segment, not from the segment itself, and
        /// gives 0 when the segment has no parent.
        /// </summary>
        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var @operator = operationContext.Ast.GetParentNode(segmentNode);
            if (@operator != Node.None)
            {
                return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(@operator, operationContext);
            }

            return 0;
        }

        /// <summary>
        /// Tries the helper first. If that finds nothing, it falls back to the open parenthesis,
        /// but only when GetWrapStyle added PreserveInitialWrapState and CheckForMaxLineLength
        /// together.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);

            var wrapElementNode = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (wrapElementNode != Node.None)
            {
                return wrapElementNode;
            }

            if (wrapStyle.HasFlag(WrapStyle.PreserveInitialWrapState | WrapStyle.CheckForMaxLineLength))
            {
                var openParenthesisNode = GetOpenParenthesisNode(segmentNode, operationContext);
                if (openParenthesisNode != Node.None)
                {
                    // The column is where '(' ends, so parameters line up just after the
                    // parenthesis.
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openParenthesisNode);
                    return openParenthesisNode;
                }
            }

            // Node.None here causes GetWrapElementIndentationSize to return 0.
            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Check options node
            if (segmentNode != Node.None)
            {
                // If first element is wrapped - preserve initial wrap state. All other elements need to be wrapped.
                var shouldPreserveFirstElementInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
                // These two flags are the ones GetNodeForIndentationAtColumn needs for its
                // open-parenthesis fallback.
                var additionalWrapStyle = shouldPreserveFirstElementInitialWrapState ? (WrapStyle.PreserveInitialWrapState | WrapStyle.CheckForMaxLineLength) : WrapStyle.Ignore;

                if (IsParentMethodDeclaration(segmentNode, operationContext))
                {
                    // These are declared parameters.
                    var declaredParametersWrapStyle = additionalWrapStyle | operationContext.Settings.WrappingSettings.WrapMethodDeclarationParametersClause.Value;
                    return declaredParametersWrapStyle;
                }
            }

            // A missing segment or a parent outside the accepted kinds gives Ignore.
            return WrapStyle.Ignore;
        }

        private bool IsParentMethodDeclaration(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
                return false;

            var parentNode = operationContext.Ast.GetParentNode(segmentNode);

            if (parentNode == Node.None)
                return false;

            var parentType = operationContext.Ast.GetSyntaxTag(parentNode);
            // Six parent kinds count as declared parameters; a segment under any other parent gets
            // Ignore from GetWrapStyle.
            return parentType ==  (int)CsNodeType.MethodDeclarationSegment ||
			       parentType ==  (int)CsNodeType.AnonymousMethodExpressionSegment ||
			       parentType ==  (int)CsNodeType.AnonymousObjectMemberExpressionSegment ||
			       parentType ==  (int)CsNodeType.ConstructorInitializerSegment ||
			       parentType ==  (int)CsNodeType.DestructorDeclarationSegment ||
			       parentType ==  (int)CsNodeType.OperatorDeclarationSegment;
        }

        /// <summary>
        /// The helper takes its arguments in reverse order here, context first.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }

        #endregion
	}
}
