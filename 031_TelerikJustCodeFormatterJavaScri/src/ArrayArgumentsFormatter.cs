/*
 * Formats segments tagged ArrayArguments. It learns NextLineIndent from the lines its inner
 * children start on. When NextLineIndent is set, it indents the lines between its second child and
 * its last child by one step. Spacing goes to an aspect formatter built on
 * ArrayArgumentsFormatterSpacesProvider. Children are handled by position: learning skips the
 * first and last child, and the last child's line bounds the range that is re-indented.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Helpers.CommonLanguageModel;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class ArrayArgumentsFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;

        public ArrayArgumentsFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(new ArrayArgumentsFormatterSpacesProvider(), new JavaScriptSpacesHelper());
        }

        /// <summary>
        /// Runs only when the first child ends on a different line than the second starts. It walks
        /// the children between the first and the last, and the first child on each new line votes
        /// whether that line is deeper than the node's start line; children sharing the previous
        /// one's line add no vote. Every line looked up must be in lineIndentations, or indexing
        /// throws. Example: with the node's start line at 4, children on lines at 8 and then 4 vote
        /// true and then false.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int childrenCount = ast.GetChildCount(node);
            if (childrenCount > 0 && ast.GetEndLine(ast.GetChildNode(node, 0)) != ast.GetStartLine(ast.GetChildNode(node, 1)))
            {
                int previousNodeStartLine = ast.GetStartLine(node);
                int openingBracketLineIndentation = lineIndentations[previousNodeStartLine];
                for (int i = 1; i < childrenCount - 1; i++)
                {
                    Node childNode = ast.GetChildNode(node, i);
                    int nodeStartLine = ast.GetStartLine(childNode);

                    if (nodeStartLine != previousNodeStartLine)
                    {
                        learnAction.Invoke(
                            this.CurrentSettings.Indentation.NextLineIndent,
                            lineIndentations[nodeStartLine] > openingBracketLineIndentation);
                        previousNodeStartLine = nodeStartLine;
                    }
                }
            }
        }

        /// <summary>
        /// Re-indents unless ArgumentIndent is set and the second child ends on the line where the
        /// third starts. With NextLineIndent on, the lines from the one after the second child's
        /// start through the line before the last child's start get one step past the second
        /// child's line, so the closing line keeps its place.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            int childrenCount = ast.GetChildCount(node);
            if (childrenCount > 0)
            {
                if (!this.CurrentSettings.Indentation.ArgumentIndent || maintainer.GetEndLine(ast, ast.GetChildNode(node, 1)) != maintainer.GetStartLine(ast, ast.GetChildNode(node, 2)))
                {
                    int stParenthesisLine = maintainer.GetStartLine(ast, ast.GetChildNode(node, 1));
                    int closeParenthesisNodeIndex = childrenCount - 1;
                    Node closeParenthesis = ast.GetChildNode(node, closeParenthesisNodeIndex);
                    int closeParenthesisLine = maintainer.GetStartLine(ast, closeParenthesis);

                    if (this.CurrentSettings.Indentation.NextLineIndent)
                    {
                        int stParenthesisLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(stParenthesisLine);
                        int firstChildLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(stParenthesisLine + 1);
                        // Example: the second child's line at 8, IndentationSize 4 and the next
                        // line at 8 give 8 + 4 - 8 = 4 extra for each line in the range.
                        updateIndentation.Invoke(stParenthesisLine + 1, closeParenthesisLine - 1, stParenthesisLineIndentation + this.IndentationSize - firstChildLineIndentation);
                    }
                }
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        /// <summary>
        /// Spacing only; the base Space is not called.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
