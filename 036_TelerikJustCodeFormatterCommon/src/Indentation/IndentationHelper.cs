/*
 * Two static checks that formatting rules run on syntax nodes. Both resolve a node's text or
 * location through the FormatModificationsMaintainer with the given tree, and both return false
 * for Node.None.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.Common.Indentation
{
    public static class IndentationHelper
    {
        /// <summary>
        /// Reads the comment's current text and looks at every line after the first, since that one
        /// holds the comment opener. It passes only if each of those lines is blank or starts with
        /// '*' after its leading whitespace. A one-line comment leaves nothing to test and so
        /// returns true.
        /// </summary>
        public static bool AreAllLinesInCommentStartingWithStar(Node node, FormatModificationsMaintainer maintainer, SyntaxTree ast)
        {
            if (node != Node.None)
            {
                string commentContent = maintainer.GetContent(ast, node);
                string[] lines = commentContent.SplitInLines();

                return lines.Skip(1).All(x => string.IsNullOrEmpty(x.Trim()) || x.TrimStart().StartsWith("*"));
            }

            return false;
        }

        public static bool IsInIndentationArea(Node node, FormatModificationsMaintainer maintainer, SyntaxTree ast, IList<CodeSpan> spans)
        {
            if (node != Node.None && !ast.IsSyntheticNode(node))
            {
                Location nodeStartLocation = maintainer.GetStartLocation(ast, node);
                Location nodeEndLocation = maintainer.GetEndLocation(ast, node);

                // A span matches if it ends on or after the node's start line and starts before
                // the node's end. An end line of 0 counts as open-ended, so only the start-line
                // test applies then.
                return spans.Any(span => span.EndLine >= nodeStartLocation.Line && (span.StartLocation < nodeEndLocation || nodeEndLocation.Line == 0));
            }

            return false;
        }
    }
}
