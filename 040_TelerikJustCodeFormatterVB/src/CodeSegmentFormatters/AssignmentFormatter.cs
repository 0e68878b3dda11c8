/*
 * Re-indents the right-hand side of a VB assignment when that side continues on a later line than
 * its operator. Indent finds the first assignment-operator child of the segment. When the operand
 * to its right starts below the operator's last line, all of that operand's lines are shifted one
 * indentation step deeper than the operator's line. The static IndentAssignment and
 * IsAssignmentNode are also called from the For-statement and infix-expression formatters, so the
 * same rule applies to those segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class AssignmentFormatter : VBCodeSegmentFormatter
    {
        public AssignmentFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            AssignmentFormatter.IndentAssignment(node, this.formatter.FormatOperationContext, updateIndentation, this.formatter.IndentationSize);
            base.Indent(ast, maintainer, node, updateIndentation);
        }

        public static void IndentAssignment(Node node, FormatOperationContext<CodeStyleSettings.VB.VBCodeStyleSettings> operationContext, Action<int, int, int> updateIndentation, int indentationSize)
        {
            Node assignmentOperator = GetAssignmentOperatorNode(operationContext.Ast, node);

            // A segment with no assignment-operator child leaves indentation untouched.
            if (assignmentOperator == Node.None)
            {
                return;
            }

            Node right = operationContext.Ast.GetRightSisterNode(assignmentOperator);

            int assignLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, right);

            // Only acts when the right operand starts on a later line than the operator ends; an
            // operand on the operator's own line needs no continuation indent.
            if (operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, assignmentOperator) < assignLine)
            {
                int rEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, right);

                int p1IndentationSize = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, assignmentOperator));
                int p2IndentationSize = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(assignLine);

                // diff is the delta that brings the right side to the indentation of the line
                // where the operator starts, plus one step. For example, operator line at 8, right
                // side at 4 and a step of 4 give 8-4+4 = 8, moving the first right-hand line to
                // 12.
                int diff = p1IndentationSize - p2IndentationSize + indentationSize;

                updateIndentation.Invoke(assignLine, rEndLine, diff);
            }
        }

        private static Node GetAssignmentOperatorNode(SyntaxTree ast, Node segmentNode)
        {
            // Filters the segment's direct children through IsAssignmentNode; only the first match
            // is used, so a segment holding several operators is indented relative to the first
            // one.
            IEnumerable<Node> childNodes = ast.GetChildNodes(segmentNode).Where(child =>
            {
                return IsAssignmentNode(child, ast);
            });

            if (childNodes.Any())
                return childNodes.First();

            return Node.None;
        }

        public static bool IsAssignmentNode(CommonLanguageModel.Core.Node node, CommonLanguageModel.Core.SyntaxTree ast)
        {
            if (node == Node.None)
            {
                return false;
            }

            int nodeTag = ast.GetSyntaxTag(node);
            // Accepts plain Assign and the nine compound assignment tags listed here; any other
            // tag yields false.
            bool isAssignmentNode =
                nodeTag == (int)LanguageSyntaxTag.AddAssign ||
                nodeTag == (int)LanguageSyntaxTag.Assign ||
                nodeTag == (int)LanguageSyntaxTag.ConcatAssign ||
                nodeTag == (int)LanguageSyntaxTag.DivideAssign ||
                nodeTag == (int)LanguageSyntaxTag.ExponentiateAssign ||
                nodeTag == (int)LanguageSyntaxTag.IntegerDivideAssign ||
                nodeTag == (int)LanguageSyntaxTag.LeftShiftAssign ||
                nodeTag == (int)LanguageSyntaxTag.MultiplyAssign ||
                nodeTag == (int)LanguageSyntaxTag.RightShiftAssign ||
                nodeTag == (int)LanguageSyntaxTag.SubtractAssign;

            return isAssignmentNode;
        }
    }
}
