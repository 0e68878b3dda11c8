/*
 * Two MEF-exported formatters for Visual Basic, one for comments and one for preprocessor lines,
 * only assign indentation and never rewrite text. Each reads the VB indent size, tab size and
 * keep-tabs options from the imported Model once its imports are satisfied. FormatAndIndent stores
 * the caller's spans, runs the empty Format, then Indent walks the syntax tree from its root.
 * Nodes with syntax tag 1 that overlap a span get a LineIndentation keyed by their start line. The
 * comment formatter also requires such a node to start in column 1.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.VB
{
    /// <summary>
    /// Registered as an IFormatter export, so the composition container can discover it alongside
    /// other formatters.
    /// </summary>
    [Export(typeof(IFormatter))]
    public class VBCommentCodeFormatter : IFormatter, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Reused across calls: Indent clears and refills this one instance, so a map returned
        /// earlier is emptied by the next Indent.
        /// </summary>
        private readonly HashtableOfInt<LineIndentation> indentations = new HashtableOfInt<LineIndentation>();
        /// <summary>
        /// Starts empty, so calling Indent before FormatAndIndent finds no overlapping span and
        /// records nothing.
        /// </summary>
        private List<CodeSpan> spans = new List<CodeSpan>();

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; set; }

        public void OnImportsSatisfied()
        {
            // Without a Model the three option properties keep their defaults of 0, 0 and false,
            // and those reach every LineIndentation built.
            if (this.Model != null)
            {
                VSFormatterOptions vsFormatterOptions = this.Model.optionscallback.GetVSFormatterOptions();

                this.IndentationSize = vsFormatterOptions.VisualBasicIndentSize;
                this.TabSize = vsFormatterOptions.VisualBasicTabSize;
                this.KeepTabs = vsFormatterOptions.VisualBasicKeepTabs;
            }
        }

        public HashtableOfInt<LineIndentation> FormatAndIndent(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer,
            HashtableOfInt<LineIndentation> indentations,
            List<CodeSpan> spans,
            List<IUserSettingsObject> overriddenSettings)
        {
            // Spans must be stored before Indent runs, because InIndentationArea filters nodes
            // against them.
            this.spans = spans;
            this.Format(ast, maintainer);
            return this.Indent(ast, maintainer);
        }

        private SyntaxTree ast;
        
        internal int IndentationSize { get; private set; }
        internal int TabSize { get; private set; }
        internal bool KeepTabs { get; private set; }

        private FormatModificationsMaintainer maintainer;

        public System.Collections.Generic.IEnumerable<string> SupportedLanguages
        {
            get
            {
                yield return "VisualBasic.Net Comments";
            }
        }

        /// <summary>
        /// Resets the ast and maintainer fields that the recursive helpers read, so it must run
        /// before any of them.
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
            // NO FFormatting!!!
        }
        
        public IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            return null;
        }

        /// <summary>
        /// Depth-first walk: a node that fails InIndentationArea is skipped together with its whole
        /// subtree, even if a descendant lies inside a span.
        /// </summary>
        private void GetIndentations(Node node)
        {
            if (!this.InIndentationArea(node))
            {
                return;
            }

            // Only tag-1 nodes that begin in the first column get an entry; a tag-1 node starting
            // further right is passed over but its children are still visited.
            if (
                (this.ast.GetSyntaxTag(node) == 1) && 
                (maintainer.GetStartColumn(ast, node) == 1)
                )
            {
                int line = maintainer.GetStartLine(ast, node);
                this.indentations.Put(
                    line,
                    new Common.LineIndentation(
                        this,
                        0,
                        false,
                        true,
                        0,
                        this.TabSize,
                        this.KeepTabs));
            }

            // Children are visited in index order, so when two nodes share a start line the later
            // Put is the one made last.
            for (int i = 0; i < this.ast.GetChildCount(node); i++)
            {
                this.GetIndentations(this.ast.GetChildNode(node, i));
            }
        }

        /// <summary>
        /// A node qualifies if it is real, not synthetic, and overlaps at least one span; an empty
        /// span list rejects every node.
        /// </summary>
        private bool InIndentationArea(Node node)
        {
            if (node == CommonLanguageModel.Core.Node.None)
            {
                return false;
            }

            if (this.ast.IsSyntheticNode(node))
            {
                return false;
            }

            Location nodeStartLocation = this.maintainer.GetStartLocation(this.ast, node);
            Location nodeEndLocation = this.maintainer.GetEndLocation(this.ast, node);

            return this.spans.Any(span => span.EndLine >= nodeStartLocation.Line && (span.StartLocation < nodeEndLocation || nodeEndLocation.Line == 0));
        }

        /// <summary>
        /// Does nothing, so reordering leaves the tree untouched.
        /// </summary>
        public void Reorder(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer,
            List<CodeSpan> spans,
            List<IUserSettingsObject> overriddenSettings)
        {
        }
    }

    /// <summary>
    /// Same structure as the comment formatter, but it answers for the preprocessor language name
    /// and drops the column check.
    /// </summary>
    [Export(typeof(IFormatter))]
    public class VBPreprocessorCodeFormatter : IFormatter, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Cleared and refilled by every Indent call, so callers holding an earlier result see it
        /// emptied.
        /// </summary>
        private readonly HashtableOfInt<LineIndentation> indentations = new HashtableOfInt<LineIndentation>();
        private List<CodeSpan> spans = new List<CodeSpan>();

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; set; }

        /// <summary>
        /// Options are read again each time the container satisfies imports, including after a
        /// recomposed Model.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (this.Model != null)
            {
                VSFormatterOptions vsFormatterOptions = this.Model.optionscallback.GetVSFormatterOptions();

                this.IndentationSize = vsFormatterOptions.VisualBasicIndentSize;
                this.TabSize = vsFormatterOptions.VisualBasicTabSize;
                this.KeepTabs = vsFormatterOptions.VisualBasicKeepTabs;
            }
        }

        public HashtableOfInt<LineIndentation> FormatAndIndent(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer,
            HashtableOfInt<LineIndentation> indentations,
            List<CodeSpan> spans,
            List<IUserSettingsObject> overriddenSettings)
        {
            this.spans = spans;
            this.Format(ast, maintainer);
            return this.Indent(ast, maintainer);
        }

        private SyntaxTree ast;

        internal int IndentationSize { get; private set; }
        internal int TabSize { get; private set; }
        internal bool KeepTabs { get; private set; }

        private FormatModificationsMaintainer maintainer;

        public System.Collections.Generic.IEnumerable<string> SupportedLanguages
        {
            get
            {
                yield return "VisualBasic.Net Preprocessor";
            }
        }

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
            // NO FFormatting!!!
        }

        /// <summary>
        /// Returns null, so this formatter learns no settings from existing code.
        /// </summary>
        public IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            return null;
        }
        
        private void GetIndentations(Node node)
        {
            if (!this.InIndentationArea(node))
            {
                return;
            }

            // The start line is looked up for every node inside the area, though only tag-1 nodes
            // use it.
            int line = maintainer.GetStartLine(ast, node);
            // Any tag-1 node overlapping a span is recorded regardless of its starting column.
            if (this.ast.GetSyntaxTag(node) == 1)
            {
                this.indentations.Put(
                    line,
                    new Common.LineIndentation(
                        this,
                        0,
                        false,
                        true,
                        0,
                        this.TabSize,
                        this.KeepTabs));
            }

            for (int i = 0; i < this.ast.GetChildCount(node); i++)
            {
                this.GetIndentations(this.ast.GetChildNode(node, i));
            }
        }

        private bool InIndentationArea(CommonLanguageModel.Core.Node node)
        {
            if (node == CommonLanguageModel.Core.Node.None)
            {
                return false;
            }

            if (this.ast.IsSyntheticNode(node))
            {
                return false;
            }

            Location nodeStartLocation = this.maintainer.GetStartLocation(this.ast, node);
            Location nodeEndLocation = this.maintainer.GetEndLocation(this.ast, node);

            return this.spans.Any(span => span.EndLine >= nodeStartLocation.Line && (span.StartLocation < nodeEndLocation || nodeEndLocation.Line == 0));
        }

        /// <summary>
        /// Empty, so preprocessor lines are never reordered.
        /// </summary>
        public void Reorder(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer,
            List<CodeSpan> spans,
            List<IUserSettingsObject> overriddenSettings)
        {
        }
    }
}
