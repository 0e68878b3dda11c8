/*
 * Infers which brace placement existing code already uses by comparing the line and indentation of
 * a brace node with a reference node. InferBracePosition tries end-of-line, then next-line, then
 * next-line-indented, and takes the first that matches. The two next-line checks first rule out a
 * shared end line and then compare indentation measured in spaces, where each tab counts as one
 * indent size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal static class BracePositionCondition
    {
        /// <summary>
        /// Returns null when the brace is on a later line but its indentation neither equals the
        /// reference node's nor exceeds it by exactly one indent size. For example, with indent
        /// size 4, a reference at 8 and a brace at 10, this yields null.
        /// </summary>
        public static BracePosition? InferBracePosition(Node braceNode, Node compareNode, LearnOperationContext<CSharpCodeStyleSettings> context)
        {
            if (BracePositionCondition.IsSameLineBracePosition(braceNode, compareNode, context))
            {
                return new BracePosition?(BracePosition.EndOfLine);
            }
            if (BracePositionCondition.IsNextLineBracePosition(braceNode, compareNode, context))
            {
                return new BracePosition?(BracePosition.NextLine);
            }
            if (BracePositionCondition.IsNextLineIndentedBracePosition(braceNode, compareNode, context))
            {
                return new BracePosition?(BracePosition.NextLineIndented);
            }
            return null;
        }

        private static bool IsSameLineBracePosition(Node braceNode, Node compareNode, LearnOperationContext<CSharpCodeStyleSettings> context)
        {
            SyntaxTree cSharpAst = context.Ast;
            // Only end lines are compared, so a reference node spanning several lines matches when
            // the brace sits on its last line.
            int endLine = context.Maintainer.GetEndLine(cSharpAst, compareNode);
            int num = context.Maintainer.GetEndLine(cSharpAst, braceNode);

            return endLine == num;
        }

    private static bool IsNextLineBracePosition(Node braceNode, Node compareNode, LearnOperationContext<CSharpCodeStyleSettings> context)
    {
      if (BracePositionCondition.IsSameLineBracePosition(braceNode, compareNode, context))
      {
        return false;
      }
      return BracePositionCondition.IsIndentedAtNode(braceNode, compareNode, context);
    }

    private static bool IsNextLineIndentedBracePosition(Node braceNode, Node compareNode, LearnOperationContext<CSharpCodeStyleSettings> context)
    {
      if (BracePositionCondition.IsSameLineBracePosition(braceNode, compareNode, context))
      {
        return false;
      }
      // Example with indent size 4: a reference at 8 and a brace at 12 give 8 == 12 - 4, so the
      // brace is exactly one level deeper.
      int indetationInSpaces = BracePositionCondition.CalculateIndetationInSpaces(braceNode, context);
      int num = BracePositionCondition.CalculateIndetationInSpaces(compareNode, context);
      int indentSize = context.IndentSize;
      return num == indetationInSpaces - indentSize;
    }

    private static bool IsIndentedAtNode(Node braceNode, Node compareNode, LearnOperationContext<CSharpCodeStyleSettings> context)
    {
      if (BracePositionCondition.IsSameLineBracePosition(braceNode, compareNode, context))
      {
        return false;
      }
      int indetationInSpaces = BracePositionCondition.CalculateIndetationInSpaces(braceNode, context);
      int num = BracePositionCondition.CalculateIndetationInSpaces(compareNode, context);
      return num == indetationInSpaces;
    }

    /// <summary>
    /// Converts a node's start column into a width in spaces. It reads the text from column 1 of
    /// the node's line up to its start and expands each tab found there to IndentSize.
    /// </summary>
    private static int CalculateIndetationInSpaces(Node node, LearnOperationContext<CSharpCodeStyleSettings> context)
    {
      SyntaxTree csharpAst = context.Ast;
      Location startLocation = context.Maintainer.GetStartLocation(csharpAst, node);
      int startColumn = context.Maintainer.GetStartColumn(csharpAst, node);
      string content = context.Maintainer.GetContent(startLocation.Line, 1, startLocation.Line, startLocation.Column);
      int num = ((IEnumerable<char>) content).Count<char>((Func<char, bool>) (c => c == '\t'));
      // Each tab already counts once in the start column, so it is subtracted before IndentSize is
      // added per tab; two tabs, start column 3 and indent size 4 give 2*4 + 3 - 2 = 9.
      int num2 = num * context.IndentSize + startColumn - num;
      return num2;
    }
  }
}
