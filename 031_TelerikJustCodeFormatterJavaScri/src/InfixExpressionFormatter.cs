/*
 * Formats JavaScript infix expressions by routing each node to the right helper. Nodes whose
 * parent is an assignment go to a separate `AssignmentFormatter` for wrapping and spacing.
 * Ternaries and other infix nodes use their own wrapping providers, which share one interop helper
 * bound to this formatter. The static helpers classify a node by its own syntax tag and its
 * parent's tag. `Wrap` uses `IsTopInfixExpression` so that, in a chain of plain infix nodes, only
 * the outer node runs the infix wrapping. Indentation shifts the continuation lines of a
 * multi-line expression toward the column where the expression starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class InfixExpressionFormatter : Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatter
    {
        /// <summary>
        /// Receives the nodes that `IsAssignment` accepts, in both `Wrap` and `Space`.
        /// </summary>
        private readonly AssignmentFormatter assignmentFormatter;

        private readonly SpacingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            spacingFormatter;

        private readonly WrappingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            wrappingFormatterInfix;

        /// <summary>
        /// Used instead of `wrappingFormatterInfix` when the node has a child tagged
        /// `TernaryExpression`.
        /// </summary>
        private readonly WrappingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            wrappingFormatterTernary;

        public InfixExpressionFormatter(CommonLanguageModel.Core.Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            // One interop helper is shared by both wrapping formatters.
            var formatterHelper = new JavaScriptAspectFormatterInteropHelper(this);
            assignmentFormatter = new AssignmentFormatter(model, formatter);
            spacingFormatter =
                new SpacingAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                    new InfixExpressionFormatterSpacesProvider(),
                    new JavaScriptSpacesHelper());
            wrappingFormatterInfix =
                new WrappingAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                    new InfixExpressionFormatterWrappingProvider(), formatterHelper);
            wrappingFormatterTernary =
                new WrappingAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(new TernaryOperatorWrappingProvider(),
                    formatterHelper);
        }

        /// <summary>
        /// Learns `NextLineIndent` from the lines after the one where child 0 ends, through the
        /// expression's last line. Each recorded line votes true if its indentation exceeds the
        /// start column of the first node on the expression's first line. A single-line expression
        /// casts no vote.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer,
            Node node,
            Action<CodeStyleSettings.General.LearnableBoolCodeStyleOption, bool> learnAction,
            Dictionary<int, int> lineIndentations)
        {
            var startLine = ast.GetStartLine(node);
            var endLine = maintainer.GetEndLine(ast, node);
            if (startLine != endLine)
            {
                var firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, node);
                var columnFirstNodeOnLine = ast.GetStartColumn(firstNodeOnLine);
                var startLeftOperand = ast.GetEndLine(ast.GetChildNode(node, 0));
                for (var i = startLeftOperand + 1; i <= endLine; i++)
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction(CurrentSettings.Indentation.NextLineIndent,
                            lineIndentations[i] > columnFirstNodeOnLine);
                    }
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node,
            Action<int, int, int> updateIndentation)
        {
            IndentImpl(maintainer, ast, node, updateIndentation);
            base.Indent(ast, maintainer, node, updateIndentation);
        }

        private void IndentImpl(FormatModificationsMaintainer maintainer, SyntaxTree ast, Node node,
            Action<int, int, int> updateIndentation)
        {
            var startLine = maintainer.GetStartLine(ast, node);
            var endLine = maintainer.GetEndLine(ast, node);
            // Nothing is done for a single-line expression or when `NextLineIndent` is off.
            if (startLine == endLine || !CurrentSettings.Indentation.NextLineIndent.Value)
            {
                return;
            }

            var firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, node);
            var nodeColumn = maintainer.GetStartColumn(ast, node);
            var firstNodeOnLineColumn = maintainer.GetStartColumn(ast, firstNodeOnLine);

            var startLineIndentation =
                formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
            var startLineNextLineIndentation =
                formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);

            // The amount is the start line's indentation, plus how far the expression starts to
            // the right of that line's first node, minus the next line's current indentation. For
            // example, take a line indented 4 whose first node is at column 4, an expression
            // starting at column 10 and a next line at 4. The amount is 4 + (10 - 4) - 4 = 2,
            // which closes the gap from 4 to 6. All remaining lines get the same amount.
            updateIndentation(startLine + 1, endLine,
                startLineIndentation + nodeColumn - firstNodeOnLineColumn - startLineNextLineIndentation);
        }

        #region internal helpers

        /// <summary>
        /// True when the parent is tagged `AssignmentExpression`; the node's own tag is not
        /// checked.
        /// </summary>
        public static bool IsAssignment(SyntaxTree ast, Node node)
        {
            return ast.GetSyntaxTag(ast.GetParentNode(node)) == SyntaxNodeTags.AssignmentExpression;
        }

        public static bool IsTernaryOperator(SyntaxTree ast, Node node)
        {
            // `Node.None` and nodes not tagged `InfixExpression` are rejected before the tree is
            // asked for children.
            if ((node == Node.None) || (ast.GetSyntaxTag(node) != SyntaxNodeTags.InfixExpression))
            {
                return false;
            }

            // A single child tagged `TernaryExpression` is enough for the whole infix node to
            // count as a ternary.
            return ast.GetChildNodes(node).Any(child => ast.GetSyntaxTag(child) == SyntaxNodeTags.TernaryExpression);
        }

        /// <summary>
        /// Decides whether a node starts its own infix wrap. Assignments and ternaries never do. If
        /// the parent is another infix node, this node counts only when that parent is an
        /// assignment value or a ternary. So where one plain infix node sits inside another, only
        /// the outer one qualifies.
        /// </summary>
        public static bool IsTopInfixExpression(SyntaxTree ast, Node node)
        {
            if ((node == Node.None) || (ast.GetSyntaxTag(node) != SyntaxNodeTags.InfixExpression))
            {
                return false;
            }

            if (IsAssignment(ast, node) || IsTernaryOperator(ast, node))
            {
                return false;
            }

            var parentNode = ast.GetParentNode(node);
            var parentSyntaxTag = ast.GetSyntaxTag(parentNode);
            if (parentSyntaxTag == SyntaxNodeTags.InfixExpression)
            {
                return IsAssignment(ast, parentNode) || IsTernaryOperator(ast, parentNode);
            }

            return parentSyntaxTag != SyntaxNodeTags.AssignmentExpression;
        }

        #endregion

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node,
            IndentationMaintainer indentations,
            Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = formatter.FormatOperationContext;

            // The checks run in order: assignment, then ternary, then plain infix. An assignment
            // node goes entirely to `assignmentFormatter`, and `base.Wrap` is not called from that
            // branch.
            if (IsAssignment(context.Ast, node))
            {
                assignmentFormatter.Wrap(ast, maintainer, node, indentations, wrapFunction);
            }
            else if (IsTernaryOperator(context.Ast, node))
            {
                // Indenting follows only a wrap that reported true. `base.Wrap` then runs, as it
                // does for every node that is not an assignment.
                if (wrappingFormatterTernary.Wrap(node, context))
                {
                    wrappingFormatterTernary.Indent(node, context);
                }
                base.Wrap(ast, maintainer, node, indentations, wrapFunction);
            }
            else
            {
                if (IsTopInfixExpression(ast, node))
                {
                    // Only the outer node of a plain chain is wrapped by the infix provider, with
                    // `wrapFunction` and `formatter.IndentNode` passed along.
                    wrappingFormatterInfix.Wrap(node, context, true, wrapFunction, formatter.IndentNode);
                    var childNodes = context.Ast.GetChildNodes(node);
                    var wrapElements = wrappingFormatterInfix.WrappingProvider.GetWrapElements(node, context);
                    // Children that the provider did not list as wrap elements are handed to
                    // `wrapFunction` with the same indentations, so they still get their own
                    // wrapping pass.
                    var difference = childNodes.Except(wrapElements);
                    foreach (var n in difference)
                    {
                        wrapFunction(n, indentations);
                    }
                }
                base.Wrap(ast, maintainer, node, indentations, wrapFunction);
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            if (IsAssignment(ast, node))
            {
                // Passes the context's `ModificationsMaintainer` instead of the `maintainer`
                // argument.
                assignmentFormatter.Space(node, ast, formatter.FormatOperationContext.ModificationsMaintainer);
            }
            else
            {
                // Every node that is not an assignment, ternary or not, gets spacing from
                // `InfixExpressionFormatterSpacesProvider`.
                spacingFormatter.Format(node, formatter.FormatOperationContext);
            }
        }
    }
}
