/*
 * Exported through MEF as a formatter for the language name "JavaScript Comments", it only
 * indents: Format and Reorder do nothing and Learn returns null. FormatAndIndent stores the tree,
 * maintainers, spans and indentation table in fields, then walks the tree from its root. It
 * realigns multi-line comments whose lines all start with a star so that those lines sit one
 * column past the comment's start line. The parameterless Indent reads those fields, so
 * FormatAndIndent must run first.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Settings;
using Model = Telerik.JustCode.CommonLanguageModel.Core.Model;

namespace Telerik.JustCode.Formatter.JavaScript
{
    [Export(typeof(IFormatter))]
    public class JavaScriptCommentCodeFormatter : IFormatter, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Syntax tag value compared with GetSyntaxTag to recognise a multi-line comment node.
        /// </summary>
        private const int MultiLineCommentTag = 2;

        private SyntaxTree ast;

        private List<CodeSpan> spans;

        private HashtableOfInt<LineIndentation> indentations;

        private FormatModificationsMaintainer maintainer;

        private IndentationMaintainer indentationMaintainer;

        /// <summary>
        /// AllowDefault lets composition leave Model null, and AllowRecomposition lets it be
        /// replaced later.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; private set; }
        private int tabSize;
        private bool keepTabs;

        /// <summary>
        /// Tab size and keep-tabs are read from Model's formatter options only when Model is set;
        /// otherwise they stay 0 and false.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (Model != null)
            {
                var i = Model.optionscallback.GetVSFormatterOptions();
                this.tabSize = i.JavaScriptTabSize;
                this.keepTabs = i.JavaScriptKeepTabs;
            }
        }

        public IEnumerable<string> SupportedLanguages
        {
            get
            {
                yield return "JavaScript Comments";
            }
        }

        public HashtableOfInt<LineIndentation> FormatAndIndent(SyntaxTree ast, FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer, HashtableOfInt<LineIndentation> indentations, List<CodeSpan> spans, 
            List<Telerik.JustCode.Settings.IUserSettingsObject> overriddenSettings)
        {
            this.spans = spans;
            this.indentations = indentations;

            this.ast = ast;
            this.maintainer = maintainer;
            this.indentationMaintainer = indentationMaintainer;

            this.Format();

            return this.Indent();
        }

        /// <summary>
        /// Returns the same table that was passed to FormatAndIndent, updated in place.
        /// </summary>
        public HashtableOfInt<LineIndentation> Indent()
        {
            Indent(ast.GetRootNode());

            return indentations;
        }

        public void Format()
        {
        }

        public IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            return null;
        }

        private void Indent(Node node)
        {
            // Children are visited only inside the indentation area, so a node outside it hides
            // its whole subtree.
            if (IndentationHelper.IsInIndentationArea(node, this.maintainer, this.ast, this.spans))
            {
                // align the lines of a comment whose lines all start with * one column after the comment start
                if (this.ast.GetSyntaxTag(node) == MultiLineCommentTag)
                {
                    if (IndentationHelper.AreAllLinesInCommentStartingWithStar(node, this.maintainer, this.ast))
                    {
                        int startLine = this.maintainer.GetStartLine(this.ast, node);
                        int endLine = this.maintainer.GetEndLine(this.ast, node);

                        int firstNodeOnStartLineIndentation = this.indentationMaintainer.GetIndentationForLineFixed(startLine);
                        int firstNodeNextLineIndentation = this.indentationMaintainer.GetIndentationForLineFixed(startLine + 1);

                        // Example: comment start line at 8, next line at 4: the target is 9 and
                        // the shift is 5. A next line already at 9 is left alone.
                        if (firstNodeNextLineIndentation - firstNodeOnStartLineIndentation != 1)
                        {
                            int indentation = firstNodeOnStartLineIndentation + 1;

                            this.indentationMaintainer.UpdateIndentation(
                                startLine + 1, endLine, indentation - firstNodeNextLineIndentation);

                            for (int i = startLine + 1; i <= endLine; i++)
                            {
                                // Empty lines get no entry. Each other line gets a fresh
                                // LineIndentation at the target, keeping the KeepTabs of any entry
                                // already there, else the option read in OnImportsSatisfied, and
                                // the negated IsLineIndentable result is passed along.
                                if (!maintainer.IsEmptyLine(i, true))
                                {
                                    var lineIndentation = this.indentations.Get(i);
                                    var keepTabs = lineIndentation != null ? lineIndentation.KeepTabs : this.keepTabs;
                                    
                                    this.indentations.Put(i, new LineIndentation(this, 
                                        indentation, false, !this.indentationMaintainer.IsLineIndentable(i), 500, this.tabSize, keepTabs));
                                }
                            }
                        }
                    }
                }

                // Recursion continues into the children whether or not this node was a comment.
                int childCount = ast.GetChildCount(node);
                for (int i = 0; i < childCount; i++)
                {
                    Indent(ast.GetChildNode(node, i));
                }
            }
        }

        public void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<Telerik.JustCode.Settings.IUserSettingsObject> overriddenSettings)
        {
        }
    }
}
