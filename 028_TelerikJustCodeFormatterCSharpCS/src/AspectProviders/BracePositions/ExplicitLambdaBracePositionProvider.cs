/*
 * Decides how the braces and body of a lambda with a block body are placed and indented. Two
 * settings drive the choices: FormatSingleLineAnonymousMethods governs lambdas whose block already
 * sits on one line, and FormatSimpleBlocksOnSingleLine keeps simple blocks on one line. The public
 * members mostly combine these through ShouldProcessBody, ShouldFormatIfSingleLineBlock and
 * ShouldFormatOnSingleLineIfSimpleBlock. Node lookups are passed to BracePositionHelper, and the
 * open brace is positioned relative to a child of the segment's parent.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
  internal class ExplicitLambdaBracePositionProvider : IBracePositionProvider<CSharpCodeStyleSettings>
  {
    public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return this.ShouldProcessBody(operationContext, segmentNode);
    }

    /// <summary>
    /// A lambda already on one line is never unwrapped. Other lambdas are unwrapped only when they
    /// are simple blocks and FormatSimpleBlocksOnSingleLine is on.
    /// </summary>
    public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      if (this.IsSingleLineExplicitLambda(segmentNode, operationContext))
        return false;
      return this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
    }

    public BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      // When single-line lambdas are not to be formatted and this one is single-line, EndOfLine is
      // returned instead of the configured position.
      if (!this.ShouldFormatIfSingleLineBlock(segmentNode, operationContext))
        return BracePosition.EndOfLine;
      return operationContext.Settings.BracePositionSettings.LambdaExpressionBracePosition.Value;
    }

    public BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      if (!this.ShouldFormatIfSingleLineBlock(segmentNode, operationContext))
        return BracePosition.EndOfLine;
      // As with the open brace, an unformatted single-line lambda keeps EndOfLine. Otherwise a
      // configured EndOfLine becomes NextLine for the closing brace, and any other setting is
      // returned unchanged.
      if ((BracePosition) operationContext.Settings.BracePositionSettings.LambdaExpressionBracePosition == BracePosition.EndOfLine)
        return BracePosition.NextLine;
      return operationContext.Settings.BracePositionSettings.LambdaExpressionBracePosition.Value;
    }

    public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return this.ShouldFormatIfSingleLineBlock(segmentNode, operationContext);
    }

    public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
    {
      return this.ShouldProcessBody(operationContext, segmentNode);
    }

    private bool IsSingleLineExplicitLambda(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(segmentNode, operationContext, false);
    }

    /// <summary>
    /// The result is the target indentation (helper base plus helper brace size) minus the brace's
    /// current inferred indentation. Unlike the case-label provider, no extra indent level is
    /// added; with base 4, helper size 0 and the brace at 8, it returns -4.
    /// </summary>
    public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
    {
      int indentationSize1 = BracePositionHelper<CSharpCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
      int nodeIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
      int baseIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
      return baseIndentation + indentationSize1 - nodeIndentation;
    }

    public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
    {
      // No node after the open brace means an empty body, for which 0 is returned.
      Node indentationNodeFromBody = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
      if (indentationNodeFromBody == Node.None)
        return 0;
      int indentationSize1 = BracePositionHelper<CSharpCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
      int nodeIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(indentationNodeFromBody, operationContext);
      int baseIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
      return baseIndentation + indentationSize1 - nodeIndentation;
    }

    public bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return this.ShouldProcessBody(operationContext, segmentNode);
    }

    /// <summary>
    /// This is the shared gate for indenting the body, formatting the body and formatting the close
    /// brace. Single-line lambdas follow FormatSingleLineAnonymousMethods, and other lambdas are
    /// processed unless they will be collapsed as simple blocks.
    /// </summary>
    private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
    {
      if (this.IsSingleLineExplicitLambda(segmentNode, operationContext))
        return operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousMethods.Value;
      return !this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
    }

    /// <summary>
    /// Returns the first direct child with syntax tag 53. It returns Node.None when no child has
    /// that tag, including when the node has no children.
    /// </summary>
    private Node GetLambdaOperatorNode(Node lambdaNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      int childCount = operationContext.Ast.GetChildCount(lambdaNode);
      for (int index = 0; index < childCount; ++index)
      {
        Node childNode = operationContext.Ast.GetChildNode(lambdaNode, index);
        if (operationContext.Ast.GetSyntaxTag(childNode) == 53)
          return childNode;
      }
      return Node.None;
    }

    public Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      // The search runs on the segment's parent rather than on the segment itself; Node.None comes
      // back when the parent has no matching child.
      Node parentNode = operationContext.Ast.GetParentNode(segmentNode);
      Node lambdaOperatorNode = this.GetLambdaOperatorNode(parentNode, operationContext);
      if (lambdaOperatorNode != Node.None)
        return lambdaOperatorNode;
      return Node.None;
    }

    public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
    {
      // An open brace is indented only for lambdas that are not single-line and whose brace is not
      // placed at end of line.
      if (this.IsSingleLineExplicitLambda(segmentNode, operationContext))
        return false;
      if (bracePosition == BracePosition.EndOfLine)
        return false;
      return true;
    }

    public bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
    {
      // Order matters: a block collapsed to one line is never indented, and any lambda that passes
      // ShouldFormatIfSingleLineBlock is indented regardless of bracePosition. The EndOfLine check
      // is reached only for a single-line lambda with FormatSingleLineAnonymousMethods off.
      if (this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext))
        return false;
      if (this.ShouldFormatIfSingleLineBlock(segmentNode, operationContext))
        return true;
      if (bracePosition == BracePosition.EndOfLine)
        return false;
      return true;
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
      // Uses the same helper lookup as GetFirstNodeAfterOpenBraceNode, so both members return the
      // same node.
      return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
    }

    public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return BracePositionHelper<CSharpCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
    }

    private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      // With the setting off, this returns false before the simple-block check runs.
      if (!operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value)
        return false;
      return AspectFormatterInteropHelper.IsSimpleBlock(operationContext, segmentNode);
    }

    private bool ShouldFormatIfSingleLineBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      // Returns false only when FormatSingleLineAnonymousMethods is off and the lambda is
      // single-line. With the setting on, every lambda qualifies.
      if (!operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousMethods.Value)
        return !this.IsSingleLineExplicitLambda(segmentNode, operationContext);
      return true;
    }
  }
}
