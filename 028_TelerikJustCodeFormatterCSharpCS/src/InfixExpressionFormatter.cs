/*
 * Formats operator expressions: plain infix chains, assignments and ternary expressions, told
 * apart by the static helpers at the end. Space runs both the infix and the assignment spacing
 * providers on every node. Wrap and UnWrap pick at most one of three wrapping formatters by that
 * classification, acting only on the top node of a chain; all other nodes go straight to the base
 * wrapping. LearnIndentaions compares continuation lines with the column of the first node on the
 * expression's line, while IndentImpl aligns them under the expression's own start column.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Model = Telerik.JustCode.CommonLanguageModel.Core.Model;
using Node = Telerik.JustCode.CommonLanguageModel.Core.Node;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class InfixExpressionFormatter : CSCodeSegmentFormatter
    {
        /// <summary>
        /// Two spacing formatters, both applied by Space, and three wrapping formatters, of which
        /// Wrap and UnWrap use at most one per node.
        /// </summary>
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatterInfix;
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatterAssignment;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatterInfix;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatterAssignment;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatterTernary;

        public InfixExpressionFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatterInfix = new SpacingAspectFormatter<CSharpCodeStyleSettings>
                (
                    new OperatorInfixExpressionSpacesProvider(),
                    new CSharpSpacesHelper()
                );

            this.spacingFormatterAssignment = new SpacingAspectFormatter<CSharpCodeStyleSettings>
                (
                    new OperatorAssignmentSpacesProvider(),
                    new CSharpSpacesHelper()
                );

            this.wrappingFormatterInfix = new WrappingAspectFormatter<CSharpCodeStyleSettings>
                (
                    new InfixExpressionWrappingProvider(),
                    new AspectFormatterInteropHelper(this)
                );

            this.wrappingFormatterAssignment = new WrappingAspectFormatter<CSharpCodeStyleSettings>
                (
                    new OperatorAssignmentWrappingProvider(),
                    new AspectFormatterInteropHelper(this)
                );

            this.wrappingFormatterTernary = new WrappingAspectFormatter<CSharpCodeStyleSettings>(
                    new TernaryOperatorWrappingProvider(),
                    new AspectFormatterInteropHelper(this));
        }

        /// <summary>
        /// Only multiline expressions vote. Each line after the end of child 0, up to the
        /// expression's end, that has a recorded indentation votes for NextLineIndent. The vote is
        /// true when the line is deeper than the first node's column. With that node at column 8, a
        /// line at 12 votes true and a line at 8 votes false.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int startLine = ast.GetStartLine(node);
            int endLine = maintainer.GetEndLine(ast, node);
            if (startLine != endLine) //if infix multiline
            {
                Node firstOperand = maintainer.GetFirstNodeOnLine(ast, node);
                int firstOperandColumn = ast.GetStartColumn(firstOperand);
                int firstOperandEndLine = ast.GetEndLine(ast.GetChildNode(node, 0));
                for (int i = firstOperandEndLine + 1; i <= endLine; ++i) //foreach line except first line
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > firstOperandColumn);
                    }
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentationAtLine)
        {
            if (this.formatter.IsInIndentationArea(node))
            {
                this.IndentImpl(maintainer, ast, node, updateIndentationAtLine);
            }

            base.Indent(ast, maintainer, node, updateIndentationAtLine);
        }

        /// <summary>
        /// With NextLineIndent on and the expression spanning several lines, every line after the
        /// first moves by one delta, measured from the second line. Example: the start line is
        /// indented 8, the first node on it is at column 8, the expression starts at column 20 and
        /// the second line is at 4. The delta is 8 + 20 - 8 - 4 = 16, so the second line lands at
        /// 20, under the expression's start.
        /// </summary>
        private void IndentImpl(FormatModificationsMaintainer maintainer, SyntaxTree ast, Node node, Action<int, int, int> updateIndentaionAtLine)
        {
            int startLine = maintainer.GetStartLine(ast, node);
            int endLine = maintainer.GetEndLine(ast, node);
            if (startLine != endLine && this.CurrentSettings.Indentation.NextLineIndent)
            {
                Node firstOperand = maintainer.GetFirstNodeOnLine(ast, node);
                int nodeStartColumn = maintainer.GetStartColumn(ast, node);
                int firstOperandStartColumn = maintainer.GetStartColumn(ast, firstOperand);
                int startLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, node));
                int secondLineCurrentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);
                int requiredIndentation = startLineIndentation + nodeStartColumn - firstOperandStartColumn - secondLineCurrentIndentation;
                updateIndentaionAtLine(startLine + 1, endLine, requiredIndentation);
            }
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            FormatOperationContext<CSharpCodeStyleSettings> context = this.formatter.FormatOperationContext;
            OperatorAssignmentWrappingProvider wrappingAssignmentProvider = (OperatorAssignmentWrappingProvider)this.wrappingFormatterAssignment.WrappingProvider;

            // A top assignment is wrapped by the assignment formatter, which gets IndentNode for
            // its own re-indenting. Children that the assignment provider does not list among its
            // wrap elements are then passed to wrapFunction one by one. Except also drops
            // duplicate nodes from that list.
            if (IsAssignment(context.Ast, node) && wrappingAssignmentProvider.IsTopAssignment(node, context))
            {
                this.wrappingFormatterAssignment.Wrap(node, context, true, wrapFunction, ((CSCodeFormatter)this.formatter).IndentNode);

                IEnumerable<Node> childNodes = context.Ast.GetChildNodes(node);
                IEnumerable<Node> wrappedNodes = this.wrappingFormatterAssignment.WrappingProvider.GetWrapElements(node, context);
                IEnumerable<Node> except = childNodes.Except(wrappedNodes);
                foreach (Node exceptnode in except)
                {
                    wrapFunction(exceptnode, indentations);
                }

                return;
            }
            else if (IsTernaryOperator(context.Ast, node))
            {
                //wrap before depper nested infix expressions are tried to be wraped
                if (this.wrappingFormatterTernary.PreWrap(node, context))
                {
                    this.wrappingFormatterTernary.Indent(node, context);
                }

                // PreWrap and Wrap each return whether they changed the layout, and Indent runs
                // only after a change.
                if (this.wrappingFormatterTernary.Wrap(node, context))
                {
                    this.wrappingFormatterTernary.Indent(node, context);
                }
                base.Wrap(ast, maintainer, node, indentations, wrapFunction);
                // Returning here keeps the trailing base.Wrap from running a second time for a
                // ternary node.
                return;
            }
            else if (IsTopInfixExpression(ast, node))
            {
                // Top nodes of plain infix chains get the same PreWrap, Wrap and Indent sequence,
                // then fall through to base.Wrap; non-top nodes reach base.Wrap directly.
                if (this.wrappingFormatterInfix.PreWrap(node, context))
                {
                    this.wrappingFormatterInfix.Indent(node, context);
                }

                if (this.wrappingFormatterInfix.Wrap(node, context))
                {
                    this.wrappingFormatterInfix.Indent(node, context);
                }
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        /// <summary>
        /// Unlike Wrap, this runs base.UnWrap first, then at most one specific unwrap, checking top
        /// infix, then ternary, then top assignment in that order.
        /// </summary>
        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            FormatOperationContext<CSharpCodeStyleSettings> context = this.formatter.FormatOperationContext;
            if (IsTopInfixExpression(ast, node))
            {
                this.wrappingFormatterInfix.UnWrap(node, context, indentations);
            }
            else if (IsTernaryOperator(ast, node))
            {
                this.wrappingFormatterTernary.UnWrap(node, context, indentations);
            }
            else
            {
                OperatorAssignmentWrappingProvider wrappingAssignmentProvider = (OperatorAssignmentWrappingProvider)this.wrappingFormatterAssignment.WrappingProvider;
                if (IsAssignment(ast, node) && wrappingAssignmentProvider.IsTopAssignment(node, this.formatter.FormatOperationContext))
                {
                    this.wrappingFormatterAssignment.UnWrap(node, context, indentations);
                }
            }
        }

        /// <summary>
        /// Both spacing formatters run on every node, the infix one first and then the assignment
        /// one.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            FormatOperationContext<CSharpCodeStyleSettings> context = this.formatter.FormatOperationContext;
            this.spacingFormatterInfix.Format(node, context);
            this.spacingFormatterAssignment.Format(node, context);
        }

        /// <summary>
        /// True only for a node that is not None, is tagged ConditionalExpression and has a direct
        /// child tagged CQMarkTok. The None test comes first, so short-circuiting keeps
        /// GetSyntaxTag from being asked about None.
        /// </summary>
        public static bool IsTernaryOperator(SyntaxTree ast, Node node)
        {
            if (node == Node.None || ast.GetSyntaxTag(node) != CSNode.ConditionalExpression)
            {
                return false;
            }

            if (ast.GetChildNodes(node).Any(child => ast.GetSyntaxTag(child) == CSNode.CQMarkTok)) //is ternary operator
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the parent is an AssignmentExpression, or when child 1, taken as the operator
        /// token, passes AssignmentFormatter.IsAssignmentNode.
        /// </summary>
        public static bool IsAssignment(SyntaxTree ast, Node node)
        {
            int parentTag = ast.GetSyntaxTag(ast.GetParentNode(node));
            if (parentTag == CSNode.AssignmentExpression)
            {
                return true;
            }

            Node operatorTokenNode = ast.GetChildNode(node, 1);
            return AssignmentFormatter.IsAssignmentNode(operatorTokenNode, ast);
        }

        /// <summary>
        /// A top infix node is tagged ConditionalExpression, is neither an assignment nor a
        /// ternary, and has no AssignmentExpression parent. If its parent is also a
        /// ConditionalExpression, the node is top only when that parent is an assignment or a
        /// ternary. So an operand of those starts its own chain, while an operand of a plain infix
        /// parent is not top.
        /// </summary>
        public static bool IsTopInfixExpression(SyntaxTree ast, Node node)
        {
            if (node == Node.None || ast.GetSyntaxTag(node) != CSNode.ConditionalExpression)
            {
                return false;
            }

            if (IsAssignment(ast, node) || IsTernaryOperator(ast, node))
            {
                return false;
            }

            Node parentNode = ast.GetParentNode(node);
            int parentTag = ast.GetSyntaxTag(parentNode);
            if (parentTag == CSNode.ConditionalExpression)
            {
                if (IsAssignment(ast, parentNode) || IsTernaryOperator(ast, parentNode))
                {
                    return true;
                }

                return false;
            }

            if (parentTag == CSNode.AssignmentExpression)
            {
                return false;
            }

            return true;
        }
    }
}
