/*
 * Decides which "@" text nodes in a Razor code block get newline handling, and which newline
 * setting applies to each. GetNewLineElements picks a segment's child TEXT nodes whose content is
 * exactly "@" and whose right sister marks a known construct. ShouldPlaceNodeOnNewLine maps that
 * construct to a NewLines setting. IsNodeOnTheSameLine compares the node's start line with the end
 * line of the previous non-empty node. Every construct test looks only at the immediate right
 * sister, by syntax tag or by a prefix or suffix of its text.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectProviders.NewLines {
    internal class BlockStatementNewLinesProvider : NewLinesProvider<RazorCodeStyleSettings> {
        /// <summary>
        /// Keyword prefixes matched with StartsWith against the text after "@". Any text that
        /// merely begins with a keyword also matches; for example, "modelData" counts as a model
        /// start.
        /// </summary>
        private const string cstRazorFunctions = "functions";
        private const string cstRazorHelper = "helper";
        private const string cstRazorSection = "section";
        private const string cstRazorModel = "model";

        /// <summary>
        /// Every node may be spaced on the same line; the answer does not depend on the node or the
        /// settings.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            return true;
        }

        /// <summary>
        /// The checks run in a fixed order, so the first match wins. A "{" block and a model line
        /// share CodeLineNewline. "functions {", "helper …" and "section … {" each use their own
        /// setting. The result is null when no construct matches, leaving the choice to
        /// EnsureNodeOnNewLine.
        /// </summary>
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (IsSingleLineCode(node, operationContext) || IsBlockStartNode(node, operationContext) || IsModelStartNode(node, operationContext)) {
                return operationContext.Settings.NewLines.CodeLineNewline;
            }

            if (IsFunctionsBlockStartNode(node, operationContext)) {
                return operationContext.Settings.NewLines.FunctionsBlockNewline;
            }

            if (IsHelperStartNode(node, operationContext)) {
                return operationContext.Settings.NewLines.HelperNewline;
            }

            if (IsSectionBlockStartNode(node, operationContext)) {
                return operationContext.Settings.NewLines.SectionBlockNewline;
            }

            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (node != Node.None) {
                int leftSisterEndLine = GetLeftSisterEndLine(node, operationContext);
                int startLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
                bool logicIsOnSameLine = leftSisterEndLine == startLine;
                return logicIsOnSameLine;
            }

            return null;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (segmentNode != Node.None) {
                var statementList = operationContext.Ast.GetChildNodes(segmentNode);
                if (statementList.Any()) {
                    // Only content equal to "@" qualifies. "@@" or "@" followed by other text in
                    // the same node is skipped.
                    var parameterStatements = statementList.Where(
                        child =>
                        operationContext.Ast.GetSyntaxTag(child) == (int) RazorSyntaxTag.TEXT &&
                        operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, child) == "@");
                    // This predicate list matches the branches of ShouldPlaceNodeOnNewLine. A node
                    // yielded here with no branch there would get a null placement, so keep the
                    // two lists in step.
                    foreach (var node in parameterStatements) {
                        if (IsSingleLineCode(node, operationContext) || IsBlockStartNode(node, operationContext) ||
                            IsFunctionsBlockStartNode(node, operationContext) || IsHelperStartNode(node, operationContext) ||
                            IsSectionBlockStartNode(node, operationContext) || IsModelStartNode(node, operationContext)) {
                            yield return node;
                        }
                    }
                }
            }
        }

        private int GetLeftSisterEndLine(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            var nonEmptyLeftSister = RazorAspectFormatterInteropHelper.GetNonEmptyPreviousNode(operationContext.Ast, operationContext.ModificationsMaintainer, node);
            if (nonEmptyLeftSister != Node.None) {
                Location leftSisterEndLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, nonEmptyLeftSister);
                string content = RazorAspectFormatterInteropHelper.GetTrimmedNodeContent(operationContext.Ast, operationContext.ModificationsMaintainer, nonEmptyLeftSister, TrimOptions.TrimRight);
                if (!content.EndsWith("\n")) {
                    return leftSisterEndLocation.Line;
                }
                return leftSisterEndLocation.Line - 1;
            }
            return 0;
        }

        /// <summary>
        /// The node's own content is not checked here; only the right sister's tag counts, and it
        /// must be STATEMENT or MEMBERDECLARATION.
        /// </summary>
        private bool IsSingleLineCode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (node != Node.None) {
                var rightSister = operationContext.Ast.GetRightSisterNode(node);
                if (rightSister != Node.None) {
                    int rightSisterSyntaxTag = operationContext.Ast.GetSyntaxTag(rightSister);
                    return rightSisterSyntaxTag == (int)RazorSyntaxTag.STATEMENT || rightSisterSyntaxTag == (int)RazorSyntaxTag.MEMBERDECLARATION;
                }
            }
            return false;
        }

        /// <summary>
        /// The right sister's content must be exactly "{". A TEXT sister like "{ " or "{x" does not
        /// count as a block start.
        /// </summary>
        private bool IsBlockStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (node != Node.None) {
                var firstNodeAfterOpenBrace = operationContext.Ast.GetRightSisterNode(node);
                if (firstNodeAfterOpenBrace != Node.None && operationContext.Ast.GetSyntaxTag(firstNodeAfterOpenBrace) == (int) RazorSyntaxTag.TEXT) {
                    string firstNodeAfterOpenBraceContent = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, firstNodeAfterOpenBrace);
                    return firstNodeAfterOpenBraceContent == "{";
                }
            }
            return false;
        }

        /// <summary>
        /// Both ends of the same TEXT sister must match. "functions {" qualifies, but "functions"
        /// with its brace in a later node does not.
        /// </summary>
        private bool IsFunctionsBlockStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (node != Node.None) {
                var rightSister = operationContext.Ast.GetRightSisterNode(node);
                if (rightSister != Node.None && operationContext.Ast.GetSyntaxTag(rightSister) == (int) RazorSyntaxTag.TEXT) {
                    string rightSisterContent = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, rightSister);
                    return rightSisterContent.StartsWith(cstRazorFunctions) && rightSisterContent.EndsWith("{");
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as functions. Example: "section Scripts {" qualifies, while a section whose
        /// "{" is in a separate node does not.
        /// </summary>
        private bool IsSectionBlockStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (node != Node.None) {
                var rightSister = operationContext.Ast.GetRightSisterNode(node);
                if (rightSister != Node.None && operationContext.Ast.GetSyntaxTag(rightSister) == (int) RazorSyntaxTag.TEXT) {
                    string rightSisterContent = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, rightSister);
                    return rightSisterContent.StartsWith(cstRazorSection) && rightSisterContent.EndsWith("{");
                }
            }
            return false;
        }

        /// <summary>
        /// Only the prefix is checked, so the brace may be anywhere or absent.
        /// </summary>
        private bool IsHelperStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (node != Node.None) {
                var rightSister = operationContext.Ast.GetRightSisterNode(node);
                if (rightSister != Node.None && operationContext.Ast.GetSyntaxTag(rightSister) == (int) RazorSyntaxTag.TEXT) {
                    string rightSisterContent = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, rightSister);
                    return rightSisterContent.StartsWith(cstRazorHelper);
                }
            }
            return false;
        }

        /// <summary>
        /// A prefix test only, like helper. Any TEXT sister starting with "model" matches.
        /// </summary>
        private bool IsModelStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext) {
            if (node != Node.None) {
                var rightSister = operationContext.Ast.GetRightSisterNode(node);
                if (rightSister != Node.None && operationContext.Ast.GetSyntaxTag(rightSister) == (int) RazorSyntaxTag.TEXT) {
                    string rightSisterContent = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, rightSister);
                    return rightSisterContent.StartsWith(cstRazorModel);
                }
            }
            return false;
        }
    }
}
