using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// The files the engine knows, found by path or by the source id that analyzers are told about.
    /// Each new entry gets the file language that owns its path.
    /// </summary>
    public partial class FileSpace
    {
        private readonly Model model;
        private readonly Dictionary<FilePath, FileEntry> entries = new Dictionary<FilePath, FileEntry>();
        private readonly Dictionary<int, FileEntry> sources = new Dictionary<int, FileEntry>();
        private int lastSourceID;

        public FileSpace(Model model)
        {
            this.model = model;
        }

        public IEngineLanguageSupport LanguageSupport { get; set; }

        public IEnumerable<FileEntry> Entries
        {
            get
            {
                lock (this.entries)
                {
                    return this.entries.Values.ToList();
                }
            }
        }

        /// <summary>
        /// The entry of the path; null when the engine does not know the file.
        /// </summary>
        public FileEntry GetEntry(FilePath filePath)
        {
            lock (this.entries)
            {
                FileEntry entry;
                this.entries.TryGetValue(filePath, out entry);
                return entry;
            }
        }

        /// <summary>
        /// The entry with the source id; null when there is none (any more).
        /// </summary>
        public FileEntry GetFileOfSource(int sourceID)
        {
            lock (this.entries)
            {
                FileEntry entry;
                this.sources.TryGetValue(sourceID, out entry);
                return entry;
            }
        }

        /// <summary>
        /// The entry of the path, created when the engine did not know the file.
        /// </summary>
        public FileEntry AddEntry(FilePath filePath)
        {
            lock (this.entries)
            {
                FileEntry entry;
                if (!this.entries.TryGetValue(filePath, out entry))
                {
                    var languages = this.LanguageSupport;
                    entry = new FileEntry(this.model, filePath, ++this.lastSourceID, languages != null ? languages.GetFileLanguage(filePath) : null);
                    this.entries.Add(filePath, entry);
                    this.sources.Add(entry.SourceID, entry);
                }

                return entry;
            }
        }

        public bool RemoveEntry(FilePath filePath)
        {
            lock (this.entries)
            {
                FileEntry entry;
                if (!this.entries.TryGetValue(filePath, out entry))
                {
                    return false;
                }

                this.entries.Remove(filePath);
                this.sources.Remove(entry.SourceID);
                return true;
            }
        }
    }
}
