/*
 * Formats an argument list node. Its first child precedes the arguments, and its last child
 * follows the last argument. Wrap lets a wrapping aspect wrap the argument elements and passes
 * every other child to the caller's wrap callback. LearnIndentaions votes on NextLineIndent from
 * existing layout. Indent moves argument lines to one of three targets: an alignment column, the
 * open-parenthesis distance, or one step past the statement. Spacing and parenthesis new lines are
 * delegated to aspect formatters. Line-range helpers come from ParametersListFormatter.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class ArgumentsFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public ArgumentsFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new MethodInvocationSpaceProvider(), new CSharpSpacesHelper());
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ArgumentsClauseWrappingProvider(), new AspectFormatterInteropHelper(this));
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new ParenthesisNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            var operationContext = formatter.FormatOperationContext;

            // The wrapping aspect receives the caller's wrap callback and the formatter's
            // IndentNode, so the wrap elements are processed inside it.
            this.wrappingFormatter.Wrap(node, operationContext, true, wrapFunction, ((CSCodeFormatter)formatter).IndentNode);

            IEnumerable<Node> allChildNodes = operationContext.Ast.GetChildNodes(node);
            IEnumerable<Node> childNodesThatShouldBeWrapped = this.wrappingFormatter.WrappingProvider.GetWrapElements(node, operationContext);
            // Children that are not wrap elements still need recursive wrapping, so each goes to
            // the caller's callback. Without this, nested nodes outside the wrap elements would
            // never be wrapped.
            IEnumerable<Node> childNodesThatSouldNotBeWrapped = allChildNodes.Except(childNodesThatShouldBeWrapped);
            foreach (var childNode in childNodesThatSouldNotBeWrapped)
            {
                wrapFunction(childNode, indentations);
            }
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            var operationContext = this.formatter.FormatOperationContext;
            this.wrappingFormatter.UnWrap(node, operationContext, indentations);
        }

        /// <summary>
        /// Casts one NextLineIndent vote per line that has a known indentation. Lines counted run
        /// from just after the invocation's start line to the last argument's end line. How each
        /// vote is decided depends on whether the first argument starts on the line where the first
        /// child ends.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<Telerik.JustCode.CodeStyleSettings.General.LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int childrenCount = ast.GetChildCount(node);
            if (ast.GetChildCount(node) > 0)
            {
                int invocationStartLine = ast.GetStartLine(node);

                // The first argument starts on a later line. Each counted line votes true when
                // indented deeper than the invocation's start line: 8 against 4 gives true, 4
                // against 4 gives false.
                if (ast.GetEndLine(ast.GetChildNode(node, 0)) != ast.GetStartLine(ast.GetChildNode(node, 1)))
                {
                    Node lastArgument = ast.GetChildNode(node, childrenCount - 2);
                    // lineIndentations must hold an entry for the invocation's start line, or the
                    // indexer throws.
                    int mainStatementIndentation = lineIndentations[invocationStartLine];
                    int lastArgumentEndLine = ast.GetEndLine(lastArgument);
                    for (int i = invocationStartLine + 1; i <= lastArgumentEndLine; i++)
                    {
                        if (lineIndentations.ContainsKey(i))
                        {
                            learnAction(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > mainStatementIndentation);
                        }
                    }
                }
                else
                {
                    // The first argument shares a line with the first child. Every counted line
                    // casts the same vote: true when the first argument starts right of the first
                    // node on its line. Columns 16 and 4 give 16 - 4 > 0, so true.
                    Node firstArgument = ast.GetChildNode(node, 1);
                    Node firstArgumentFirstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, firstArgument);
                    int firstLineArgumentColumn = ast.GetStartColumn(firstArgument);
                    int firstLineArgumentFirstNodeColumn = ast.GetStartColumn(firstArgumentFirstNodeOnLine);
                    Node lastArgument = ast.GetChildNode(node, childrenCount - 2);
                    int lastArgumentEndLine = ast.GetEndLine(lastArgument);
                    for (int i = invocationStartLine + 1; i <= lastArgumentEndLine; i++)
                    {
                        if (lineIndentations.ContainsKey(i))
                        {
                            learnAction(this.CurrentSettings.Indentation.NextLineIndent, firstLineArgumentColumn - firstLineArgumentFirstNodeColumn > 0);
                        }
                    }
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateRegionIndentation)
        {
            // Empty lists and nodes outside the indentation area skip all adjustment but still run
            // the inherited Indent.
            if (ast.GetChildCount(node) > 0 && this.formatter.IsInIndentationArea(node))
            {
                var operationContext = this.formatter.FormatOperationContext;

                int nodeStartLine = maintainer.GetStartLine(ast, node);

                Node parentNode = ast.GetParentNode(node);
                bool shouldAssignNonDefaultIdentation = false;

                if (parentNode != Node.None)
                {
                    // The list may start on the parent's line, or not be the first node on its
                    // line. Then its first line stays put and adjustment begins one line lower.
                    // The flag lets a later branch choose the statement-relative target.
                    if (nodeStartLine == maintainer.GetStartLine(ast, parentNode) ||
                        !ParametersListFormatter.IsFirstNodeOnTheLine(ast, maintainer, node))
                    {
                        nodeStartLine++;
                        shouldAssignNonDefaultIdentation = true;
                    }
                }

                // Each added amount below is a target indentation minus
                // indentationFirstArgumentToken, so the region moves to the target rather than by
                // it.
                int indentationStatementToken = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, parentNode));
                int indentationFirstArgumentToken = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeStartLine);

                int addedIndentation = 0;
                Node parentExpression = ast.GetChildNode(node, 0);

                // Alignment applies only when ArgumentIndent is on and the first argument starts
                // where the first child ends. Otherwise the whole node range moves to one step
                // past the statement.
                if (this.CurrentSettings.Indentation.ArgumentIndent &&
                    maintainer.GetEndLine(ast, parentExpression) == maintainer.GetStartLine(ast, ast.GetChildNode(node, 1)))
                {
                    int parameterListEndLine = ParametersListFormatter.EndLineOfLastNodeForIndent(ast, maintainer, node);

                    // If the shifted start line is past the last line ParametersListFormatter
                    // counts for indenting, nothing is moved.
                    if (nodeStartLine <= parameterListEndLine)
                    {
                        Node nodeParent = ast.GetParentNode(parentNode);
                        // This branch covers a grandparent with syntax tag 268 that starts on the
                        // list's line but ends elsewhere. Statement indentation 4, first-child
                        // start column 20 and grandparent first-child end column 10 give a target
                        // of 4 + (20 - 10 + 1) = 15.
                        if (ast.GetSyntaxTag(nodeParent) == 268 &&
                            maintainer.GetEndLine(ast, nodeParent) != maintainer.GetEndLine(ast, node) &&
                            maintainer.GetStartLine(ast, nodeParent) == maintainer.GetStartLine(ast, node))
                        {
                            Node firstChildOfNodeParent = ast.GetChildNode(nodeParent, 0);
                            int startColumn = maintainer.GetStartColumn(ast, parentExpression);
                            int firstChildEndColumn = maintainer.GetEndColumn(ast, firstChildOfNodeParent);
                            addedIndentation =
                                indentationStatementToken + (startColumn - firstChildEndColumn + 1) -
                                indentationFirstArgumentToken;
                        }
                        else if (shouldAssignNonDefaultIdentation && !this.ShouldIndentAtInitializer(node, operationContext, nodeStartLine))
                        {
                            // The start was shifted and initializer-style alignment does not
                            // apply, so the target is one step past the statement: 4 + 4 = 8.
                            addedIndentation = indentationStatementToken + this.IndentationSize -
                                               indentationFirstArgumentToken;
                        }
                        else
                        {
                            // Otherwise the target is the statement indentation plus the distance
                            // from the first node on the line to the open parenthesis.
                            int lengthBetweenFirstNodeAndParameterList =
                                ParametersListFormatter.CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(ast,
                                                                                                                maintainer,
                                                                                                                parentExpression,
                                                                                                                parameterListEndLine);

                            addedIndentation = indentationStatementToken + lengthBetweenFirstNodeAndParameterList -
                                               indentationFirstArgumentToken;
                        }
                        updateRegionIndentation(nodeStartLine, parameterListEndLine, addedIndentation);
                    }
                }
                else
                {
                    var nodeEndLine = maintainer.GetEndLine(ast, node);
                    // Statement at 8, step 4 and first argument at 20 give 8 + 4 - 20 = -8, moving
                    // the region left by 8.
                    addedIndentation = indentationStatementToken + this.IndentationSize - indentationFirstArgumentToken;
                    updateRegionIndentation(nodeStartLine, nodeEndLine, addedIndentation);
                }
            }
            base.Indent(ast, maintainer, node, updateRegionIndentation);
        }

        /// <summary>
        /// Returns false only when three conditions hold, and true in every other case, including
        /// Node.None. A wrap element must start on indentationStartLine. The first such element
        /// must also be first on its line. And the wrap style must carry both flags tested below.
        /// </summary>
        private bool ShouldIndentAtInitializer(Node segmentNode, Telerik.JustCode.Formatter.Common.FormatOperationContext<CSharpCodeStyleSettings> operationContext, int indentationStartLine)
        {
            if (segmentNode != Node.None)
            {
                IEnumerable<Node> allNodes = this.wrappingFormatter.WrappingProvider.GetWrapElements(segmentNode, operationContext);
                // SkipWhile drops elements until the first one starting on indentationStartLine.
                // Only that first remaining element is used.
                IEnumerable<Node> nodesStartingOnStatementLine = allNodes.SkipWhile(el => operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, el) != indentationStartLine);
                if (nodesStartingOnStatementLine.Any())
                {
                    var firstNode = nodesStartingOnStatementLine.First();
                    Node firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, firstNode);
                    if (firstNode == firstNodeOnLine)
                    {
                        var wrapType = this.wrappingFormatter.WrappingProvider.GetWrapStyle(segmentNode, operationContext);
                        // HasFlag with a combined value is true only when both AllOnOnePlace and
                        // EachOnSeparateLine are set in wrapType.
                        if (wrapType.HasFlag(Telerik.JustCode.CodeStyleSettings.Common.WrapStyle.AllOnOnePlace | Telerik.JustCode.CodeStyleSettings.Common.WrapStyle.EachOnSeparateLine))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }


        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, operationContext);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }
    }
}
