/*
 * Re-indents the lines of an object initializer node in up to two passes, each switched on by a
 * setting, and then runs the inherited Indent. The node's children are read by position: child 0,
 * child 1, child 2, the second-to-last child and the last child. So the node is expected to have
 * at least three children. Each pass aims at the node's first-line indentation plus one
 * IndentationSize, and passes updateIndentation a line range and that target minus the current
 * indentation of the range's first line.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{

	internal class ObjectInitializerFormatter : VBCodeSegmentFormatter
	{
		public ObjectInitializerFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
			: base(model, formatter)
		{
		}

		public override void Indent(CommonLanguageModel.Core.SyntaxTree ast, Common.FormatModificationsMaintainer maintainer, CommonLanguageModel.Core.Node node, System.Action<int, int, int> updateIndentation)
		{
		    // The last child's start line closes the BraceIndent range, and child 0's end line
		    // decides where that range begins.
		    var childCount = ast.GetChildCount(node);
		    var startBrace = ast.GetChildNode(node, 0);
		    var completeInitializer = ast.GetChildNode(node, 1);
		    var lastBrace = ast.GetChildNode(node, childCount - 1);

		    var startBraceEndLine = maintainer.GetEndLine(ast, startBrace);
		    var completeInitializerStartLine = maintainer.GetStartLine(ast, completeInitializer);
		    var objectInitializerLastLine = maintainer.GetStartLine(ast, lastBrace);
		    // Indentation of the node's own first line is the base that both passes add one
		    // IndentationSize to.
		    var originalIndentation =
                formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                    maintainer.GetStartLine(ast, node));

		    var newIndentation = 0;

		    // In the BraceIndent pass, if child 1 starts on a later line than child 0 ends, the
		    // range begins at child 1's line. Otherwise child 1 shares child 0's line, and the
		    // range begins on the next line.
		    if (this.CurrentSettings.Indentation.BraceIndent)
		    {
		        if (startBraceEndLine != completeInitializerStartLine)
		        {
                    // to keep it simple, we compare indentation of the next line to the object initializer
		            newIndentation = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(completeInitializerStartLine);
		            updateIndentation.Invoke(completeInitializerStartLine, objectInitializerLastLine, (originalIndentation + this.IndentationSize) - newIndentation);
		        }
		        else
		        {
		            newIndentation = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(completeInitializerStartLine + 1);
		            updateIndentation.Invoke(completeInitializerStartLine + 1, objectInitializerLastLine, (originalIndentation + this.IndentationSize) - newIndentation);
		        }

                // we read indentation after the initial indentation has been applied and we should keep track of these changes.
		        originalIndentation += (originalIndentation + this.IndentationSize) - newIndentation;
		    }

		    // originalIndentation has been raised by the BraceIndent offset, so this pass aims one
		    // step further in. For example, with original 4, size 4 and current 2, the offset is
		    // 6, original becomes 10, and the target here is 14.
		    if (this.CurrentSettings.Indentation.InitializersBodyIndent)
		    {
		        var firstMember = ast.GetChildNode(node, 2);
		        var lastMember = ast.GetChildNode(node, childCount - 2);
		        var firstMemberStartLine = maintainer.GetStartLine(ast, firstMember);
		        var lastMemberEndLine = maintainer.GetEndLine(ast, lastMember);

		        // When the first member shares child 1's line, the range starts one line lower, so
		        // the line holding child 1 is never part of this range.
		        if (firstMemberStartLine == completeInitializerStartLine)
		        {
		            firstMemberStartLine++;
		        }

		        newIndentation = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(firstMemberStartLine);
		        updateIndentation.Invoke(firstMemberStartLine, lastMemberEndLine, (originalIndentation + this.IndentationSize) - newIndentation);
		    }

		    // The inherited indentation runs only after both custom passes.
		    base.Indent(ast, maintainer, node, updateIndentation);
		}
	}
}
