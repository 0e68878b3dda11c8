using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A file as a command sees it: its entry with its text and trees, and what the command does to it
    /// in the editor. Changes and selections are kept in order in the command's solution model, which
    /// hands them to the IDE when the command ends; the file's text here stays as the command found it.
    /// </summary>
    public partial class FileModel
    {
        private readonly SolutionModel solutionModel;
        private readonly FileEntry file;

        public FileModel(SolutionModel solutionModel, FileEntry file)
        {
            this.solutionModel = solutionModel;
            this.file = file;
        }

        public FileEntry File()
        {
            return this.file;
        }

        /// <summary>
        /// The span of the smallest construct or token of the file's code that holds the span and is
        /// larger than it; the span itself when there is none.
        /// </summary>
        public CodeSpan ExpandSelection(CodeSpan span)
        {
            var tree = this.file.Model.trees.GetAnalyzableSyntaxTreeAt(this.file, span.StartLocation);
            if (tree == null || !Encloses(tree.GetCodeSpan(tree.GetRootNode()), span))
            {
                return span;
            }

            Node node = tree.GetRootNode();
            for (Node inner = node; inner != Node.None; )
            {
                node = inner;
                inner = Node.None;
                foreach (var child in tree.GetChildNodes(node))
                {
                    if (!tree.IsSyntheticNode(child) && Encloses(tree.GetCodeSpan(child), span))
                    {
                        inner = child;
                        break;
                    }
                }
            }

            return tree.GetCodeSpan(node);
        }

        public void Select(CodeSpan span)
        {
            this.solutionModel.AddModification(new SelectModification(this.file.GetFilePath(), span));
        }

        public void SetCaretAt(Location location)
        {
            this.Select(location.AsSpan());
        }

        /// <summary>
        /// Replaces the text of the span (an empty span inserts) as it is, without formatting it.
        /// </summary>
        public void ReplaceTextually(CodeSpan span, string text)
        {
            this.solutionModel.AddModification(new ReplaceTextRegionModification(this.file.GetFilePath(), span, text, false));
        }

        private static bool Encloses(CodeSpan outer, CodeSpan span)
        {
            return outer.Contains(span) && outer != span;
        }
    }
}
