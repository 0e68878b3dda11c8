/*
 * Formats a parameter list node in four aspects: spacing, new lines and wrapping go through aspect
 * formatters built from C# providers, while indentation and indentation learning are worked out
 * here from line and column positions. Wrap surrounds the base wrapping of the children with the
 * wrapping formatter's steps, and UnWrap runs the base first and the list's own unwrap last.
 * Indent shifts the lines after the list's first line, either to line up with the first parameter
 * or by one indentation size, using the internal static position helpers below.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>
    /// Represents a ParametersListFormatter class which can format ParameterList code segments.
    /// </summary>
    internal class ParametersListFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public ParametersListFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(
                new MethodDeclarationSpacesProvider(),
                new CSharpSpacesHelper()
                );

            wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ParametersClauseWrappingProvider(), new AspectFormatterInteropHelper(this));
            newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new ParenthesisNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
        }

        /// <summary>
        /// Order matters here: the wrapping formatter pre-wraps and indents the node before
        /// base.Wrap handles the children. After that it wraps the node and indents it a second
        /// time, so the final indentation reflects the lines the wrapping produced.
        /// </summary>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            var c = this.formatter.FormatOperationContext;
            this.wrappingFormatter.PreWrap(node, c);
            this.wrappingFormatter.Indent(node, c);

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);

            this.wrappingFormatter.Wrap(node, c);
            this.wrappingFormatter.Indent(node, c);
        }

        /// <summary>
        /// This is the reverse order of Wrap: the base unwraps the children first, and the list's
        /// own unwrap runs last.
        /// </summary>
        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            var c = this.formatter.FormatOperationContext;
            this.wrappingFormatter.UnWrap(node, c, indentations);
        }

        /// <summary>
        /// Learns the NextLineIndent option by voting once for each recorded line inside the list,
        /// true when that line is indented deeper than a reference. Child 0 is the first node, the
        /// last child is the closing parenthesis and the child before it is the last parameter.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int numberOfChildren = ast.GetChildCount(node);

            if (numberOfChildren > 0)
            {
                var startLine = ast.GetStartLine(node);

                // The first child ends on a different line from where the second starts, so the
                // parameters begin on their own line. The reference is the indentation recorded
                // for the list's start line, and lines up to the end of the last parameter are
                // counted; for example, a start line at 8 and parameter lines at 12 give true
                // votes.
                if (ast.GetEndLine(ast.GetChildNode(node, 0)) != ast.GetStartLine(ast.GetChildNode(node, 1)))
                {
                    var lastParameter = ast.GetChildNode(node, numberOfChildren - 2);
                    var lastParameterEndLine = ast.GetEndLine(lastParameter);

                    for (int i = startLine + 1; i <= lastParameterEndLine; i++)
                    {
                        if (lineIndentations.ContainsKey(i))
                        {
                            learnAction.Invoke(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > lineIndentations[startLine]);
                        }
                    }

                    return;
                }

                // Otherwise the first parameter shares a line with the first child. The reference
                // becomes the column of the first node on that line, and lines up to the closing
                // parenthesis are counted, so a line at 12 votes true when that line starts at
                // column 8.
                var firstParamOnLine = ast.GetChildNode(node, 0);
                var actualFirstParamOnLine = maintainer.GetFirstNodeOnLine(ast, firstParamOnLine);
                var firstParameterIndentation = maintainer.GetStartColumn(ast, actualFirstParamOnLine);

                var closeParanthesis = ast.GetChildNode(node, numberOfChildren - 1);
                var lineOfLastChild = maintainer.GetStartLine(ast, closeParanthesis);

                for (int i = startLine + 1; i <= lineOfLastChild; i++)
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction.Invoke(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > firstParameterIndentation);
                    }
                }
            }
        }

        /// <summary>
        /// Calls updateRegionIndentation(first line, last line, delta), where the delta is the
        /// target indentation minus the current indentation of the first shifted line, so all lines
        /// in the range keep their relative offsets. base.Indent runs afterwards whether or not a
        /// shift was made.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateRegionIndentation)
        {
            var childCount = ast.GetChildCount(node);

            if (childCount > 0 && this.formatter.IsInIndentationArea(node))
            {
                var c = this.formatter.FormatOperationContext;
                var currentLine = maintainer.GetStartLine(ast, node);
                var parentNode = ast.GetParentNode(node);
                if (parentNode != Node.None)
                {
                    if (currentLine == maintainer.GetStartLine(ast, parentNode) || !IsFirstNodeOnTheLine(ast, maintainer, node))
                    {
                        //lines starting from list items; list items will be indendeted in the child formatter
                        currentLine++;
                    }
                }

                // The parent's start line gives the base indentation and the first shifted line
                // gives the current one. Both are read from the indentation maintainer of the
                // current format operation.
                var beginLineIndentation = c.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, parentNode));
                var listIndentation = c.IndentationsMaintainer.GetIndentationForLineFixed(currentLine);

                int toShift = 0;

                var firstParamOnLine = ast.GetChildNode(node, 0);

                // With ParameterIndent on and the first parameter on the first child's line, lines
                // are aligned under the first parameter. Example: the parent line is at 4 and
                // reads "Foo(a," with the parenthesis at column 7, which gives a length of 4. With
                // the list line at 4, the shift is 4 + 4 - 4 = 4, which puts the line at column 8,
                // under a.
                if (this.CurrentSettings.Indentation.ParameterIndent.Value && maintainer.GetEndLine(ast, firstParamOnLine) == maintainer.GetStartLine(ast, ast.GetChildNode(node, 1)))
                {
                    var endLineOfIndentationCalculations = EndLineOfLastNodeForIndent(ast, maintainer, node);

                    var lengthOfChars = CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(ast, maintainer, firstParamOnLine, endLineOfIndentationCalculations);

                    toShift = beginLineIndentation + lengthOfChars - listIndentation;

                    updateRegionIndentation(currentLine, endLineOfIndentationCalculations, toShift);
                }
                else
                {
                    // Otherwise every line through the list's end moves to one IndentationSize
                    // past the parent's line; with the parent at 8, a size of 4 and a list line at
                    // 8, the shift is 4.
                    var endLine = maintainer.GetEndLine(ast, node);

                    toShift = beginLineIndentation + IndentationSize - listIndentation;
                    updateRegionIndentation(currentLine, endLine, toShift);
                }
            }

            base.Indent(ast, maintainer, node, updateRegionIndentation);
        }

        /// <summary>
        /// Returns the distance from the first node on the parenthesis's line to where the
        /// parameters begin. Example: a line starting at column 4 with the parenthesis at column 7
        /// gives 3, plus 1 because the following parameter is not first on its line, so 4.
        /// </summary>
        internal static int CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node openParanthesis, int indentationEndLine)
        {
            var firstChild = maintainer.GetFirstNodeOnLine(ast, openParanthesis);

            var openParanthesisIndentation = maintainer.GetStartColumn(ast, openParanthesis);
            var firstChildIndentation = maintainer.GetStartColumn(ast, firstChild);

            if (openParanthesisIndentation == firstChildIndentation)
            {
                //The open paranthesis is the first item on the line. Return the indentation of the previous segment node.
                return GetIndentationOfPreviousSegmentNode(ast, maintainer, ast.GetParentNode(openParanthesis));
            }

            var calculatedOffset = openParanthesisIndentation - firstChildIndentation;

            var firstParameter = ast.GetRightSisterNode(openParanthesis);

            var firstParameterNode = maintainer.GetFirstNodeOnLine(ast, firstParameter);
            if (firstParameterNode != firstParameter)
            {
                calculatedOffset++;
            }

            return calculatedOffset;
        }

        /// <summary>
        /// Walks left through the sisters of segmentNode and stops at the nearest one that is
        /// non-empty and fits on one line. It returns that sister's end column minus the start
        /// column of the first node on its line, or 0 when segmentNode is None or no such sister
        /// exists. Example: a sister ending at column 15 on a line whose first node starts at 4
        /// gives 11.
        /// </summary>
        internal static int GetIndentationOfPreviousSegmentNode(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node segmentNode)
        {
            if (segmentNode == Node.None)
            {
                return 0;
            }

            var leftSister = ast.GetLeftSisterNode(segmentNode);

            // find a Node that isn't enclosed between lines
            while (leftSister != Node.None)
            {
                var leftSisterStartLocation = maintainer.GetStartLocation(ast, leftSister);
                var leftSisterEndLocation = maintainer.GetEndLocation(ast, leftSister);

                if (leftSisterStartLocation == leftSisterEndLocation || leftSisterStartLocation.Line < leftSisterEndLocation.Line)
                {
                    leftSister = ast.GetLeftSisterNode(leftSister);
                }
                else
                {
                    var firstNode = maintainer.GetFirstNodeOnLine(ast, leftSister);

                    var startOfLine = maintainer.GetStartColumn(ast, firstNode);

                    return leftSisterEndLocation.Column - startOfLine;
                }
            }

            return 0;
        }

        /// <summary>
        /// The end line of the last child, as the maintainer tracks it, bounds the region that is
        /// shifted when parameters are aligned.
        /// </summary>
        internal static int EndLineOfLastNodeForIndent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var lastChild = ast.GetLastChildNode(node);
            var endLine = maintainer.GetEndLine(ast, lastChild);

            return endLine;
        }

        /// <summary>
        /// True only when the node starts exactly where the first node on its line starts; None, or
        /// no first node found on the line, gives false.
        /// </summary>
        internal static bool IsFirstNodeOnTheLine(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            if (node != Node.None)
            {
                var firstOnLine = maintainer.GetFirstNodeOnLine(ast, node);

                if (firstOnLine != Node.None)
                {
                    return maintainer.GetStartLocation(ast, node) == maintainer.GetStartLocation(ast, firstOnLine);
                }
            }

            return false;
        }

        /// <summary>
        /// Space and NewLine pass all of their work to their aspect formatters, using the current
        /// format operation context. NewLine always passes false as the flag.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var c = this.formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, c);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }
    }
}
