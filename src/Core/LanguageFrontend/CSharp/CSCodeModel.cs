using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The semantic model of the C# files the engine knows, for one command: one compilation of all of
    /// them (each with its current text) against the framework's assemblies.
    /// </summary>
    internal class CSCodeModel
    {
        private readonly SolutionModel solutionModel;
        private readonly Dictionary<SyntaxTree, CSFile> files = new Dictionary<SyntaxTree, CSFile>();
        private readonly Dictionary<FilePath, SyntaxTree> trees = new Dictionary<FilePath, SyntaxTree>();
        private readonly Dictionary<SyntaxTree, Telerik.JustCode.CommonLanguageModel.Core.FileEntry> entries = new Dictionary<SyntaxTree, Telerik.JustCode.CommonLanguageModel.Core.FileEntry>();

        private CSCodeModel(SolutionModel solutionModel)
        {
            this.solutionModel = solutionModel;
            // each path once: an open file that the IDE registered with its project before the folder scan's copy
            var paths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in solutionModel.Model.filespace.Entries.Where(e => e.Language is CSFileLanguage).OrderBy(e => string.IsNullOrEmpty(e.GetFilePath().ProjectFullName)))
            {
                string path = entry.GetFilePath().Path;
                if (!paths.Add(path))
                {
                    continue;
                }

                string text = entry.Version >= 0 ? entry.Content : (System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : string.Empty);
                var tree = CSharpSyntaxTree.ParseText(text, path: path);
                this.trees[entry.GetFilePath()] = tree;
                this.entries[tree] = entry;
            }

            this.Compilation = CSharpCompilation.Create("Solution", this.trees.Values, CSLanguage.References, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        }

        public CSharpCompilation Compilation { get; private set; }

        public static CSCodeModel For(SolutionModel solutionModel)
        {
            return solutionModel.CSCodeModel ?? (solutionModel.CSCodeModel = new CSCodeModel(solutionModel));
        }

        /// <summary>
        /// The constructs of the file; null when it is no C# file. The first file model asked for a
        /// file is the one its constructs change.
        /// </summary>
        public CSFile File(FileModel fileModel)
        {
            SyntaxTree tree;
            if (fileModel.File() == null || !this.trees.TryGetValue(fileModel.File().GetFilePath(), out tree))
            {
                return null;
            }

            CSFile file;
            if (!this.files.TryGetValue(tree, out file))
            {
                file = new CSFile(this, fileModel, tree);
                this.files.Add(tree, file);
            }

            return file;
        }

        /// <summary>
        /// The constructs of the file of the tree; null when the tree is of none of the files.
        /// </summary>
        public CSFile FileOf(SyntaxTree tree)
        {
            CSFile file = null;
            Telerik.JustCode.CommonLanguageModel.Core.FileEntry entry;
            if (tree == null || this.files.TryGetValue(tree, out file) || !this.entries.TryGetValue(tree, out entry))
            {
                return file;
            }

            return this.File(new FileModel(this.solutionModel, entry));
        }

        /// <summary>
        /// The file model of the assembly a compiled symbol comes from.
        /// </summary>
        public FileModel AssemblyFileModel(IAssemblySymbol assembly)
        {
            return new FileModel(this.solutionModel, assembly == null ? string.Empty : assembly.Name);
        }
    }
}
