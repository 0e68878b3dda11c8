/*
 * Formats a parenthesized expression. Spacing and wrapping go to aspect formatters, and Indent
 * moves an inner expression that continues past the opening parenthesis's line to one indentation
 * size in from that line. Wrap prepares and indents the node before the base wraps the children,
 * while UnWrap runs only the wrapping formatter.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>
    /// Represents a ParanthesizedExpressionFormatter class which can format ParanthesizedExpression code segments.
    /// </summary>
    internal class ParanthesizedExpressionFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

        public ParanthesizedExpressionFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            spacingFormatter = 
                new SpacingAspectFormatter<CSharpCodeStyleSettings>(
                    new ParenthesizedExpressionSpacesProvider(), 
                    new CSharpSpacesHelper()
                    );

            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(
                    new ParenthesizedStatementWrappingProvider(),
                    new AspectFormatterInteropHelper(this)
                );
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var c = this.formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, c);
        }

        /// <summary>
        /// base.UnWrap is not called here, so only this node's own unwrap rule is applied.
        /// </summary>
        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            var c = this.formatter.FormatOperationContext;
            this.wrappingFormatter.UnWrap(node, c, indentations);
        }

        /// <summary>
        /// Nothing runs after base.Wrap, so the wrapping provider only acts through its pre-wrap
        /// and indent steps, before the children are handled.
        /// </summary>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var c = this.formatter.FormatOperationContext;
            this.wrappingFormatter.PreWrap(node, c);
            this.wrappingFormatter.Indent(node, c);

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        /// <summary>
        /// Outside the indentation area this returns before base.Indent, so the children are
        /// skipped as well.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            if (!this.formatter.IsInIndentationArea(node))
            {
                return;
            }

            var children = maintainer.GetChildNodes(ast, node);

            // More than two children are needed so that the second-to-last child, taken as the
            // inner expression, differs from the first child, taken as the opening parenthesis.
            if (children.Count > 2)
            {
                Node innerExpression = children[children.Count - 2];

                if (innerExpression != Node.None)
                {
                    var paranthesisCurrentLine = maintainer.GetEndLine(ast, children[0]);
                    var innerExpressionCurrentLine = maintainer.GetEndLine(ast, innerExpression);

                    // Only an expression that ends below the parenthesis's line is shifted. Lines
                    // after the parenthesis through the expression's end move by one delta, so the
                    // first of them sits one IndentationSize past the parenthesis line; for
                    // example, a parenthesis line at 8, the next line at 8 and a size of 4 give a
                    // shift of 4.
                    if (paranthesisCurrentLine < innerExpressionCurrentLine)
                    {
                        var paranthesisCurrentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(paranthesisCurrentLine);

                        var innerExpressionCurrentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(paranthesisCurrentLine + 1);

                        updateIndentation(
                            paranthesisCurrentLine + 1, innerExpressionCurrentLine,
                            paranthesisCurrentIndentation + this.IndentationSize - innerExpressionCurrentIndentation
                            );
                    }
                }
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
