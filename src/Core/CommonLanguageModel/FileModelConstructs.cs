using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The file's constructs, as its language's construct model gives them (C# only), and the changes
    /// that the constructs make to the file's text.
    /// </summary>
    public partial class FileModel
    {
        private readonly string assemblyName;
        private TextEdits edits;
        private TextEdits recording;

        /// <summary>
        /// A file of a compiled assembly, which has no entry.
        /// </summary>
        internal FileModel(SolutionModel solutionModel, string assemblyName)
            : this(solutionModel, (Core.FileEntry)null)
        {
            this.assemblyName = assemblyName;
        }

        public SolutionModel SolutionModel
        {
            get { return this.solutionModel; }
        }

        /// <summary>
        /// The name of the assembly the file belongs to: its project's name for a file of the solution.
        /// </summary>
        public string AssemblyName
        {
            get { return this.assemblyName ?? this.file.GetFilePath().ProjectName ?? string.Empty; }
        }

        /// <summary>
        /// The settings in force for the file.
        /// </summary>
        public T InnerMost<T>(CodeSpan span) where T : IConstruct
        {
            var constructs = CSCodeModel.For(this.solutionModel).File(this);
            return constructs == null ? CSConstructLanguage.Instance.None<T>() : constructs.InnerMost<T>(span);
        }

        /// <summary>
        /// The constructs of type T of the file, in the order of the code.
        /// </summary>
        public IEnumerable<T> All<T>() where T : IConstruct
        {
            var constructs = CSCodeModel.For(this.solutionModel).File(this);
            return constructs == null ? new T[0] : constructs.All<T>();
        }

        /// <summary>
        /// The local variable whose name in its declaration holds the span.
        /// </summary>
        public IVariableDeclaration VariableDeclarationIdentifierAt(CodeSpan span)
        {
            var constructs = CSCodeModel.For(this.solutionModel).File(this);
            return constructs == null ? CSConstructLanguage.Instance.None<IVariableDeclaration>() : constructs.VariableDeclarationIdentifierAt(span);
        }

        /// <summary>
        /// Runs the change on constructs of the file without changing the file, and gives a copy of the
        /// construct it returns, with the text that the change would have given it.
        /// </summary>
        public T CreateModifiedTextualCopy<T>(Func<T> change) where T : IConstruct
        {
            var saved = this.recording;
            this.recording = new TextEdits(this.file.Content);
            try
            {
                var construct = (CSConstruct)(object)change();
                int start = this.recording.Map(construct.Start, false);
                return (T)(object)construct.CopyWithText(this.recording.Text.Substring(start, this.recording.Map(construct.End, true) - start));
            }
            finally
            {
                this.recording = saved;
            }
        }

        /// <summary>
        /// Whether the changes go to a textual copy of a construct (CreateModifiedTextualCopy), which ends at its end.
        /// </summary>
        internal bool IsMakingTextualCopy
        {
            get { return this.recording != null; }
        }

        /// <summary>
        /// Replaces the text between the positions of the file's text as the command found it.
        /// </summary>
        internal void Edit(int start, int end, string text, bool append)
        {
            if (this.recording != null)
            {
                this.recording.Replace(start, end, text, append);
                return;
            }

            if (this.edits == null)
            {
                this.edits = new TextEdits(this.file.Content);
            }

            this.ReplaceTextually(this.edits.Replace(start, end, text, append), text);
        }
    }
}
