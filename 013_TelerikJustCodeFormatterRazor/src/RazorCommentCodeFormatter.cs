/*
 * A MEF-exported IFormatter that reports no supported languages and leaves the code unchanged.
 * FormatAndIndent stores the spans, calls Format and then Indent. Indent clears the shared
 * indentation table and calls GetIndentations on the root, which adds no entries, so the returned
 * table is empty. Learn returns null, and Reorder makes no modifications.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Razor
{
    [Export(typeof(IFormatter))]
    public class RazorCommentCodeFormatter : IFormatter
    {
        /// <summary>
        /// The table returned here is the instance field itself, not a copy. The next Indent call
        /// clears it, including for a caller still holding it.
        /// </summary>
        public HashtableOfInt<LineIndentation> FormatAndIndent(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, HashtableOfInt<LineIndentation> indentations, List<CommonLanguageModel.CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            this.spans = spans;
            this.Format(ast, maintainer);
            return this.Indent(ast, maintainer);
        }

        /// <summary>
        /// An empty sequence, because the iterator yields nothing.
        /// </summary>
        public IEnumerable<string> SupportedLanguages
        {
            get
            {
                yield break;
            }
        }

        /// <summary>
        /// A single table reused across calls; Indent clears it before each walk.
        /// </summary>
        private readonly HashtableOfInt<LineIndentation> indentations = new HashtableOfInt<LineIndentation>();

        private SyntaxTree ast;
        private FormatModificationsMaintainer maintainer;
        private List<CommonLanguageModel.CodeSpan> spans = new List<CommonLanguageModel.CodeSpan>();

        /// <summary>
        /// The ast and maintainer fields are set before the walk so that GetIndentations can read
        /// them from the instance.
        /// </summary>
        public virtual HashtableOfInt<LineIndentation> Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.maintainer = maintainer;
            this.ast = ast;
            this.indentations.Clear();
            GetIndentations(ast.GetRootNode());

            return this.indentations;
        }

        public void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {

        }

        /// <summary>
        /// Returns null, meaning no settings are learned from the tree.
        /// </summary>
        public IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            return null;
        }

        private void GetIndentations(Node node)
        {
        }

        public void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CommonLanguageModel.CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {

        }
    }
}
