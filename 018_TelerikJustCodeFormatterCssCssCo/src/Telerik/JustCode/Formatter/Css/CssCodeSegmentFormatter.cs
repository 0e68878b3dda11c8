/*
 * Base class for the per-syntax-tag formatters that CssCodeFormatter picks from its repository.
 * Each pass calls Format, Space, NewLine or Indent on it, and the first three do nothing unless a
 * subclass overrides them. Settings and indentation size come from the owning CssCodeFormatter.
 * The wrap and unwrap helpers report every line-count change back to it through AddLines.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.Css
{
    internal abstract class CssCodeSegmentFormatter
    {
        protected readonly CssCodeFormatter formatter;

        protected internal CssCodeSegmentFormatter(Model model, CssCodeFormatter formatter)
        {
            this.formatter = formatter;
        }

        public CssBasedLanguagesCodeStyleSettings CurrentSettings
        {
            get { return this.formatter.CurrentSettings; }
        }

        public int IndentationSize
        {
            get { return this.formatter.IndentationSize; }
        }

        public virtual void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        { 
        }

        public virtual void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        { 
        }

        public virtual void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        /// <summary>
        /// Indents the lines of the node; the base indents the children that exist, each by its own formatter.
        /// </summary>
        public virtual void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            // Recursion runs through the owner: its IndentNode looks up each child's own segment
            // formatter, whose Indent then walks that child's children.
            ast.ApplyActionToChildrenIfNotSynthetic(node, this.formatter.IndentNode);
        }
        
        protected internal bool EnsureWrapIfNot(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            if (ast.GetStartLine(node1) != 0 && !ast.IsSyntheticNode(node1) && !ast.IsSyntheticNode(node2) && maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2))
            {
                var line = maintainer.GetEndLine(ast, node1);
                var column = maintainer.GetEndColumn(ast, node1);

                var content = maintainer.GetContent(line, column, line, maintainer.GetStartColumn(ast, node2));

                if (!String.IsNullOrEmpty(content))
                {
                    // Skips the spaces and tabs right after node1 so they are replaced too: for
                    // "a;  b" both spaces are consumed, and b starts the new line with no leading
                    // blanks.
                    for (var i = 0; i < content.Length && (content[i] == ' ' || content[i] == '\t'); i++)
						        	{
                        column++;
						        	}
                }

                maintainer.ReplaceText(maintainer.GetEndLine(ast, node1), maintainer.GetEndColumn(ast, node1), line, column, Environment.NewLine);

                var lineForWrapping = maintainer.GetEndLine(ast, node1);                
                // One line was inserted after node1's end line, so the owner shifts its line
                // bookkeeping by +1.
                this.formatter.AddLines(lineForWrapping, 1);

                return true;
            }

            return false;
        }

        protected internal bool EnsureUnwrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            if (!ast.IsSyntheticNode(node1) && !ast.IsSyntheticNode(node2) && maintainer.GetEndLine(ast, node1) != maintainer.GetStartLine(ast, node2))
            {
                var removedLines = maintainer.GetStartLine(ast, node2) - maintainer.GetEndLine(ast, node1);
                maintainer.ReplaceText(maintainer.GetEndLine(ast, node1), maintainer.GetEndColumn(ast, node1), maintainer.GetStartLine(ast, node2), maintainer.GetStartColumn(ast, node2), String.Empty);

                var line = maintainer.GetEndLine(ast, node1);
                this.formatter.AddLines(line, -removedLines);

                return true;
            }

            return false;
        }
    }
}
