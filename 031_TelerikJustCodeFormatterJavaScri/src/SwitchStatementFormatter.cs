/*
 * Indents and learns JavaScript switch statements in two independent steps: case labels relative
 * to the switch statement, and case bodies relative to their labels. The body block is the switch
 * node's last child, and the range handled ends with the block's child before last. Indent applies
 * the CaseLabelIndent and CaseIndent options, then runs the base Indent; LearnIndentaions reads
 * existing indentation back into those options. Spacing is delegated to a
 * ComplexStatementFormatter.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class SwitchStatementFormatter : JavaScriptCodeSegmentFormatter
    {
        /// <summary>
        /// Syntax tag values compared with GetSyntaxTag to pick case and default clauses out of the
        /// block's children, in source order.
        /// </summary>
        private const int CaseMemberTag = 143;

        private const int DefaultMemberTag = 144;

        private readonly ComplexStatementFormatter complexStatementFormatter;

        public SwitchStatementFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.complexStatementFormatter = new ComplexStatementFormatter(model, formatter);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // Passes the context's ModificationsMaintainer rather than the maintainer argument.
            this.complexStatementFormatter.Space(node, ast, this.formatter.FormatOperationContext.ModificationsMaintainer);
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            int childCount = ast.GetChildCount(node);
            // The block needs at least two children, since the child at count minus two is read.
            Node block = ast.GetChildNode(node, childCount - 1);
            int blockChildCount = ast.GetChildCount(block);

            int switchLine = maintainer.GetStartLine(ast, block);
            Node lastChild = ast.GetChildNode(block, blockChildCount - 2);
            int line2 = maintainer.GetEndLine(ast, lastChild);

            // Starts as the indentation of the line where the switch statement begins. After label
            // indentation it becomes the label column that bodies are measured from.
            int switchIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, node));
            int switchLineIndentation = 0;
            if (this.CurrentSettings.Indentation.CaseLabelIndent.Value)
            {
                int indent = this.IndentationSize;
                // NextLineIndented braces double the step. Example: switch at 4, size 4: labels go
                // to 12, and bodies to 16 with CaseIndent. With other brace positions, labels go
                // to 8 and bodies to 12.
                if (this.CurrentSettings.BracePositionSettings.SwitchStatementBracePosition.Value == BracePosition.NextLineIndented)
                {
                    indent *= 2;
                }

                switchLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(switchLine + 1);
                int change = switchIndentation + indent - switchLineIndentation;
                updateIndentation(switchLine + 1, line2, change);
                switchIndentation += indent;
            }

            // Without CaseLabelIndent, bodies are measured from the switch line itself, so with
            // the switch at 4 and size 4 they land at 8.
            if (this.CurrentSettings.Indentation.CaseIndent.Value)
            {
                List<Node> caseNodes = new List<Node>();
                for (int i = 0; i < blockChildCount; i++)
                {
                    Node currentNode = ast.GetChildNode(block, i);
                    int tag = ast.GetSyntaxTag(currentNode);

                    if (tag == CaseMemberTag || tag == DefaultMemberTag)
                    {
                        caseNodes.Add(currentNode);
                    }
                }

                if (caseNodes.Count > 0)
                {
                    // Each case body runs from the line after its label to the line before the
                    // next label, and the last body runs through line2. Each shift is the target
                    // minus the current indentation of the body's first line.
                    for (int i = 0; i < caseNodes.Count - 1; i++)
                    {
                        Node caseNode = caseNodes[i];
                        int startLine = maintainer.GetStartLine(ast, caseNode);

                        Node caseNodeNext = caseNodes[i + 1];
                        int startLineNext = maintainer.GetStartLine(ast, caseNodeNext);

                        switchLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);
                        updateIndentation(startLine + 1, startLineNext - 1, switchIndentation + this.IndentationSize - switchLineIndentation);
                    }

                    Node lastCaseNode = caseNodes[caseNodes.Count - 1];
                    int lastCaseLine = maintainer.GetStartLine(ast, lastCaseNode);
                    switchLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(lastCaseLine + 1);
                    updateIndentation(lastCaseLine + 1, line2, switchIndentation + this.IndentationSize - switchLineIndentation);
                }
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            // Uses ast positions throughout, where Indent uses the maintainer's.
            int childCount = ast.GetChildCount(node);
            Node block = ast.GetChildNode(node, childCount - 1);
            int blockChildCount = ast.GetChildCount(block);

            int switchLine = ast.GetStartLine(block);
            Node lastChild = ast.GetChildNode(block, blockChildCount - 2);
            int line2 = ast.GetEndLine(lastChild);

            List<Node> caseNodes = new List<Node>();
            for (int i = 0; i < blockChildCount; i++)
            {
                Node currentNode = ast.GetChildNode(block, i);
                int tag = ast.GetSyntaxTag(currentNode);

                if (tag == CaseMemberTag || tag == DefaultMemberTag)
                {
                    caseNodes.Add(currentNode);
                }
            }

            if (caseNodes.Count > 0)
            {
                for (int i = 0; i < caseNodes.Count - 1; i++)
                {
                    Node caseNode = caseNodes[i];
                    int startLine = ast.GetStartLine(caseNode);
                    // Label lines and the block start line are indexed without ContainsKey, so
                    // they must be in lineIndentations. Each label is compared with the block's
                    // start line, and each body line present in the dictionary is compared with
                    // its label line.
                    learnAction.Invoke(CurrentSettings.Indentation.CaseLabelIndent, lineIndentations[startLine] > lineIndentations[switchLine]);

                    Node caseNodeNext = caseNodes[i + 1];
                    int startLineNext = ast.GetStartLine(caseNodeNext);

                    for (int j = startLine + 1; j <= startLineNext - 1; j++)
                    {
                        if (lineIndentations.ContainsKey(j))
                        {
                            learnAction.Invoke(CurrentSettings.Indentation.CaseIndent, lineIndentations[j] > lineIndentations[startLine]);
                        }
                    }
                }

                Node lastCaseNode = caseNodes[caseNodes.Count - 1];
                int lastCaseLine = ast.GetStartLine(lastCaseNode);
                learnAction.Invoke(CurrentSettings.Indentation.CaseLabelIndent, lineIndentations[lastCaseLine] > lineIndentations[switchLine]);

                // The last case's body is read through line2, the end line of the block's child
                // before last.
                for (int j = lastCaseLine + 1; j <= line2; j++)
                {
                    if (lineIndentations.ContainsKey(j))
                    {
                        learnAction.Invoke(CurrentSettings.Indentation.CaseIndent, lineIndentations[j] > lineIndentations[lastCaseLine]);
                    }
                }
            }
        }
    }
}
