/*
 * Indents the lines inside a node in three optional steps, then runs the inherited Indent. The
 * steps cover the lines between the node's first line and its third-from-last child, that child's
 * whole extent, and the gaps between that child's direct children tagged 369. Except for the first
 * step, each offset sent to updateIndentation is a target minus the current indentation of the
 * range's first line. The target is one IndentationSize past a reference line.
 */
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{

	internal class SelectStatementFormatter : VBCodeSegmentFormatter
	{
		public SelectStatementFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
			: base(model, formatter)
		{
		}

		public override void Indent(CommonLanguageModel.Core.SyntaxTree ast, Common.FormatModificationsMaintainer maintainer, CommonLanguageModel.Core.Node node, System.Action<int, int, int> updateIndentation)
		{
		    var childCount = ast.GetChildCount(node);
			// The child three positions from the end is the one whose children are indented below,
			// so the node needs at least three children.
			var selectStatement = ast.GetChildNode(node, childCount - 3);
			var selectStatementChildCount = ast.GetChildCount(selectStatement);

            var selectKeywordLineNumber = maintainer.GetStartLine(ast, node);
            var firstCaseStatementLineNumber = maintainer.GetStartLine(ast, selectStatement);
            if (firstCaseStatementLineNumber > selectKeywordLineNumber + 1)
            {
                if (this.CurrentSettings.Indentation.NextLineIndent)
                {
                    updateIndentation.Invoke(selectKeywordLineNumber + 1, firstCaseStatementLineNumber - 1, IndentationSize);
                }
            }

            // Without children there is no end line to bound the ranges, so all case-related
            // indentation is skipped.
            if (selectStatementChildCount > 0)
            {
                var lastChild = ast.GetChildNode(selectStatement, selectStatementChildCount - 1);
                // endLine, the end of the child's last child, is the shared lower bound for the
                // CaseLabelIndent range and the trailing CaseIndent range.
                var endLine = maintainer.GetEndLine(ast, lastChild);
                var originalIndentation = 0;
                var newIndentation = 0;

                // Moves the lines from the child's first line to endLine to one level past the
                // node's first line.
                if (CurrentSettings.Indentation.CaseLabelIndent)
                {
                    originalIndentation =
                        this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                            selectKeywordLineNumber);
                    newIndentation =
                        this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                            firstCaseStatementLineNumber);
                    updateIndentation.Invoke(firstCaseStatementLineNumber, endLine,
                        (originalIndentation + this.IndentationSize) - newIndentation);
                }

                if (CurrentSettings.Indentation.CaseIndent)
                {
                    // This LINQ query is deferred, so Any, the foreach and Last each re-enumerate
                    // it. It keeps only direct children tagged 369, in tree order.
                    var caseStatements = from child in ast.GetChildNodes(selectStatement)
                                         where ast.GetSyntaxTag(child) == 369
                                         select child;

                    if (caseStatements.Any())
                    {
                        var previousCase = Node.None;
                        foreach (var caseStatement in caseStatements)
                        {
                            if (previousCase == Node.None)
                            {
                                previousCase = caseStatement;
                                continue; // no need to process.
                            }

                            var previousCaseStartLine = maintainer.GetStartLine(ast, previousCase);
                            var previousCaseEndLine = maintainer.GetEndLine(ast, previousCase);
                            var currentCaseStartLine = maintainer.GetStartLine(ast, caseStatement);
                            originalIndentation =
                                this.formatter.FormatOperationContext.IndentationsMaintainer
                                    .GetIndentationForLineFixed(previousCaseStartLine);
                            newIndentation =
                                this.formatter.FormatOperationContext.IndentationsMaintainer
                                    .GetIndentationForLineFixed(previousCaseEndLine + 1);
                            updateIndentation.Invoke(previousCaseEndLine + 1, currentCaseStartLine - 1,
                                (originalIndentation + this.IndentationSize) - newIndentation);

                            previousCase = caseStatement;
                        }

                        // The last match has no successor, so its trailing range runs from the
                        // line after its end down to endLine.
                        var last = caseStatements.Last();
                        var lastCaseStartLine = maintainer.GetStartLine(ast, last);
                        var lastCaseEndLine = maintainer.GetEndLine(ast, last);
                        originalIndentation =
                            this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                                lastCaseStartLine);
                        newIndentation =
                            this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                                lastCaseEndLine + 1);
                        updateIndentation.Invoke(lastCaseEndLine + 1, endLine,
                            (originalIndentation + this.IndentationSize) - newIndentation);
                    }
                }
            }

			// The inherited Indent runs after all three steps.
			base.Indent(ast, maintainer, node, updateIndentation);
		}
	}
}
