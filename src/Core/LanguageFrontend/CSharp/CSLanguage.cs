/*
 * Answers the language name and semantic questions for C# code trees by compiling every C# file
 * entry of the file's model into one compilation, cached under a lock. GetSemanticContext keys
 * that cache on each entry's path, version and hash code, so the compilation is rebuilt only when
 * the key changes. GetRootClasstype reads System.Object through the resulting context.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The language of the code tree of a C# file. Its type system compiles the current texts of the
    /// engine's C# files together, against the framework's core assemblies.
    /// </summary>
    public class CSLanguage : ILanguage, ITypeSystem
    {
        /// <summary>
        /// The framework assemblies the engine compiles C# against: mscorlib, System and System.Core.
        /// </summary>
        internal static readonly MetadataReference[] References = new[] { typeof(object), typeof(System.Uri), typeof(Enumerable) }
            .Select(type => (MetadataReference)MetadataReference.CreateFromFile(type.Assembly.Location)).ToArray();

        private readonly object sync = new object();
        /// <summary>
        /// Key of the cached compilation; it is null until the first build, so the first call
        /// always compiles.
        /// </summary>
        private string compiledVersions;
        private SemanticContext compiled;

        public string GetNameString()
        {
            return Telerik.JustCode.CommonLanguageModel.LanguageNames.CSharp;
        }

        public Classtype GetRootClasstype(FileEntry file)
        {
            var context = this.GetSemanticContext(file);
            return (Classtype)context.GetType(context.Compilation.GetSpecialType(SpecialType.System_Object));
        }

        public SemanticContext GetSemanticContext(FileEntry file)
        {
            // Every other C# entry of the filespace, with the requested file added last, so the
            // file is compiled even when it is not in the filespace and only once when it is.
            var files = file.Model.filespace.Entries.Where(entry => entry.Language is CSFileLanguage && entry.GetFilePath() != file.GetFilePath()).ToList();
            files.Add(file);
            // With two entries the key reads 'p1@3#h1|p2@5#h2': path, version and hash code for
            // each. A changed version, hash code or set of files gives a new key and a rebuild.
            string versions = string.Join("|", files.Select(entry => entry.GetFilePath() + "@" + entry.Version + "#" + entry.GetHashCode()));
            lock (this.sync)
            {
                if (versions != this.compiledVersions)
                {
                    var trees = new Dictionary<Microsoft.CodeAnalysis.SyntaxTree, FileEntry>();
                    foreach (var entry in files)
                    {
                        trees[CSharpSyntaxTree.ParseText(entry.Content, path: entry.GetFilePath().Path)] = entry;
                    }

                    var compilation = CSharpCompilation.Create("Analysis", trees.Keys, References, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
                    this.compiled = new SemanticContext(compilation, this, trees);
                    this.compiledVersions = versions;
                }

                return this.compiled;
            }
        }
    }
}
