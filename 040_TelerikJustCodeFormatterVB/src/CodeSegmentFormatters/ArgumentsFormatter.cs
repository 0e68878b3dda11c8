/*
 * Sets the indentation of argument lists that span more than one line, then calls the base
 * formatter. One of two styles is used. In the first, lines after the list's first line go one
 * IndentationSize deeper than that line. In the second, continuation lines line up with the column
 * just past child 0, which is measured from the start of its line. The choice depends on the
 * ArgumentIndent setting and on whether the first argument shares a line with child 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class ArgumentsFormatter : VBCodeSegmentFormatter
    {
        public ArgumentsFormatter(Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            if (ast.GetChildCount(node) > 0)
            {
                // The indent style is used when ArgumentIndent is off or when the first argument
                // sits on a later line than child 0. Because of short-circuiting, child 1 is read
                // only when ArgumentIndent is on.
                if (!this.CurrentSettings.Indentation.ArgumentIndent || 
                    maintainer.GetEndLine(ast, ast.GetChildNode(node, 0)) != maintainer.GetStartLine(ast, ast.GetChildNode(node, 1)))
                {
                    int startLine = maintainer.GetStartLine(ast, node);
                    int astChildCount = ast.GetChildCount(node);
                    int indentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
                    Node lastChild = ast.GetChildNode(node, astChildCount - 1);
                    int lastChildStartLine = maintainer.GetStartLine(ast, lastChild);

                    // Only applies under NextLineIndent. The shift covers the lines up to the
                    // start line of the last child, and the first line itself never moves.
                    if (this.CurrentSettings.Indentation.NextLineIndent)
                    {
                        int childIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);
                        updateIndentation(startLine + 1, lastChildStartLine, indentation + this.IndentationSize - childIndentation);
                    }
                }
                else
                {
                    // Only real arguments are kept; parentheses and commas are dropped, so an
                    // empty "()" does nothing.
                    IEnumerable<Node> children = ast.GetChildNodes(node)
                        .Where(child => 
                            ast.GetSyntaxTag(child) != ((int)SyntaxKinds.OpenParenToken) && 
                            ast.GetSyntaxTag(child) != ((int)SyntaxKinds.CloseParenToken) && 
                            ast.GetSyntaxTag(child) != ((int)SyntaxKinds.CommaToken));
                    if (children.Any())
                    {
                        int openParenLine = maintainer.GetStartLine(ast, ast.GetChildNode(node, 0));
                        // Arguments that all sit on the paren's line need no alignment.
                        if (openParenLine != maintainer.GetStartLine(ast, children.Last()))
                        {
                            int indentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(openParenLine);
                            int firstLineIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(openParenLine + 1);

                            // Argument indent is based on the relative indentation of the first child of first line
                            int offset = this.GetArgumentOffsetFromLineStart(ast, maintainer, node);

                            updateIndentation(openParenLine + 1, maintainer.GetEndLine(ast, children.Last()), 
                                indentation + offset - firstLineIndent);
                        }
                    }
                }
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        /// <summary>
        /// Returns 0 for a node with no children. Otherwise it returns the end column of child 0
        /// minus the start column of the first node on that child's line.
        /// </summary>
        private int GetArgumentOffsetFromLineStart(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            int argumentRelativeOffset = 0;
            if (ast.GetChildCount(node) > 0)
            {
                Node firstArgument = ast.GetChildNode(node, 0);
                Node firstNodeInLine = maintainer.GetFirstNodeOnLine(ast, firstArgument);
                argumentRelativeOffset = maintainer.GetEndColumn(ast, firstArgument) - maintainer.GetStartColumn(ast, firstNodeInLine);
            }

            return argumentRelativeOffset;
        }
    }
}
