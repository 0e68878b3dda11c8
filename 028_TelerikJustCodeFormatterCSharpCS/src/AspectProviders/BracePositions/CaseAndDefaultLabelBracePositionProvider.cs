/*
 * Places the braces of case and default label blocks from the case-label brace setting and
 * inherits the rest of the block behaviour from BlockBracePositionProvider. The indentation sizes
 * it returns are the gap between a target indentation and the node's current inferred indentation.
 * The target starts from an indentation found among the segment's earlier siblings and adds one
 * extra indent level on top of the shared helper's size.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
  internal class CaseAndDefaultLabelBracePositionProvider : BlockBracePositionProvider
  {
    public override BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      return (BracePosition) operationContext.Settings.BracePositionSettings.CaseLabelBracePosition;
    }

    public override BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      // A closing brace is not left at end of line: an EndOfLine setting is turned into NextLine,
      // while other settings pass through unchanged.
      BracePosition bracePosition = (BracePosition) operationContext.Settings.BracePositionSettings.CaseLabelBracePosition;
      if (bracePosition == BracePosition.EndOfLine)
        return BracePosition.NextLine;
      return (BracePosition) operationContext.Settings.BracePositionSettings.CaseLabelBracePosition;
    }

    /// <summary>
    /// Walks left through the segment's siblings. A sibling with tag 224 ends the walk, and the
    /// first sibling with tag 229 or 230 found before it supplies the base indentation; otherwise
    /// the helper's own base indentation is used.
    /// </summary>
    private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
    {
      SyntaxTree ast = operationContext.Ast;
      for (Node node = ast.GetLeftSisterNode(segmentNode); node != Node.None; node = ast.GetLeftSisterNode(node))
      {
        int syntaxTag = ast.GetSyntaxTag(node);
        if (syntaxTag == 224)
          break;
        if (syntaxTag == 229 || syntaxTag == 230)
          return BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(node, operationContext);
      }
      return BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
    }

    public override int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
    {
      // Example: a helper size of 0 and an indentation size of 4 give a target offset of 4; with
      // base 8 and the brace currently at 4, the result is 8 + 4 - 4 = 8.
      int num = BracePositionHelper<CSharpCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize) + (int) indentationSize;
      int nodeIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
      int baseIndentation = this.GetBaseIndentation(segmentNode, operationContext);
      return baseIndentation + num - nodeIndentation;
    }

    public override int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
    {
      Node node = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
      // An empty body has no node to measure, so 0 is returned and no change is requested.
      if (node == Node.None)
        return 0;
      int num = BracePositionHelper<CSharpCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize) + (int) indentationSize;
      int nodeIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(node, operationContext);
      int baseIndentation = this.GetBaseIndentation(segmentNode, operationContext);
      return baseIndentation + num - nodeIndentation;
    }
  }
}
