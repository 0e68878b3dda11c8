/*
 * Indents infix expressions that span several lines. Nodes that IsAssignment classes as
 * assignments get the AssignmentFormatter treatment. Any other multi-line expression, when
 * NextLineIndent is on, has its later lines indented by the first line's indentation plus the
 * expression's column offset from the first node on that line. The base pass runs afterwards in
 * both cases.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class InfixExpressionFormatter : VBCodeSegmentFormatter
    {
        public InfixExpressionFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        { 
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, CommonLanguageModel.Core.Node node, Action<int, int, int> updateIndentation)
        {
            if (IsAssignment(ast, node))
            {
                AssignmentFormatter.IndentAssignment(node, formatter.FormatOperationContext, updateIndentation, this.formatter.IndentationSize);
            }
            else
            {
                IndentInfixExpression(maintainer, ast, node, updateIndentation);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        private void IndentInfixExpression(FormatModificationsMaintainer maintainer, SyntaxTree ast, Node node, Action<int, int, int> updateIndentaionAtLine)
        {
            int startLine = maintainer.GetStartLine(ast, node);
            int endLine = maintainer.GetEndLine(ast, node);

            if (startLine != endLine && CurrentSettings.Indentation.NextLineIndent)
            {
                Node firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, node);

                int firstColumn = maintainer.GetStartColumn(ast, node);
                int firstNodeOnColumn = maintainer.GetStartColumn(ast, firstNodeOnLine);

                int oldPadding1 = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, node));
                int oldPadding2 = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);

                // Example: first line indented 4, expression at column 20, first node at column 12
                // and second line at 6 give (4+20-12)-6 = 6, moving the later lines to 12.
                int indentationSize = (oldPadding1 + firstColumn - firstNodeOnColumn) - oldPadding2;

                updateIndentaionAtLine.Invoke(startLine + 1, endLine, indentationSize);
            }
        }

        public static bool IsAssignment(SyntaxTree ast, Node node)
        {
            // A node whose parent is an OperatorValueCall counts as an assignment regardless of
            // its own children.
            int parentTag = ast.GetSyntaxTag(ast.GetParentNode(node));
            if (parentTag == (int)LanguageSyntaxTag.OperatorValueCall)
            {
                return true;
            }

            // Otherwise, the child at index 1 (held as operatorValueNode) decides through
            // IsAssignmentNode, which returns false for Node.None.
            Node operatorValueNode = ast.GetChildNode(node, 1);
            return AssignmentFormatter.IsAssignmentNode(operatorValueNode, ast);
        }
    }
}
