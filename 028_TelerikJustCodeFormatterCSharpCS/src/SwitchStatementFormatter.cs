/*
 * Formats switch statements. Statement-level operations and spacing go to a
 * ComplexStatementFormatter, while Indent and LearnIndentaions handle the switch body. Both
 * methods take the statement's last child as the body block and treat its children tagged 229 or
 * 230 as section starts. They use the block's second-to-last child to find the last body line.
 * Indent sends line-range shifts through the caller's callback, first for the whole body under
 * CaseLabelIndent and then per section under CaseIndent. LearnIndentaions reads existing
 * indentation and reports, line by line, whether it matches those two settings.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    using System;
    using System.Collections.Generic;
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.Settings.Options;

    internal class SwitchStatementFormatter : CSCodeSegmentFormatter
    {
        /// <summary>
        /// Receives the Operate and Space calls unchanged.
        /// </summary>
        private readonly ComplexStatementFormatter complexStatementFormatter;

        public SwitchStatementFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.complexStatementFormatter = new ComplexStatementFormatter(model, formatter);
        }

        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            this.complexStatementFormatter.Operate(ast, node, codeFormattingActions);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.complexStatementFormatter.Space(node, ast, maintainer);
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentationAtLine)
        {
            // Outside the indentation area only the base behaviour runs.
            if (!this.formatter.IsInIndentationArea(node))
            {
                base.Indent(ast, maintainer, node, updateIndentationAtLine);
                return;
            }

            var childrenCount = ast.GetChildCount(node);
            // The last child is the body block. Its second-to-last child ends the line range, so
            // the final child's line is never shifted.
            Node blockNode = ast.GetChildNode(node, childrenCount - 1);
            var blockChildrenCount = ast.GetChildCount(blockNode);

            //// Retargeting the indentations with respect to new line

            var parentIndent = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                maintainer.GetStartLine(ast, blockNode));
            var caseIndentationAdjustment = 0;

            var startOfSwitchLine = maintainer.GetStartLine(ast, blockNode);
            var endOfSwitchLine = maintainer.GetEndLine(ast, ast.GetChildNode(blockNode, blockChildrenCount - 2));
            // With CaseLabelIndent on, every body line after the block's first line moves to one
            // indentation step past the block line. For example, a parent indent of 4, a step of 4
            // and a current indent of 4 on the next line give a shift of 4.
            if (CurrentSettings.Indentation.CaseLabelIndent.Value)
            {
                var caseLabelIndentSize = this.IndentationSize;

                caseIndentationAdjustment = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startOfSwitchLine + 1);
                var indentAmount = parentIndent + caseLabelIndentSize - caseIndentationAdjustment;
                updateIndentationAtLine(startOfSwitchLine + 1, endOfSwitchLine, indentAmount);
                // Section bodies handled below are measured from the deeper label column.
                parentIndent += caseLabelIndentSize;
            }

            if (CurrentSettings.Indentation.CaseIndent.Value)
            {
                var currentNode = new List<Node>();
                // Collects the tagged children in order. When there are none, no section shift is
                // made.
                for (var i = 0; i < blockChildrenCount; i++)
                {
                    var currentChild = ast.GetChildNode(blockNode, i);
                    var tag = ast.GetSyntaxTag(currentChild);
                    if (tag == 229 || tag == 230)
                    {
                        currentNode.Add(currentChild);
                    }
                }

                if (currentNode.Count > 0)
                {
                    // Each section body runs from the line after its start to the line before the
                    // next section start, and moves to parentIndent plus one step. For example,
                    // parentIndent 8, a step of 4 and a current indent of 8 give a shift of 4.
                    for (var i = 0; i < currentNode.Count - 1; i++)
                    {
                        var currentCaseNode = currentNode[i];
                        var startLineNumberOfCurrent = maintainer.GetStartLine(ast, currentCaseNode);

                        var nextCaseNode = currentNode[i + 1];
                        var startLineNumberOfNext = maintainer.GetStartLine(ast, nextCaseNode);

                        caseIndentationAdjustment = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLineNumberOfCurrent + 1);
                        updateIndentationAtLine(
                            startLineNumberOfCurrent + 1,
                            startLineNumberOfNext - 1,
                            parentIndent + this.IndentationSize - caseIndentationAdjustment);
                    }

                    // The last section has no successor, so its body runs to endOfSwitchLine
                    // instead.
                    var lastCaseNode = currentNode[currentNode.Count - 1];
                    var startLineNumberOfLast = maintainer.GetStartLine(ast, lastCaseNode);
                    caseIndentationAdjustment = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLineNumberOfLast + 1);
                    updateIndentationAtLine(
                        startLineNumberOfLast + 1,
                        endOfSwitchLine,
                        parentIndent + this.IndentationSize - caseIndentationAdjustment);
                }
            }

            // Base indentation runs after the switch-specific shifts.
            base.Indent(ast, maintainer, node, updateIndentationAtLine);
        }

        /// <summary>
        /// Line numbers here come from the tree rather than the maintainer. lineIndentations must
        /// hold the block start line and every section start line, because those keys are read with
        /// the indexer and throw KeyNotFoundException when absent. Other lines are used only when
        /// present.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            var childrenCount = ast.GetChildCount(node);
            Node blockNode = ast.GetChildNode(node, childrenCount - 1);

            var blockChildrenCount = ast.GetChildCount(blockNode);
            var blockStartLine = ast.GetStartLine(blockNode);

            // Calculate End Position
            Node lastChildNode = ast.GetChildNode(blockNode, blockChildrenCount - 2);
            var endPosition = ast.GetEndLine(lastChildNode);

            var sectionNodes = new List<Node>();
            for (var i = 0; i < blockChildrenCount; i++)
            {
                var currentChild = ast.GetChildNode(blockNode, i);
                var tag = ast.GetSyntaxTag(currentChild);
                if (tag == 229 || tag == 230)
                {
                    sectionNodes.Add(currentChild);
                }
            }

            if (sectionNodes.Count > 0)
            {
                for (var i = 0; i < sectionNodes.Count - 1; i++)
                {
                    var currentCaseNode = sectionNodes[i];
                    var currentCaseLine = ast.GetStartLine(currentCaseNode);
                    // A section start indented deeper than the block start reports CaseLabelIndent
                    // as true, otherwise as false.
                    learnAction(CurrentSettings.Indentation.CaseLabelIndent, lineIndentations[currentCaseLine] > lineIndentations[blockStartLine]);

                    var nextCaseNode = sectionNodes[i + 1];
                    var endOfBlock = ast.GetStartLine(nextCaseNode);

                    // From the line after the case label up to the line before the next case label
                    for (int j = currentCaseLine + 1; j <= endOfBlock - 1; j++)
                    {
                        // Lines missing from the dictionary report nothing. Each present line
                        // reports CaseIndent as true when it is deeper than its section start.
                        if (lineIndentations.ContainsKey(j))
                        {
                            learnAction(CurrentSettings.Indentation.CaseIndent, lineIndentations[j] > lineIndentations[currentCaseLine]);
                        }
                    }
                }

                var lastCaseNode = sectionNodes[sectionNodes.Count - 1];
                var lastCaseLine = ast.GetStartLine(lastCaseNode);

                learnAction(CurrentSettings.Indentation.CaseLabelIndent, lineIndentations[lastCaseLine] > lineIndentations[blockStartLine]);
                // The last section is checked up to endPosition, the end line of the block's
                // second-to-last child.
                for (int i = lastCaseLine + 1; i <= endPosition; i++)
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction(CurrentSettings.Indentation.CaseIndent, lineIndentations[i] > lineIndentations[lastCaseLine]);
                    }
                }
            }
        }
    }
}
