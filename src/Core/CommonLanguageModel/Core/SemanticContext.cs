/*
 * Pairs each compiled tree with its file entry in both directions, gives out one semantic model
 * per tree, and converts between compiled text offsets and the model's line-and-column spans.
 * Symbols found through those models are wrapped into entity objects that each keep this context,
 * so later questions about them reach the same compilation and model cache.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// The compiled view of the files of one language that the entities (classtypes, members,
    /// namespaces) are read from: a compilation of the files' current texts, each of its trees
    /// belonging to a file entry. Positions are turned into the model's 1-based lines and columns.
    /// </summary>
    public class SemanticContext
    {
        private readonly Dictionary<Microsoft.CodeAnalysis.SyntaxTree, FileEntry> files;
        /// <summary>
        /// Filled lazily by GetModel, one semantic model per tree, reused for every later lookup on
        /// that tree.
        /// </summary>
        private readonly Dictionary<Microsoft.CodeAnalysis.SyntaxTree, SemanticModel> models = new Dictionary<Microsoft.CodeAnalysis.SyntaxTree, SemanticModel>();

        public SemanticContext(Compilation compilation, ILanguage language, Dictionary<Microsoft.CodeAnalysis.SyntaxTree, FileEntry> files)
        {
            this.Compilation = compilation;
            this.Language = language;
            this.files = files;
        }

        public Compilation Compilation { get; private set; }

        public ILanguage Language { get; private set; }

        public Microsoft.CodeAnalysis.SyntaxTree GetTree(FileEntry file)
        {
            // Linear scan of the map's values; null when the file has no tree in this compilation.
            return this.files.Where(pair => pair.Value == file).Select(pair => pair.Key).FirstOrDefault();
        }

        public FileEntry GetFile(Microsoft.CodeAnalysis.SyntaxTree tree)
        {
            FileEntry file;
            return tree != null && this.files.TryGetValue(tree, out file) ? file : null;
        }

        public SemanticModel GetModel(Microsoft.CodeAnalysis.SyntaxTree tree)
        {
            SemanticModel model;
            if (!this.models.TryGetValue(tree, out model))
            {
                model = this.Compilation.GetSemanticModel(tree);
                this.models[tree] = model;
            }

            return model;
        }

        public CodeSpan GetCodeSpan(Microsoft.CodeAnalysis.SyntaxTree tree, TextSpan span)
        {
            var lines = tree.GetLineSpan(span);
            return new CodeSpan(lines.StartLinePosition.Line + 1, lines.StartLinePosition.Character + 1, lines.EndLinePosition.Line + 1, lines.EndLinePosition.Character + 1);
        }

        public int GetPosition(Microsoft.CodeAnalysis.SyntaxTree tree, Location location)
        {
            var lines = tree.GetText().Lines;
            int line = System.Math.Min(System.Math.Max(location.Line - 1, 0), lines.Count - 1);
            return System.Math.Min(lines[line].Start + location.Column - 1, lines[line].End);
        }

        /// <summary>
        /// The entity of the symbol: a classtype, a parameterized or array type, a member or a namespace.
        /// </summary>
        public Entity GetEntity(ISymbol symbol)
        {
            if (symbol == null)
            {
                return null;
            }

            var type = symbol as ITypeSymbol;
            if (type != null)
            {
                return this.GetType(type);
            }

            var ns = symbol as INamespaceSymbol;
            if (ns != null)
            {
                return new Namespace(ns, this);
            }

            return new Member(symbol, this);
        }

        public TypeEntity GetType(ITypeSymbol type)
        {
            var array = type as IArrayTypeSymbol;
            if (array != null)
            {
                return new Arraytype(array, this);
            }

            var named = type as INamedTypeSymbol;
            // A constructed generic such as List<int> is not its own definition; List<T> itself
            // falls through to Classtype.
            if (named != null && named.IsGenericType && !named.IsDefinition)
            {
                return new Parameterizedtype(named, this);
            }

            if (named != null)
            {
                return new Classtype(named, this);
            }

            // Reached by type symbols that are neither arrays nor named types, such as type
            // parameters.
            return new TypeEntity(type, this);
        }
    }
}
