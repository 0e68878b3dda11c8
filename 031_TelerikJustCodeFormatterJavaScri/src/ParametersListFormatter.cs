/*
 * Formats function parameter lists. It learns and applies continuation-line indentation, and
 * delegates spacing and wrapping to aspect formatters built in the constructor. Indent picks one
 * of two layouts. With ParameterIndent on and the first two children sharing a line, later lines
 * align one column past child 0; otherwise they get one indentation step past the list's start
 * line. LearnIndentaions mirrors the same split when reading existing code, and Wrap re-indents
 * only when the wrapping formatter reports a change.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class ParametersListFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings> spacingFormatter;

        private readonly WrappingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings> wrappingFormatter;

        public ParametersListFormatter(Telerik.JustCode.CommonLanguageModel.Core.Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            // The providers fix which rules apply: spacing from ParametersFormatterSpacesProvider,
            // and wrapping from ParamentersWrappingProvider, with the interop helper receiving
            // this formatter.
            this.spacingFormatter = new SpacingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                new ParametersFormatterSpacesProvider(), new JavaScriptSpacesHelper());

            this.wrappingFormatter = new WrappingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                new ParamentersWrappingProvider(),
                new JavaScriptAspectFormatterInteropHelper(this));
        }

        protected internal override void LearnIndentaions(
            SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int count = ast.GetChildCount(node);
            if (count > 0)
            {
                int firstLine = ast.GetStartLine(node);
                // If child 0 ends on a line other than where child 1 starts, continuation lines
                // through the end of the child before last are compared with the list's start
                // line. Otherwise they are compared with the column of the first node on child 0's
                // line, up to the line where the last child starts.
                if (ast.GetEndLine(ast.GetChildNode(node, 0)) != ast.GetStartLine(ast.GetChildNode(node, 1)))
                {
                    Node last = ast.GetChildNode(node, count - 2);
                    int endLine = ast.GetEndLine(last);

                    for (int i = firstLine + 1; i <= endLine; i++)
                    {
                        if (lineIndentations.ContainsKey(i))
                        {
                            // lineIndentations[firstLine] is read without a ContainsKey check, so
                            // the list's start line must be present in the dictionary.
                            learnAction.Invoke(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > lineIndentations[firstLine]);
                        }
                    }
                }
                else
                {
                    Node firstNode = ast.GetChildNode(node, 0);
                    Node firstNodeInLine = maintainer.GetFirstNodeOnLine(ast, firstNode);
                    int ownerColumn = maintainer.GetStartColumn(ast, firstNodeInLine);

                    Node last = ast.GetChildNode(node, count - 1);
                    int lastLine = maintainer.GetStartLine(ast, last);
                    for (int i = firstLine + 1; i <= lastLine; i++)
                    {
                        if (lineIndentations.ContainsKey(i))
                        {
                            learnAction.Invoke(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > ownerColumn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the current ParameterIndent option and indentation size, and runs the base Indent
        /// only after the list lines are shifted.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            IndentImpl(
                ast, maintainer, node, updateIndentation,
                this.CurrentSettings.Indentation.ParameterIndent.Value, this.IndentationSize);

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        private void IndentImpl(
            SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation,
            bool parameterIndentOption, int indentationSize)
        {
            int parametersCount = ast.GetChildCount(node);

            if (parametersCount > 0)
            {
                // the line following the start of the parameters list
                int firstParameterLine = maintainer.GetStartLine(ast, node) + 1;

                Node firstParameterNode = ast.GetChildNode(node, 0);

                // indentation1 belongs to the list's start line and indentation2 to the line after
                // it; each shift below is a target minus indentation2.
                int indentation1 = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(firstParameterLine - 1);
                int indentation2 = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(firstParameterLine);

                if (parameterIndentOption && maintainer.GetEndLine(ast, firstParameterNode) ==
                    maintainer.GetStartLine(ast, ast.GetChildNode(node, 1)))
                {
                    // ident the parameters after the first so they match the first one
                    int endLine = ParametersListFormatter.EndLineOfNodePrecedingLast(ast, maintainer, node);

                    // Example: start line at 4, first node on that line at column 4, child 0 at
                    // column 12. The length is 9 and the target 13, so with the next line at 8 the
                    // shift is 5.
                    int calculatedLength = ParametersListFormatter.CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(ast, maintainer, firstParameterNode);

                    updateIndentation(firstParameterLine, endLine, indentation1 + calculatedLength - indentation2);
                }
                else
                {
                    // indent by one
                    int parametersEnd = maintainer.GetEndLine(ast, node);
                    // Example: start line at 4, indentation size 4, next line at 0: the shift is
                    // 8, applied to every line through the end of the list.
                    updateIndentation(firstParameterLine, parametersEnd, indentation1 + indentationSize - indentation2);
                }
            }
        }

        /// <summary>
        /// Counts columns from the first node on the same line to one past the given node's start;
        /// for example, columns 4 and 12 give 9. Any node may be passed, and Indent passes child 0.
        /// </summary>
        internal static int CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node openParanthesis)
        {
            Node firstOne = maintainer.GetFirstNodeOnLine(ast, openParanthesis);
            int startF = maintainer.GetStartColumn(ast, openParanthesis);
            int startP = maintainer.GetStartColumn(ast, firstOne);
            return startF - startP + 1;
        }

        /// <summary>
        /// Takes the child count minus two, so the node needs at least two children.
        /// </summary>
        internal static int EndLineOfNodePrecedingLast(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            int parametersCount = ast.GetChildCount(node);
            Node node1 = ast.GetChildNode(node, parametersCount - 2);
            return maintainer.GetEndLine(ast, node1);
        }

        /// <summary>
        /// Compares node1's start line with node2's end line, so with node1 after node2 it tells
        /// whether a line break separates them.
        /// </summary>
        internal static bool AreOnDifferentLines(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            return maintainer.GetStartLine(ast, node1) != maintainer.GetEndLine(ast, node2);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // Indent runs only when Wrap returns true, while base.Wrap runs in either case.
            if (this.wrappingFormatter.Wrap(node, this.formatter.FormatOperationContext))
            {
                this.wrappingFormatter.Indent(node, this.formatter.FormatOperationContext);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
