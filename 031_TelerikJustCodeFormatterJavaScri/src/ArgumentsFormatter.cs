/*
 * Formats JavaScript call argument lists. It learns the preferred next-line indent from existing
 * code, then re-indents argument lines either aligned by a column offset or by one indentation
 * step. Wrapping and spacing go to aspect formatters built around argument-specific providers.
 * LearnIndentaions reads the lineIndentations dictionary and reports through learnAction, while
 * Indent, Wrap and Space act through the shared FormatOperationContext of the owning
 * JavaScriptCodeFormatter. Indent and Wrap call their base implementations after their own work;
 * Space does not.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Helpers.CommonLanguageModel;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class ArgumentsFormatter : JavaScriptCodeSegmentFormatter
    {
        /// <summary>
        /// Applies the argument spacing rules from ArgumentsFormatterSpacesProvider; Space is its
        /// only user.
        /// </summary>
        private readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;
        /// <summary>
        /// Its helper wraps this instance, so wrap and unwrap requests from the aspect formatter
        /// come back to this formatter's EnsureWrapIfNot and EnsureUnwrap.
        /// </summary>
        private readonly WrappingAspectFormatter<JavaScriptCodeStyleSettings> wrappingFormatter;

        public ArgumentsFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(new ArgumentsFormatterSpacesProvider(), new JavaScriptSpacesHelper());
            this.wrappingFormatter = new WrappingAspectFormatter<JavaScriptCodeStyleSettings>(new ArgumentsWrappingProvider(), new JavaScriptAspectFormatterInteropHelper(this));
        }

        /// <summary>
        /// Learns NextLineIndent from each recorded line between the node's start line and the end
        /// of the child just before the last child. If the first child ends on a different line
        /// than the second child starts, each line votes on whether it is indented deeper than the
        /// node's start line. Otherwise every line casts the same vote: whether the second child
        /// starts to the right of the first node on its line. In the first case lineIndentations
        /// must hold the node's start line, since indexing a missing key throws.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int childrenCount = ast.GetChildCount(node);
            if (ast.GetChildCount(node) > 0)
            {
                int nodeStartLine = ast.GetStartLine(node);
                if (ast.GetEndLine(ast.GetChildNode(node, 0)) != ast.GetStartLine(ast.GetChildNode(node, 1)))
                {
                    // The last child is left out, so the loop stops at the end of the child before
                    // it.
                    Node lastArgumentNode = ast.GetChildNode(node, childrenCount - 2);
                    int openBraceLineIndentation = lineIndentations[nodeStartLine];

                    int lastArgumentNodeEndLine = ast.GetEndLine(lastArgumentNode);
                    for (int lineNumber = nodeStartLine + 1; lineNumber <= lastArgumentNodeEndLine; lineNumber++)
                    {
                        if (lineIndentations.ContainsKey(lineNumber))
                        {
                            // Example: with the start line at 4, a line at 8 votes true and a line
                            // at 4 votes false.
                            learnAction.Invoke(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[lineNumber] > openBraceLineIndentation);
                        }
                    }
                }
                else
                {
                    Node firstArgumentNode = ast.GetChildNode(node, 1);
                    Node firstArgumentNodeFirstNodeOnTheLine = maintainer.GetFirstNodeOnLine(ast, firstArgumentNode);
                    int firstArgumentStartColumn = ast.GetStartColumn(firstArgumentNode);
                    int firstNodeOnArgumentNodeLineStartColumn = ast.GetStartColumn(firstArgumentNodeFirstNodeOnTheLine);

                    Node lastArgumentNode = ast.GetChildNode(node, childrenCount - 2);
                    int lastArgumentNodeEndLine = maintainer.GetEndLine(ast, lastArgumentNode);

                    for (int lineNumber = nodeStartLine + 1; lineNumber <= lastArgumentNodeEndLine; lineNumber++)
                    {
                        if (lineIndentations.ContainsKey(lineNumber))
                        {
                            // Example: the second child at column 12 and the first node on its
                            // line at column 4 give 8 > 0, so each recorded line votes true; if
                            // that child starts its line the difference is 0 and each votes false.
                            learnAction.Invoke(this.CurrentSettings.Indentation.NextLineIndent,
                                firstArgumentStartColumn - firstNodeOnArgumentNodeLineStartColumn > 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-indents the lines after the node's start line. If ArgumentIndent is on and the first
        /// child ends where the second starts, lines up to lastArgumentPreceding are aligned by a
        /// column offset, and any later lines up to the node's end get one step past the start
        /// line. Otherwise every later line up to the node's end gets one step. Each
        /// updateIndentation call passes a line range and the difference between the wanted
        /// indentation and a line's current one.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            if (ast.GetChildCount(node) > 0)
            {
                // Despite its name this is the line after the node's start line;
                // openBraceIndentation below reads the start line itself.
                int openBraceLine = maintainer.GetStartLine(ast, node) + 1;
                Node firstArgument = ast.GetChildNode(node, 0);
                int openBraceIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(openBraceLine - 1);
                int openBraceLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(openBraceLine);

                if (this.CurrentSettings.Indentation.ArgumentIndent && maintainer.GetEndLine(ast, firstArgument) == maintainer.GetStartLine(ast, ast.GetChildNode(node, 1)))
                {
                    int lastArgumentPreceding = ParametersListFormatter.EndLineOfNodePrecedingLast(ast, maintainer, node);
                    Node parent = ast.GetParentNode(ast.GetParentNode(node));
                    int alignIndentationDifference = 0;
                    int nodeEndLine = maintainer.GetEndLine(ast, node);
                    int nodeStartLine = maintainer.GetStartLine(ast, node);

                    // Calculate indentation level base on arguments list inside another arguments list
                    if (ast.GetSyntaxTag(parent) == (int)JSSyntax.Arguments
                        && maintainer.GetEndLine(ast, parent) != nodeEndLine
                        && maintainer.GetStartLine(ast, parent) == nodeStartLine)
                    {
                        Node parentNodeFirstChild = ast.GetChildNode(parent, 0);

                        int parentFirstNodeStartColumn = maintainer.GetStartColumn(ast, firstArgument);
                        int parentNodeFirstChildEndColumn = maintainer.GetEndColumn(ast, parentNodeFirstChild);
                        // Example: the first argument at column 20 and the outer list's first
                        // child ending at column 15 give 20 - 15 + 1 = 6 columns of alignment.
                        alignIndentationDifference = parentFirstNodeStartColumn - parentNodeFirstChildEndColumn + 1;
                    }
                    else
                    {
                        // Calculate indentation level base on the first node on first argument line
                        alignIndentationDifference = ParametersListFormatter.CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(ast, maintainer, firstArgument);
                    }

                    // Example: a start line at 4, an alignment of 6 and the next line currently at
                    // 8 give 4 + 6 - 8 = 2, which brings that line to 10.
                    updateIndentation.Invoke(openBraceLine, lastArgumentPreceding, openBraceIndentation + alignIndentationDifference - openBraceLineIndentation);

                    // Fix indentation of the lastLine.
                    if (nodeEndLine > lastArgumentPreceding)
                    {
                        int lastLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeEndLine);
                        // Here the difference is measured against the node's end line, so the
                        // closing lines land one step past the start line.
                        updateIndentation.Invoke(lastArgumentPreceding + 1, nodeEndLine, openBraceIndentation + this.IndentationSize - lastLineIndentation);
                    }
                }
                else
                {
                    int lastArgumentEndLine = maintainer.GetEndLine(ast, node);
                    // Example: a start line at 4, IndentationSize 4 and the next line at 0 give 4
                    // + 4 - 0 = 8.
                    updateIndentation.Invoke(openBraceLine, lastArgumentEndLine, openBraceIndentation + this.IndentationSize - openBraceLineIndentation);
                }
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        /// <summary>
        /// Re-indents only when the wrapping formatter's Wrap returns true; base.Wrap runs either
        /// way.
        /// </summary>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations,
            Action<Node, IndentationMaintainer> wrapFunction)
        {
            if (this.wrappingFormatter.Wrap(node, this.formatter.FormatOperationContext))
            {
                this.wrappingFormatter.Indent(node, this.formatter.FormatOperationContext);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        /// <summary>
        /// Only the aspect formatter's spacing is applied; the base Space is not called.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
