/*
 * Decides how the angle-bracketed type argument list of a C# generic name is wrapped and unwrapped
 * by the formatter. Wrap elements are the children of the segment node other than commas, '<' and
 * '>'. The first element is anchored to the opening '<', and later ones to the preceding comma or
 * element. The wrap style comes from the syntax tag of the segment's parent: invocation-like
 * parents use the configured setting, possibly combined with alignment to '<', while type-name
 * parents wrap if long with a fixed indent. Most decisions are delegated to
 * WrappingProviderHelper, which receives this provider back so it can call the methods here.
 */
using System;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.CSharp.Template;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Holds no state; every method reads the tree, settings and line positions from the
  /// FormatOperationContext it is given.
  /// </summary>
  internal class TypeArgumentsClauseWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
  {
    /// <summary>
    /// Every wrapped type argument is indented, whatever the element or settings.
    /// </summary>
    public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return true;
    }

    /// <summary>
    /// Always reports that the segment needs wrapping, so the decision for each element rests on
    /// ShouldPreWrapElement and ShouldWrapElement and the resolved wrap style.
    /// </summary>
    public bool DoesSegmentNodeNeedWrapping(
      Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
    {
      return true;
    }

    /// <summary>
    /// Unwrapping starts from the same element as wrapping: the first type argument after '&lt;'.
    /// </summary>
    public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return this.GetFirstWrapElement(segmentNode, operationContext);
    }

    /// <summary>
    /// Pre-wrap pass: an element whose original line break is preserved, judged against its '&lt;'
    /// or previous element, wraps unconditionally; otherwise the helper decides, with the final
    /// argument true marking this pass.
    /// </summary>
    public bool ShouldPreWrapElement(
      Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
    {
      var isWrapElementInitiallyWrapped = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(
        wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

      if (isWrapElementInitiallyWrapped)
      {
        return true;
      }

      var wrapStyle = this.GetWrapStyle(node, operationContext);
      return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(
        wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
    }

    /// <summary>
    /// An element that is already first on its line needs no further wrap, so false is returned
    /// before the style is consulted; the final helper argument false marks this as the ordinary
    /// pass.
    /// </summary>
    public bool ShouldWrapElement(
      Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
    {
      var isElementWrapped = this.IsElementWrapped(wrapElement, operationContext);
      if (isElementWrapped)
      {
        return false;
      }

      var wrapStyle = this.GetWrapStyle(node, operationContext);
      return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(
        wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
    }

    /// <summary>
    /// Returns the closing '&gt;' only when it is the segment's last child; a missing or childless
    /// segment, or one ending in another token, yields Node.None.
    /// </summary>
    public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      if ((segmentNode != Node.None) && (operationContext.Ast.GetChildCount(segmentNode) > 0))
      {
        var lastChildNode = operationContext.Ast.GetLastChildNode(segmentNode);

        if (lastChildNode != Node.None)
        {
          if (operationContext.Ast.GetSyntaxTag(lastChildNode) == (int)NodeType.CSharp.GreaterThanToken)
          {
            return lastChildNode;
          }
        }
      }

      return Node.None;
    }

    /// <summary>
    /// Unwrapped elements are separated by one space; GetWrapElementIndentationSize also adds this
    /// one column when aligning after a wrapped first element.
    /// </summary>
    public bool SingleSpaceAfterUnWrap
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// An element counts as wrapped when it is the first node on its line, as tracked by the
    /// modifications maintainer.
    /// </summary>
    public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      var firstNodeOnWrapElementLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
      return firstNodeOnWrapElementLine == wrapElement;
    }

    /// <summary>
    /// The unwrap decision is left entirely to the helper, using the style resolved from the
    /// segment's parent.
    /// </summary>
    public bool ShouldUnWrapElement(
      Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
    {
      var wrapStyle = this.GetWrapStyle(node, operationContext);
      return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
    }

    /// <summary>
    /// For "&lt;int, string&gt;" the children are '&lt;', int, ',', string and '&gt;', and this
    /// yields int and string. The query is lazy, so each enumeration walks the children again.
    /// </summary>
    public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return operationContext.Ast.GetChildNodes(node).Where(childNode =>
        operationContext.Ast.GetSyntaxTag(childNode) != (int)NodeType.CSharp.CommaToken &&
        operationContext.Ast.GetSyntaxTag(childNode) != (int)NodeType.CSharp.LessThanToken &&
        !(operationContext.Ast.GetSyntaxTag(childNode) == (int)NodeType.CSharp.GreaterThanToken));
    }

    /// <summary>
    /// Finds the node an element's wrap position is measured from: '&lt;' for the first type
    /// argument when present. Otherwise, a real wrap uses the comma directly to the left, and an
    /// inspection uses the previous wrap element. Failing those, the parent segment is returned, or
    /// Node.None when there is no parent.
    /// </summary>
    public Node GetNodeForWrapElement(
      Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
    {
      var nodeForWrapSegment = operationContext.Ast.GetParentNode(wrapElement);
      if (nodeForWrapSegment == Node.None)
      {
        return Node.None;
      }

      var firstWrapElement = this.GetFirstWrapElement(nodeForWrapSegment, operationContext);
      if (wrapElement == firstWrapElement)
      {
        var openingAngleBracketNode = this.GetOpenAngleBracketNode(nodeForWrapSegment, operationContext);
        if (openingAngleBracketNode != Node.None)
        {
          return openingAngleBracketNode;
        }
      }

      if (getNodeForRealWrapOperation)
      {
        var previousCommaNode = this.GetPreviousCommaNode(wrapElement, operationContext);
        if (previousCommaNode != Node.None)
        {
          return previousCommaNode;
        }
      }
      else
      {
        var previousWrapElement = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(
          this.GetWrapElements(nodeForWrapSegment, operationContext), wrapElement, operationContext);

        if (previousWrapElement != Node.None)
        {
          return previousWrapElement;
        }
      }

      return nodeForWrapSegment;
    }

    public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      var wrapElements = this.GetWrapElements(node, operationContext);
      // Count followed by ElementAt enumerates the lazy filter twice; fewer than two type
      // arguments, as in "<T>", gives Node.None.
      if (wrapElements.Count() >= 2)
      {
        return wrapElements.ElementAt(1);
      }

      return Node.None;
    }

    public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      // Returns the first child that is not a bracket or comma, or Node.None for an empty list.
      var memberAccessExpressions = this.GetWrapElements(segmentNode, operationContext);
      if (memberAccessExpressions.Any())
      {
        return memberAccessExpressions.First();
      }

      return Node.None;
    }

    public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      // The first element unwraps against '<' or the fallback from GetNodeForWrapElement; later
      // elements follow the helper's general rule.
      var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
      if (wrapElement == firstWrapElement)
      {
        return this.GetNodeForWrapElement(wrapElement, operationContext, true);
      }

      return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
    }

    /// <summary>
    /// Returns a column delta to add to the element's current indentation, not an absolute column.
    /// </summary>
    public int GetWrapElementIndentationSize(
      Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
    {
      var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
      var wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(
        wrapElement, operationContext);

      var shouldPreserveInitialState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(
        wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
      // SpecificIndentSize is set for type-name parents, and a preserved initial wrap under
      // DoNotWrap also gets a fixed indent. Example: base indentation 8, indentationSize 4,
      // element currently at 20 gives 8 + 4 - 20 = -8.
      if (wrapStyle.HasFlag(WrapStyle.SpecificIndentSize) ||
          (shouldPreserveInitialState && wrapStyle.HasFlag(WrapStyle.DoNotWrap)))
      {
        var segmentNodeIndentation = this.GetBaseIndentation(segmentNode, operationContext);
        var indentation = segmentNodeIndentation + indentationSize;
        return indentation - wrapElementIndentation;
      }

      // Aligns to the indentation of the anchor node. If the first element is itself wrapped, one
      // more column is added: anchor at 12 and element at 10 give 2, then 3.
      if (wrapStyle.HasFlag(WrapStyle.AlignToColumn))
      {
        int indentationColumn;
        var nodeForIndentationAtColumn = GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
        if (nodeForIndentationAtColumn == Node.None)
        {
          // Without an anchor node the element keeps its current position.
          return 0;
        }

        var indentationAssociatedWithAlignNode = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(
          nodeForIndentationAtColumn, operationContext);

        var result = indentationAssociatedWithAlignNode - wrapElementIndentation;
        var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
        if (this.IsElementWrapped(firstWrapElement, operationContext))
        {
          result += this.SingleSpaceAfterUnWrap ? 1 : 0;
        }

        return result;
      }

      // Any other style leaves the indentation unchanged.
      return 0;
    }

    /// <summary>
    /// For a type-name parent, the base is the indentation of the first node on the segment's line;
    /// otherwise it is the parent's indentation. Without a parent it is 0.
    /// </summary>
    private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      var parentNode = operationContext.Ast.GetParentNode(segmentNode);
      if (parentNode != Node.None)
      {
        if (IsParentTypeName(segmentNode, operationContext))
        {
          return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(
            operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode), operationContext);
        }

        return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(parentNode, operationContext);
      }

      return 0;
    }

    /// <summary>
    /// A column node chosen by the helper wins. Otherwise '&lt;' is used when the style carries the
    /// align-to-'&lt;' flags. The out column is 0 when nothing is found.
    /// </summary>
    private Node GetNodeForIndentationAtColumn(
      Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
    {
      var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
      var nodeForCustomIndentationAtColumn = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(
        segmentNode, wrapStyle, operationContext, out indentationColumn, this);
      if (nodeForCustomIndentationAtColumn != Node.None)
      {
        return nodeForCustomIndentationAtColumn;
      }
      
      // HasFlag with a combined value requires both flags, which is the pair GetWrapStyle adds
      // when the first element's initial wrap state is preserved.
      if (wrapStyle.HasFlag(WrapStyle.AlignOpeningToLessThenToken | WrapStyle.AlignToLessThenTokenPlusOneColumn))
      {
        var lessThanTokenNode = this.GetOpenAngleBracketNode(segmentNode, operationContext);
        if (lessThanTokenNode != Node.None)
        {
          // The out column is set to the '<' token's end column.
          indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, lessThanTokenNode);
          return lessThanTokenNode;
        }
      }

      indentationColumn = 0;
      return Node.None;
    }

    public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(
        wrapElement, operationContext);
    }

    /// <summary>
    /// For invocation-like parents, the configured WrapMethodInvocationTypeArgumentsClause value is
    /// OR-ed with the align-to-'&lt;' flags when the first element's initial wrap state is
    /// preserved. TypeName parents get WrapIfLong with SpecificIndentSize. Any other parent, or
    /// Node.None, gets WrapStyle.None.
    /// </summary>
    public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      if (segmentNode != Node.None)
      {
        var shouldPreserveInitialState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
        var initialWrap = shouldPreserveInitialState
                            ? WrapStyle.AlignOpeningToLessThenToken | WrapStyle.AlignToLessThenTokenPlusOneColumn
                            : WrapStyle.None;

        // Checked before IsParentTypeName, so an invocation-like parent takes precedence.
        if (this.IsParentMethodInvocation(segmentNode, operationContext))
        {
          initialWrap |= operationContext.Settings.WrappingSettings.WrapMethodInvocationTypeArgumentsClause.Value;
          
          return initialWrap;
        }
        else if (this.IsParentTypeName(segmentNode, operationContext))
        {
          return WrapStyle.WrapIfLong | WrapStyle.SpecificIndentSize;
        }
      }

      return WrapStyle.None;
    }

    /// <summary>
    /// True only when the direct parent's syntax tag is TypeName; a missing segment or parent gives
    /// false.
    /// </summary>
    private bool IsParentTypeName(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      if (segmentNode == Node.None)
      {
        return false;
      }

      var parentNode = operationContext.Ast.GetParentNode(segmentNode);
      if (parentNode == Node.None)
      {
        return false;
      }

      var syntaxTag = operationContext.Ast.GetSyntaxTag(parentNode);
      return syntaxTag == (int)NodeType.CSharp.TypeName;
    }

    /// <summary>
    /// Generic names under invocations, member accesses, qualified, alias-qualified or generic
    /// names all count as invocation context and share the invocation wrap setting.
    /// </summary>
    private bool IsParentMethodInvocation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      if (segmentNode == Node.None)
      {
        return false;
      }

      var parentNode = operationContext.Ast.GetParentNode(segmentNode);
      if (parentNode == Node.None)
      {
        return false;
      }

      var syntaxTag = operationContext.Ast.GetSyntaxTag(parentNode);
      switch (syntaxTag)
      {
        case (int)NodeType.CSharp.InvocationExpression:
        case (int)NodeType.CSharp.AliasQualifiedName:
        case (int)NodeType.CSharp.SimpleMemberAccessExpression:
        case (int)NodeType.CSharp.PointerMemberAccessExpression:
        case (int)NodeType.CSharp.QualifiedName:
        case (int)NodeType.CSharp.GenericName:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Only the immediate left sibling is examined; if it is not a comma, Node.None is returned.
    /// </summary>
    private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      var node = operationContext.Ast.GetLeftSisterNode(wrapElement);
      if ((node != Node.None) && operationContext.Ast.GetSyntaxTag(node) == (int)NodeType.CSharp.CommaToken)
      {
        return node;
      }

      return Node.None;
    }

    /// <summary>
    /// Only the first child is examined, so a list whose first child is not '&lt;' yields
    /// Node.None.
    /// </summary>
    private Node GetOpenAngleBracketNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      var node = operationContext.Ast.GetFirstChildNode(segmentNode);
      if (node != Node.None &&
          operationContext.Ast.GetSyntaxTag(node) == (int)NodeType.CSharp.LessThanToken)
      {
        return node;
      }

      return Node.None;
    }

    /// <summary>
    /// The maximum end column is computed by the helper for this element.
    /// </summary>
    public int GetMaxEndColumnOfWrapElement(
      Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
    }
  }
}
