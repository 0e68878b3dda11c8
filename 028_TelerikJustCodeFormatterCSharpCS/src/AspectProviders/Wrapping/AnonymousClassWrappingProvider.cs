/*
 * Decides how the child elements of a segment are wrapped and unwrapped for the C# formatter, with
 * every decision driven by the WrapAnonymousClassInitializerClause wrap style. Wrap elements are
 * the segment's direct children with syntax tag 361. The wrap and unwrap decisions themselves are
 * delegated to WrappingProviderHelper, which calls back into this provider.
 * DoesSegmentNodeNeedWrapping first checks the single-line-block setting, then asks, element by
 * element, whether a pre-wrap or a wrap applies. No state is kept between calls; everything is
 * read from the operation context and its syntax tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
	internal class AnonymousClassWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// Always true, so a wrap element that spans several lines is always indented, whatever the
		/// settings.
		/// </summary>
		public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return true;
		}

		public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
		{
			// When the helper declines to format this as a single-line block, nothing in the
			// segment is wrapped, however long its line is.
			if (!ShouldFormatSingleLineBlock(segmentNode, operationContext))
			{
				return false;
			}
			IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);
			// Any stops at the first element that needs a pre-wrap or a wrap. Line indentation
			// comes from GetIndentationForLineFixed.
			return wrapElements.Any(element => ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed)
											   || ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
		}

		/// <summary>
		/// Elements joined back onto one line are separated by exactly one space.
		/// </summary>
		public bool SingleSpaceAfterUnWrap
		{
			get { return true; }
		}

		public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// An element counts as wrapped only when it is the first node on its line, as tracked
			// by the modifications maintainer.
			Node firstNodeInLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
			return firstNodeInLine == wrapElement;
		}

		public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
		{
			// The preservation check uses the non-real-wrap anchor, which is the previous wrap
			// element rather than the tag-157 sibling. A preserved element pre-wraps without the
			// wrap style being consulted.
			bool shouldPreserveState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
			if (shouldPreserveState)
			{
				return true;
			}
			WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
			// The final true marks this as a pre-wrap query to the shared helper;
			// ShouldWrapElement passes false.
			return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
		}

		public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
		{
			// An element already starting its line is never wrapped again.
			if (IsElementWrapped(wrapElement, operationContext))
			{
				return false;
			}
		    
			WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
			return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node,  wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
		}

		public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
		{
			// The style does not actually vary by segment, since GetWrapStyle reads only the
			// settings.
			WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
			return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
		}

		public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// Only direct children are considered, in the order GetChildNodes yields them; an
			// empty result means the segment has nothing to wrap.
			return operationContext.Ast.GetChildNodes(node).Where(childNode => operationContext.Ast.GetSyntaxTag(childNode) == 361);
		}

		private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// Only the immediate left sibling is examined. If that sibling's tag is not 157,
			// Node.None is returned even if a tag-157 node appears further left.
			Node previousSisterNode = operationContext.Ast.GetLeftSisterNode(wrapElement);
			if (previousSisterNode != Node.None && operationContext.Ast.GetSyntaxTag(previousSisterNode) == 157)
			{
				return previousSisterNode;
			}
			return Node.None;
		}

		private Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// Only the child at index 1 is checked, and only a node with tag 150 is accepted.
			var firstChild = operationContext.Ast.GetChildNode(segmentNode, 1);
			if (firstChild != Node.None && operationContext.Ast.GetSyntaxTag(firstChild) == 150)
			{
				return firstChild;
			}
			return Node.None;
		}

		public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
		{
			// The segment is taken to be the wrap element's parent; an element without a parent
			// has no anchor.
			Node segmentNode = operationContext.Ast.GetParentNode(wrapElement);
			if (segmentNode == Node.None)
			{
				return Node.None;
			}
			Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
			// For the first element, the anchor is the open-brace node, so its break falls right
			// after that node. If there is no such node, the lookup falls through to the cases
			// below.
			if (wrapElement == firstWrapElement)
			{
				Node openBrace = GetOpenBraceNode(segmentNode, operationContext);
				if (openBrace != Node.None)
				{
					return openBrace;
				}
			}
			// Example with elements A, B, C: for B, a real wrap anchors on B's tag-157 left
			// sibling, while any other query anchors on A. In both cases the segment itself is the
			// last fallback.
			if (getNodeForRealWrapOperation)
			{
				Node comma = GetPreviousCommaNode(wrapElement, operationContext);
				if (comma != Node.None)
				{
					return comma;
				}
			}
			else
			{
				Node previousWrapElement = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(segmentNode, operationContext), wrapElement, operationContext);
				if (previousWrapElement != Node.None)
				{
					return previousWrapElement;
				}
			}
			return segmentNode;
		}

		public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			IEnumerable<Node> wrapElements = GetWrapElements(node, operationContext);
			// Count and then ElementAt each re-run the GetWrapElements query over the children.
			if (wrapElements.Count() >= 2)
			{
				return wrapElements.ElementAt(1);
			}
			return Node.None;
		}

		public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);
			if (wrapElements.Any())
			{
				return wrapElements.First();
			}
			return Node.None;
		}

		public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// The first element is unwrapped against the same open-brace anchor used for a real
			// wrap. Every other element defers to the shared helper.
			Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
			if (wrapElement == firstWrapElement)
			{
				return GetNodeForWrapElement(wrapElement, operationContext, true);
			}
			return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
		}

		private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// Base indentation comes from the first node on the line that holds the segment's
			// parent, not the segment's own line. It is 0 when either node is missing.
			Node parentNode = operationContext.Ast.GetParentNode(segmentNode);
			if (parentNode != Node.None)
			{
				Node firstNodeInLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, parentNode);
				if (firstNodeInLine != Node.None)
				{
					return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNodeInLine, operationContext);
				}
			}
			return 0;
		}

		public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
		{
			WrapStyle wrapStyle = GetWrapStyle(segmentNode, operationContext);
			int wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
			bool shouldPreserveState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
			// This is a nonzero shift only when the initial wrap state is preserved and the style
			// has the Indent flag. Example: base 8, indentationSize 4, element at 20 gives 8 + 4 -
			// 20 = -8, a move of eight columns left.
			if (shouldPreserveState && wrapStyle.HasFlag(WrapStyle.Indent))
			{
				int baseIndentation = GetBaseIndentation(segmentNode, operationContext);
				return baseIndentation + indentationSize - wrapElementIndentation;
			}
			return 0;
		}

		public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
		}

		public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return GetFirstWrapElement(segmentNode, operationContext);
		}

		public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// The last child is returned only if its tag is 151. An empty or missing segment gives
			// Node.None.
			if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
			{
				Node closeBrace = operationContext.Ast.GetLastChildNode(segmentNode);
				if (closeBrace != Node.None && operationContext.Ast.GetSyntaxTag(closeBrace) == 151)
				{
					return closeBrace;
				}
			}
			return Node.None;
		}

		public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// The segment argument is ignored; every segment gets the same configured style.
			return operationContext.Settings.WrappingSettings.WrapAnonymousClassInitializerClause.Value;
		}

		public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
		}

		private bool ShouldFormatSingleLineBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			Node openBrace = GetOpenBraceNode(segmentNode, operationContext);
			// The last child is passed as the close brace without a tag check, unlike
			// GetLastElementToBeUnwrapped.
			Node closeBrace = operationContext.Ast.GetLastChildNode(segmentNode);
			return AspectFormatterInteropHelper.ShouldFormatSingleLineBlock(segmentNode, openBrace, closeBrace, operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousClasses.Value, operationContext);
		}
	}
}
