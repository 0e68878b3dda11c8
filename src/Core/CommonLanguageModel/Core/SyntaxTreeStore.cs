using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// Parses files into their syntax trees through the file language that owns them. The trees of a
    /// file's current version are kept until the file changes or the engine shrinks; trees parsed from
    /// other text are the caller's. Callers release every tree they got when they are done with it.
    /// </summary>
    public class SyntaxTreeStore
    {
        class CachedTrees
        {
            public long Version;
            public List<SyntaxTree> Trees;
        }

        private readonly Model model;
        private readonly Dictionary<FileEntry, CachedTrees> cache = new Dictionary<FileEntry, CachedTrees>();
        private readonly Dictionary<SyntaxTree, int> uses = new Dictionary<SyntaxTree, int>();

        public SyntaxTreeStore(Model model)
        {
            this.model = model;
        }

        /// <summary>
        /// The trees of the file's current content.
        /// </summary>
        public List<SyntaxTree> GetSyntaxTrees(FileEntry file)
        {
            return this.GetSyntaxTrees(file, null, null, false);
        }

        /// <summary>
        /// The trees of the content (the file's own content when null) parsed as the named file
        /// language (the file's own language when empty). The file's own content is parsed again when
        /// reparse is set or the file changed since it was last parsed.
        /// </summary>
        public List<SyntaxTree> GetSyntaxTrees(FileEntry file, string content, string contentFileLanguage, bool reparse)
        {
            IFileLanguage language = file.Language;
            if (!string.IsNullOrEmpty(contentFileLanguage) && this.model.filespace.LanguageSupport != null)
            {
                language = this.model.filespace.LanguageSupport.GetFileLanguageByName(contentFileLanguage) ?? language;
            }

            if (language == null)
            {
                return new List<SyntaxTree>();
            }

            List<SyntaxTree> trees;
            lock (this.cache)
            {
                CachedTrees cached;
                if (content == null && language == file.Language)
                {
                    if (reparse || !this.cache.TryGetValue(file, out cached) || cached.Version != file.Version)
                    {
                        cached = new CachedTrees { Version = file.Version, Trees = language.Parse(file, file.Content) };
                        this.cache[file] = cached;
                    }

                    trees = new List<SyntaxTree>(cached.Trees);
                }
                else
                {
                    var snapshot = new FileEntry(this.model, file.GetFilePath(), file.SourceID, language);
                    snapshot.SetContent(content ?? file.Content, file.Version);
                    trees = language.Parse(snapshot, snapshot.Content);
                }

                foreach (var tree in trees)
                {
                    int count;
                    this.uses.TryGetValue(tree, out count);
                    this.uses[tree] = count + 1;
                }
            }

            return trees;
        }

        /// <summary>
        /// The tree of the file's current content that holds the code at the location: the first of
        /// its trees that covers it, a file language giving its code trees before the trees of its
        /// comments and preprocessor lines. It stays the file's tree until the file changes and is not
        /// released by the caller. Null when no tree covers the location.
        /// </summary>
        public SyntaxTree GetAnalyzableSyntaxTreeAt(FileEntry file, Location location)
        {
            SyntaxTree found = null;
            foreach (var tree in this.GetSyntaxTrees(file))
            {
                if (found == null && tree.GetCodeSpan(tree.GetRootNode()).Contains(location))
                {
                    found = tree;
                }

                this.ReleaseSyntaxTree(tree);
            }

            return found;
        }

        public void ReleaseSyntaxTree(SyntaxTree tree)
        {
            lock (this.cache)
            {
                int count;
                if (this.uses.TryGetValue(tree, out count))
                {
                    if (count > 1)
                    {
                        this.uses[tree] = count - 1;
                    }
                    else
                    {
                        this.uses.Remove(tree);
                    }
                }
            }
        }

        /// <summary>
        /// Forgets the trees of the file, as when it was removed.
        /// </summary>
        public void Invalidate(FileEntry file)
        {
            lock (this.cache)
            {
                this.cache.Remove(file);
            }
        }

        /// <summary>
        /// Forgets the kept trees that nobody holds.
        /// </summary>
        public void Shrink()
        {
            lock (this.cache)
            {
                var unused = new List<FileEntry>();
                foreach (var pair in this.cache)
                {
                    if (!pair.Value.Trees.Exists(tree => this.uses.ContainsKey(tree)))
                    {
                        unused.Add(pair.Key);
                    }
                }

                foreach (var file in unused)
                {
                    this.cache.Remove(file);
                }
            }
        }
    }
}
