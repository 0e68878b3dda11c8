using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// A file language known by its name and by the file extensions (".cs") or whole file names
    /// ("web.config") it owns. A language whose parser is not there yet parses a file into no trees.
    /// </summary>
    public abstract class FileLanguage : IFileLanguage
    {
        private readonly string name;
        private readonly string[] fileExtensions;

        protected FileLanguage(Model model, string name, params string[] fileExtensions)
        {
            this.Model = model;
            this.name = name;
            this.fileExtensions = fileExtensions;
        }

        /// <summary>
        /// The model the language parses for; null for languages that only describe files.
        /// </summary>
        protected Model Model { get; private set; }

        public IEnumerable<string> FileExtensions
        {
            get { return this.fileExtensions; }
        }

        public string GetNameString()
        {
            return this.name;
        }

        public bool OwnsFile(FilePath filePath)
        {
            if (string.IsNullOrEmpty(filePath.Path))
            {
                return false;
            }

            string fileName = Path.GetFileName(filePath.Path);
            return this.fileExtensions.Any(owned => owned.StartsWith(".", StringComparison.Ordinal)
                ? fileName.EndsWith(owned, StringComparison.OrdinalIgnoreCase)
                : string.Equals(fileName, owned, StringComparison.OrdinalIgnoreCase));
        }

        public virtual List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return new List<SyntaxTree>();
        }

        public override string ToString()
        {
            return this.name;
        }
    }
}
