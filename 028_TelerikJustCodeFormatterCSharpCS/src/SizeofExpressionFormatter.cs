/*
 * Formats sizeof expressions. Spacing and new lines are handed to aspect formatters that the
 * constructor builds once. Indent works out by hand how far the lines from the type operand down
 * to the closing parenthesis must shift when the expression spans several lines. It reads
 * positions from the modifications maintainer and current indentations from the shared format
 * operation context, and passes one shift amount to the caller's region callback. The base
 * formatter's Indent always runs afterwards.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class SizeofExpressionFormatter : CSCodeSegmentFormatter
    {
        /// <summary>
        /// Applies the sizeof-specific spacing rules from SizeofExpressionSpacesProvider when Space
        /// runs.
        /// </summary>
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public SizeofExpressionFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new SizeofExpressionSpacesProvider(), new CSharpSpacesHelper());
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new ParenthesisNewLinesProvider(), formatter, new CSharpNewLinesHelper());
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            spacingFormatter.Format(node, context);
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateRegionIndentation)
        {
            // Nothing is computed for a childless node or for one outside the indentation area,
            // and base.Indent still runs below.
            if (ast.GetChildCount(node) > 0 && formatter.IsInIndentationArea(node))
            {
                // Child 1 is treated as the type operand and the last child as the closing
                // parenthesis. If either is Node.None, the realignment is skipped.
                var typeNode = ast.GetChildNode(node, 1);
                var closingParenthesisNode = ast.GetLastChildNode(node);

                if (typeNode != Node.None && closingParenthesisNode != Node.None)
                {
                    var startNodeFromLine = maintainer.GetFirstNodeOnLine(ast, typeNode);
                    var typeEndLine = maintainer.GetEndLine(ast, typeNode);
                    // When the type does not open its line, that line keeps its place and the
                    // shift starts one line later.
                    if (startNodeFromLine != typeNode)
                    {
                        typeEndLine++;
                    }

                    var closingParenthesisStartLine = maintainer.GetStartLine(ast, closingParenthesisNode);

                    var declarationStartLine = maintainer.GetStartLine(ast, node);

                    // A sizeof that starts and closes on the same line needs no realignment.
                    if (declarationStartLine != closingParenthesisStartLine)
                    {
                        var typeStartColumn = maintainer.GetStartColumn(ast, typeNode);
                        var typeStartPosition = maintainer.GetStartColumn(ast, startNodeFromLine);
                        int indentationToApply = 0;

                        var declarationIndentation = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(declarationStartLine);
                        var typeDeclarationIndentation = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(typeEndLine);
                        // Equal columns mean the type is the first node on its line, so it is
                        // aligned just past its previous sibling. For example, a declaration
                        // indent of 4, a sibling ending at column 20 on a line whose first node
                        // starts at 8, and a current indent of 4 give 4 + 20 - 8 - 4 = 12.
                        if (typeStartColumn == typeStartPosition)
                        {
                            var previousNode = ast.GetLeftSisterNode(typeNode);
                            if (previousNode != Node.None)
                            {
                                var previousNodeEndColumn = maintainer.GetEndColumn(ast, previousNode);
                                var firstNodeOnPreviousNodeLine = maintainer.GetFirstNodeOnLine(ast, previousNode);
                                indentationToApply = declarationIndentation + previousNodeEndColumn - maintainer.GetStartColumn(ast, firstNodeOnPreviousNodeLine) - typeDeclarationIndentation;
                            }
                        }
                        else
                        {
                            // Keeps the type's offset from the start of its line, measured from
                            // the declaration. A declaration indent of 8, the type at column 15,
                            // the line's first node at 10 and a current indent of 8 give 5. The
                            // amount grows to 6 when the closing parenthesis does not open its
                            // line.
                            indentationToApply = declarationIndentation + typeStartColumn - typeStartPosition - typeDeclarationIndentation;

                            var startNodeFromClosingParenthesisLine = maintainer.GetFirstNodeOnLine(ast, closingParenthesisNode);
                            if (startNodeFromClosingParenthesisLine != closingParenthesisNode)
                            {
                                indentationToApply++;
                            }
                        }

                        if (indentationToApply != 0)
                        {
                            // The amount is relative to the indentation typeEndLine already has,
                            // and it is passed for the lines from typeEndLine to the closing
                            // parenthesis line.
                            updateRegionIndentation(typeEndLine, closingParenthesisStartLine, indentationToApply);
                        }
                    }
                }
            }

            base.Indent(ast, maintainer, node, updateRegionIndentation);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            this.newLineFormatter.Format(node, context, false);
        }
    }
}
