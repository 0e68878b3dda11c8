/*
 * Wraps and unwraps the sub-elements of a syntax node and then fixes the indentation of the lines
 * they cover. A provider decides which elements exist, whether each must be pre-wrapped or
 * wrapped, and how far to indent it. The formatter helper does the actual line breaks and joins
 * and supplies the base indentation size. Line numbers come from the context's modifications
 * maintainer, and indentation changes go through its indentations maintainer. The full Wrap runs,
 * for each element, a pre-wrap check, the caller's wrapFunction, a second wrap check and
 * indentation, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.Wrapping
{
	public class WrappingAspectFormatter<T> where T : ISharedSettingObject
	{
		public readonly IWrappingProvider<T> WrappingProvider;
		/// <summary>
		/// Does the line edits (WrapNodes, TryUnWrapLine) and gives the IndentationSize that is
		/// passed to every provider check.
		/// </summary>
		private readonly IFormatterHelper<T> formatterHelper;

		public WrappingAspectFormatter(IWrappingProvider<T> wrappingProvider, IFormatterHelper<T> formatterHelper)
		{
			this.WrappingProvider = wrappingProvider;
			this.formatterHelper = formatterHelper;
		}

		/// <summary>
		/// Returns true if any element was wrapped in either pass. Indentation is only touched when
		/// performIndent is set.
		/// </summary>
		public bool Wrap(Node node, FormatOperationContext<T> operationContext, bool performIndent, Action<Node, IndentationMaintainer> wrapFunction, Action<Node, bool> indentFunction)
		{
			var wrapElements = this.WrappingProvider.GetWrapElements(node, operationContext);
			var stackElementsToBeWrapped = new List<Node>();
			bool isWrapped = false;
			foreach (var element in wrapElements)
			{
				var handleIndents = false; 

				if (this.WrappingProvider.ShouldPreWrapElement(element, node, operationContext, this.formatterHelper.IndentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed))
				{
					if (this.WrapElement(node, element, operationContext))
					{
						isWrapped = true; 
					}

					if (performIndent && this.WrappingProvider.IsElementWrapped(element, operationContext))
					{
						if (this.IndentElement(node, element, operationContext))
						{
							this.IndentNodeChildBlock(element, operationContext, indentFunction);
							handleIndents = true; 
						}
					}

					// HasFlag with the combined value needs both flags set. Such elements are
					// queued, and the continue skips the second wrap check, the indentation and
					// the child-block fallback for them.
					if (this.WrappingProvider.GetWrapStyle(node, operationContext).HasFlag(WrapStyle.DoNotInvokeOnPrintOnMultilineWrap | WrapStyle.DoNotFormatParentNodeOnMultilineWrap))
					{
						stackElementsToBeWrapped.Add(element);

						continue; 
					}
				}

				// Runs after the pre-wrap step, so the second check below sees any line changes
				// that wrapFunction made.
				wrapFunction(element, operationContext.IndentationsMaintainer); 

				if (this.WrappingProvider.ShouldWrapElement(element, node, operationContext, this.formatterHelper.IndentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false)) 
				{
					if (this.WrapElement(node, element, operationContext))
					{
						isWrapped = true; 
					}

					if (performIndent && this.WrappingProvider.IsElementWrapped(element, operationContext))
					{
						if (this.IndentElement(node, element, operationContext))
						{
							this.IndentNodeChildBlock(element, operationContext, indentFunction);
							handleIndents = true; 
						}
					}
				}
			  
				// Child blocks are indented even when the element got no wrap indentation, for
				// example when IndentElement returned false because the provider gave size 0.
				if (!handleIndents && performIndent)
				{
					this.IndentNodeChildBlock(element, operationContext, indentFunction);
				}
			}

			// Queued elements get wrapFunction only after every element of the node has been
			// handled.
			foreach (var element in stackElementsToBeWrapped)
			{
				wrapFunction(element, operationContext.IndentationsMaintainer);
			}

			return isWrapped;
		}

		/// <summary>
		/// Only direct children that are block nodes are passed on, each with false. Node.None does
		/// nothing.
		/// </summary>
		private void IndentNodeChildBlock(Node node, FormatOperationContext<T> operationContext, Action<Node, bool> indentFunction)
		{
			if (node == Node.None)
				return;
			var childBlockNodes = operationContext.Ast.GetChildNodes(node).Where(child => operationContext.Ast.IsBlockNode(child));
			foreach (var childNode in childBlockNodes)
			{
				indentFunction(childNode, false);
			}
		}

		/// <summary>
		/// Runs only the pre-wrap check. It returns true if at least one element was wrapped.
		/// </summary>
		public bool PreWrap(Node node, FormatOperationContext<T> operationContext)
		{
			var wrapElements = this.WrappingProvider.GetWrapElements(node, operationContext);
			var isWrapped = false; 

			foreach (var element in wrapElements)
			{
				if (this.WrappingProvider.ShouldPreWrapElement(element, node, operationContext, this.formatterHelper.IndentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed))
				{
					if (this.WrapElement(node, element, operationContext))
					{
						isWrapped = true; 
					}
				}
			}

			return isWrapped;
		}

		/// <summary>
		/// Runs only the regular wrap check, with the same wrapped-anything result as PreWrap.
		/// </summary>
		public bool Wrap(Node node, FormatOperationContext<T> operationContext)
		{
			var wrapElements = this.WrappingProvider.GetWrapElements(node, operationContext);
			var isWrapped = false; 

			foreach (var element in wrapElements)
			{
				if (this.WrappingProvider.ShouldWrapElement(element, node, operationContext, this.formatterHelper.IndentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false))
				{
					if (this.WrapElement(node, element, operationContext))
					{
						isWrapped = true; 
					}
				}
			}

			return isWrapped;
		}

		/// <summary>
		/// Needs both a last element and a first unwrap element. The provider maps the first one to
		/// the node where joining starts, and everything up to the last element is then joined.
		/// </summary>
		public void UnWrap(Node node, FormatOperationContext<T> operationContext, IndentationMaintainer indentationMaintainer)
		{
			var lastElementToBeUnwrapped = this.WrappingProvider.GetLastElementToBeUnwrapped(node, operationContext);
			var firstUnwrapElement = this.WrappingProvider.GetFirstUnwrapElement(node, operationContext);

			if (lastElementToBeUnwrapped != Node.None &&
				firstUnwrapElement != Node.None)
			{
				var nodeForUnWrap = this.WrappingProvider.GetNodeForUnWrap(firstUnwrapElement, node, operationContext);
				if (nodeForUnWrap != Node.None)
				{
					this.UnWrapChildNode(nodeForUnWrap, lastElementToBeUnwrapped, operationContext);
				}
			}
		}

		/// <summary>
		/// Indents each element that the provider reports as wrapped. The bool from IndentElement
		/// is ignored.
		/// </summary>
		public void Indent(Node node, FormatOperationContext<T> operationContext)
		{
			var wrapElements = this.WrappingProvider.GetWrapElements(node, operationContext);
			foreach (var element in wrapElements)
			{
				if (this.WrappingProvider.IsElementWrapped(element, operationContext))
				{
					this.IndentElement(node, element, operationContext);
				}
			}
		}

		/// <summary>
		/// Yields nothing if either node is Node.None. The start node is never yielded, but the end
		/// node always comes last.
		/// </summary>
		private IEnumerable<Node> GetNodesBetweenTwoNodes(Node startNode, Node endNode, FormatOperationContext<T> operationContext)
		{
			if (startNode != Node.None && endNode != Node.None)
			{
				var currentNode = operationContext.Ast.GetNextNode(startNode, endNode);
				while (currentNode != Node.None && currentNode != endNode)
				{
					var isCurrentNodeBlock = false;
					// Synthetic nodes are passed over without being yielded. Because they leave
					// isCurrentNodeBlock false, the walk still steps into them with GetNextNode.
					if (!operationContext.Ast.IsSyntheticNode(currentNode))
					{
						isCurrentNodeBlock = operationContext.Ast.IsBlockNode(currentNode);
						yield return currentNode;
					}

					// After a block node the walk jumps to its right sister, so nodes inside the
					// block are never visited.
					if (isCurrentNodeBlock)
					{
						currentNode = operationContext.Ast.GetRightSisterNode(currentNode);
					}
					else
					{
						currentNode = operationContext.Ast.GetNextNode(currentNode, endNode);
					}
				}

				yield return endNode;
			}
		}

		/// <summary>
		/// Wraps element.
		/// </summary>
		/// <param name="node">Node.</param>
		/// <param name="wrapElement">Element to wrap.</param>
		/// <param name="operationContext">Opeation context.</param>
		/// <returns>
		/// Returns <c>true</c> if element was wrapped, otherwise - <c>false</c>.
		/// </returns>
		private bool WrapElement(Node node, Node wrapElement, FormatOperationContext<T> operationContext)
		{
			// Stays false when WrapNodes fails. In that case no indentation is changed.
			var isSuccessful = false;
			var nodeForWrap = this.WrappingProvider.GetNodeForWrapElement(wrapElement, operationContext, true);
			
			if (this.formatterHelper.WrapNodes(nodeForWrap, wrapElement, operationContext))
			{
				// Elements that need no multiline indentation report success straight after the
				// line break.
				if (!this.WrappingProvider.ShouldIndentMultilineWrapElement(wrapElement, operationContext))
				{
					return true;
				}

				var nodeForWrapLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, nodeForWrap);
				var indentationForWraNodeLine = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeForWrapLine);

				var wrapStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement);
				var wrapEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, wrapElement); 
				
				// For a multiline element the start line is left out of the search range. Other
				// elements that only touch that line then do not widen it.
				var wrapIndentationStartLine = this.IsMultiLineWrapElement(wrapElement, operationContext) ? wrapStartLine + 1 : wrapStartLine;

				var otherElements = this.WrappingProvider.GetWrapElements(node, operationContext).Where(we => we != wrapElement);
				foreach (var element in otherElements)
				{
					// An element that starts inside the range and runs past its end pushes
					// wrapEndLine out to that element's end line.
					if (this.IsNodeStartBetweenLines(element, wrapIndentationStartLine, wrapEndLine, operationContext))
					{ 
						var elementEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, element);
						wrapEndLine = Math.Max(wrapEndLine, elementEndLine);
					}
				}

				// The lines after the start line are shifted by the wrap node's end-line
				// indentation minus the indentation of the first continuation line. For example, 8
				// and 12 give -4, which lines them up with the wrap node's line.
				if (wrapEndLine > wrapStartLine)
				{
					var indentation = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(wrapStartLine + 1);
					operationContext.IndentationsMaintainer.UpdateIndentation(wrapStartLine + 1, wrapEndLine, indentationForWraNodeLine - indentation);
				}

				isSuccessful = true;
			}

			return isSuccessful;
		}

		/// <summary>
		/// The bounds may come in either order. The result is true only when the node starts within
		/// the range and ends at or after its end. For range 5–9, a node on 7–12 gives true. Nodes
		/// on 6–8 (ends inside) and 3–12 (encloses the range) give false.
		/// </summary>
		private bool IsNodeStartBetweenLines(Node node, int startLine, int endLine, FormatOperationContext<T> operationContext)
		{
			if (startLine > endLine)
			{
				var temp = startLine;
				startLine = endLine;
				endLine = temp;
			}

			var nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
			var nodeEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, node);

			if (nodeStartLine > endLine)
			{
				return false;
			}

			if (nodeEndLine < startLine)
			{
				return false;
			}

			if (nodeStartLine < startLine && nodeEndLine > endLine)
			{
				return false;
			}

			if (nodeStartLine >= startLine && nodeEndLine >= endLine)
			{
				return true;
			}

			return false;
		}

		private void UnWrapChildNode(Node node, Node childNode, FormatOperationContext<T> operationContext)
		{
			// A node that does not exist in the text cannot serve as the line to join onto.
			var lastUnwrapNode = operationContext.Ast.DoesTextuallyExist(node, true) ? node : Node.None;

			var nodesBetweenChildAndNode = this.GetNodesBetweenTwoNodes(node, childNode, operationContext);

			foreach (var innerNode in nodesBetweenChildAndNode)
			{
				var startLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, innerNode);
				var endLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, innerNode);

				// A node with start and end line both 0 is taken as having no position. It breaks
				// the chain, so the next positioned node only starts a new one.
				if (startLine == 0 && endLine == 0)
				{
					lastUnwrapNode = Node.None;
					continue;
				}

				if (lastUnwrapNode == Node.None)
				{
					lastUnwrapNode = innerNode;
					continue;
				}

				// A multiline leaf that is not a literal is first flattened. The loop works
				// bottom-up, each step joining a line onto the line directly above it. Literal
				// nodes keep their inner line breaks.
				if (startLine != endLine && !operationContext.Ast.IsLiteralNode(innerNode) && operationContext.Ast.GetChildCount(innerNode) == 0)
				{
					for (int line = endLine; line > startLine; line--)
					{
						this.formatterHelper.TryUnWrapLine(line, line - 1, operationContext, this.WrappingProvider.SingleSpaceAfterUnWrap);
					}
				}

				var lastUnwrapNodeEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, lastUnwrapNode);
				// The node's start line is then joined to the end line of the previous positioned
				// node.
				this.formatterHelper.TryUnWrapLine(startLine, lastUnwrapNodeEndLine, operationContext, this.WrappingProvider.SingleSpaceAfterUnWrap);

				lastUnwrapNode = innerNode;
			}
		}
		
		private bool IndentElement(Node node, Node wrapElement, FormatOperationContext<T> operationContext)
		{
			// A size of 0 means no indentation: nothing is changed and false is returned. The full
			// Wrap then falls back to indenting child blocks.
			var newIndentationSize = this.WrappingProvider.GetWrapElementIndentationSize(wrapElement, node, operationContext, this.formatterHelper.IndentationSize);
			if (newIndentationSize == 0)
			{
				return false;
			}

			var elementStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement);
			var elementEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, wrapElement);

			// Same range widening as in WrapElement. Here, though, the update starts at the
			// element's own start line, not the line after it.
			var startIndentationLine = this.IsMultiLineWrapElement(wrapElement, operationContext) ? elementStartLine + 1 : elementStartLine;
			foreach (var element in this.WrappingProvider.GetWrapElements(node, operationContext).Where(we => we != wrapElement))
			{
				if (this.IsNodeStartBetweenLines(element, startIndentationLine, elementEndLine, operationContext))
				{
					var elementWrapEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, element);
					elementEndLine = Math.Max(elementEndLine, elementWrapEndLine);
				}
			}
			
			operationContext.IndentationsMaintainer.UpdateIndentation(elementStartLine, elementEndLine, newIndentationSize);

			return true;
		}

		private bool IsMultiLineWrapElement(Node wrapElement, FormatOperationContext<T> operationContext)
		{
			// True when the element's code span covers more than one line.
			return operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, wrapElement).LinesCount > 1;
		}
	}
}
