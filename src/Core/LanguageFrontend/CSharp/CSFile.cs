/*
 * Wraps one syntax tree with its text, semantic model and newline style, and maps the 1-based line
 * and column locations of the language model to offsets in that text and back. Lookups such as
 * InnerMost, All and VariableDeclarationIdentifierAt turn those offsets into syntax nodes and wrap
 * the nodes as constructs through Of. A request for a statement sequence is handled apart, by
 * finding the statements of a block that a span covers. AddedUsings is empty at construction and
 * is meant to be filled by whatever changes the file.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
using Telerik.JustCode.CommonLanguageModel;
using Location = Telerik.JustCode.CommonLanguageModel.Location;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The constructs of one C# file: its syntax tree and semantic model, positions in its text, and
    /// the constructs at a span.
    /// </summary>
    internal class CSFile
    {
        public CSFile(CSCodeModel codeModel, FileModel fileModel, SyntaxTree tree)
        {
            this.CodeModel = codeModel;
            this.FileModel = fileModel;
            this.Tree = tree;
            this.Text = tree.GetText();
            this.Content = this.Text.ToString();
            // The model comes from the code model's compilation, so this tree has to belong to
            // that compilation.
            this.Semantic = codeModel.Compilation.GetSemanticModel(tree);
            // CRLF is chosen if it appears anywhere in the file; otherwise the file uses "\n".
            this.NewLine = this.Content.Contains("\r\n") ? "\r\n" : "\n";
            this.AddedUsings = new HashSet<string>();
        }

        public CSCodeModel CodeModel { get; private set; }

        public FileModel FileModel { get; private set; }

        public SyntaxTree Tree { get; private set; }

        public SourceText Text { get; private set; }

        public string Content { get; private set; }

        public SemanticModel Semantic { get; private set; }

        public string NewLine { get; private set; }

        /// <summary>
        /// The using directives the command added to the file.
        /// </summary>
        public HashSet<string> AddedUsings { get; private set; }

        public SyntaxNode Root
        {
            get { return this.Tree.GetRoot(); }
        }

        public int Offset(Location location)
        {
            // A line before the first clamps to offset 0, and a line past the last clamps to the
            // end of the content.
            if (location.Line < 1 || location.Line > this.Text.Lines.Count)
            {
                return location.Line < 1 ? 0 : this.Content.Length;
            }

            var line = this.Text.Lines[location.Line - 1];
            return System.Math.Min(line.EndIncludingLineBreak, line.Start + location.Column - 1);
        }

        public CodeSpan Span(int start, int end)
        {
            var startPosition = this.Text.Lines.GetLinePosition(start);
            var endPosition = this.Text.Lines.GetLinePosition(end);
            // The reverse of Offset: 0-based line positions are shifted back to 1-based locations.
            return new CodeSpan(new Location(startPosition.Line + 1, startPosition.Character + 1), new Location(endPosition.Line + 1, endPosition.Character + 1));
        }

        /// <summary>
        /// The white space that starts the line of the position.
        /// </summary>
        public string Indentation(int position)
        {
            string line = this.Text.Lines.GetLineFromPosition(position).ToString();
            // Takes only the leading spaces and tabs; a line of just white space is returned
            // whole.
            return line.Substring(0, line.Length - line.TrimStart(' ', '\t').Length);
        }

        public CSConstruct Of(SyntaxNode node)
        {
            return new CSConstruct(this, node, (List<StatementSyntax>)null);
        }

        public T InnerMost<T>(CodeSpan span) where T : IConstruct
        {
            int start = this.Offset(span.StartLocation);
            // An end before the start is raised to the start, so the span is never negative.
            int end = System.Math.Max(start, this.Offset(span.EndLocation));
            // White space is trimmed from both ends so that a selection with blank edges still
            // finds the node it encloses.
            while (start < end && char.IsWhiteSpace(this.Content[start]))
            {
                start++;
            }

            while (end > start && char.IsWhiteSpace(this.Content[end - 1]))
            {
                end--;
            }

            // When nodes tie for the span, FindNode takes the innermost one.
            var node = this.Root.FindNode(TextSpan.FromBounds(start, end), false, true);
            if (typeof(T) == typeof(IStatementSequence))
            {
                return (T)(object)this.Sequence(node, start, end);
            }

            // Walks from that node outward and keeps the first one that wraps as a T; if none
            // does, the result is None.
            var construct = node.AncestorsAndSelf().Select(this.Of).FirstOrDefault(c => c.Is<T>());
            return construct == null ? CSConstructLanguage.Instance.None<T>() : construct.As<T>();
        }

        /// <summary>
        /// The statements of the innermost block around the span that it covers whole; the statement
        /// that holds it when it lies in one; none when it cuts a statement.
        /// </summary>
        private IStatementSequence Sequence(SyntaxNode node, int start, int end)
        {
            // Takes the nearest block whose braces both lie outside the span.
            var block = node.AncestorsAndSelf().OfType<BlockSyntax>().FirstOrDefault(b => b.OpenBraceToken.Span.End <= start && end <= b.CloseBraceToken.SpanStart);
            var statements = block == null ? new List<StatementSyntax>() : block.Statements.Where(s => s.Span.End > start && s.SpanStart < end).ToList();
            // The statements that overlap the span are kept only when they lie wholly inside it,
            // or when the span falls within a single statement; any other case cuts a statement
            // and gives None.
            if (statements.Count == 0 ||
                !(statements[0].SpanStart >= start && statements[statements.Count - 1].Span.End <= end) &&
                !(statements.Count == 1 && statements[0].SpanStart <= start && end <= statements[0].Span.End))
            {
                return CSConstructLanguage.Instance.None<IStatementSequence>();
            }

            return new CSConstruct(this, block, statements);
        }

        public IEnumerable<T> All<T>() where T : IConstruct
        {
            // Every node in the tree plus the file's comments, filtered to T; ToList runs the
            // query once, at the time of the call.
            return this.Root.DescendantNodesAndSelf().SelectMany(this.ConstructsOf).Concat(CSConstruct.CommentsOf(this)).Where(c => c.Is<T>()).Select(c => c.As<T>()).ToList();
        }

        /// <summary>
        /// The construct of the node, and the local variable it declares when that has no construct of its
        /// own (one of a for, foreach, using or catch, or an out variable).
        /// </summary>
        private IEnumerable<CSConstruct> ConstructsOf(SyntaxNode node)
        {
            yield return this.Of(node);
            // Declarators inside a local declaration statement are left out, since they already
            // have their own construct; other declarators, such as those of for, using or fixed,
            // are included. Only symbols that are locals give a second construct.
            var local = node is ForEachStatementSyntax || node is SingleVariableDesignationSyntax || node is CatchDeclarationSyntax ||
                node is VariableDeclaratorSyntax && !(node.Parent.Parent is LocalDeclarationStatementSyntax) ? this.Semantic.GetDeclaredSymbol(node) as ILocalSymbol : null;
            if (local != null)
            {
                yield return new CSConstruct(this, node, local);
            }
        }

        public IVariableDeclaration VariableDeclarationIdentifierAt(CodeSpan span)
        {
            int start = this.Offset(span.StartLocation);
            int end = this.Offset(span.EndLocation);
            // Only declarators of local declaration statements are matched, and the span must lie
            // within the identifier's name.
            var variable = this.Root.DescendantNodes().OfType<VariableDeclaratorSyntax>()
                .FirstOrDefault(v => v.Parent.Parent is LocalDeclarationStatementSyntax && v.Identifier.SpanStart <= start && end <= v.Identifier.Span.End);
            return variable == null ? CSConstructLanguage.Instance.None<IVariableDeclaration>() : this.Of(variable);
        }
    }
}
