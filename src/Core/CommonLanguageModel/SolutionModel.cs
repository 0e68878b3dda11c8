using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.CommonLanguageModel.Util;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// What a command sees of the solution the engine analyzes: the model, the data the command was
    /// asked with, the file of the editor selection, the result it hands back, the changes it makes to
    /// files, and the auto-format of the text it changes.
    /// </summary>
    public partial class SolutionModel
    {
        private readonly IEnumerable<IEngineModule> modules;
        private readonly List<IModification> modifications = new List<IModification>();
        private int withoutAutoFormat;

        public SolutionModel(Model model)
            : this(model, Enumerable.Empty<IEngineModule>())
        {
        }

        public SolutionModel(Model model, IEnumerable<IEngineModule> modules)
        {
            this.Model = model;
            this.modules = modules;
        }

        public Model Model { get; private set; }

        /// <summary>
        /// The data the command was performed with; null when it was given none.
        /// </summary>
        public IEngineData CommandData { get; set; }

        /// <summary>
        /// What the command answers to the one who waits for it.
        /// </summary>
        public object CommandResult { get; set; }

        /// <summary>
        /// The files of the solution (the others are open in an editor only); none when not set.
        /// </summary>
        public ICollection<FilePath> ProjectFiles { get; set; }

        /// <summary>
        /// True when the context is a selection in an editor of a file that the engine knows and a
        /// file language owns; the span comes with its start before its end.
        /// </summary>
        public bool IsEditorSelection(SelectionContext context, out FileModel file, out CodeSpan span)
        {
            FilePath filePath;
            file = null;
            if (context == null || !context.IsEditorSelection(out filePath, out span))
            {
                span = CodeSpan.None;
                return false;
            }

            var entry = this.Model.filespace.GetEntry(filePath);
            if (entry == null || entry.Language == null)
            {
                return false;
            }

            file = new FileModel(this, entry);
            return true;
        }

        /// <summary>
        /// IsEditorSelection, of a file of a project (its path names the project) or of the solution.
        /// </summary>
        public bool IsProjectFileEditorSelection(SelectionContext context, out FileModel file, out CodeSpan span)
        {
            if (this.IsEditorSelection(context, out file, out span) &&
                (!string.IsNullOrEmpty(file.File().GetFilePath().ProjectFullName) || this.ProjectFiles != null && this.ProjectFiles.Contains(file.File().GetFilePath())))
            {
                return true;
            }

            file = null;
            return false;
        }

        /// <summary>
        /// Keeps a change the command makes to a file, after the ones it made before.
        /// </summary>
        public void AddModification(IModification modification)
        {
            this.modifications.Add(modification);
        }

        /// <summary>
        /// Sends the changes the command made to the user interface, in the order it made them; nothing
        /// when it made none.
        /// </summary>
        public void SendModifications()
        {
            if (this.modifications.Count > 0)
            {
                this.Model.userinterface.SendUserData(new ModificationsData(new List<IModification>(this.modifications), new List<string>()));
                this.modifications.Clear();
            }
        }

        /// <summary>
        /// Runs the action with the auto-format of changed text turned off.
        /// </summary>
        public void DoWithoutAutoFormat(Action action)
        {
            this.withoutAutoFormat++;
            try
            {
                action();
            }
            finally
            {
                this.withoutAutoFormat--;
            }
        }

        /// <summary>
        /// Formats the spans of the content (the file's own content when null) by the engine's
        /// auto-format module; false, and the content untouched, inside DoWithoutAutoFormat or when the
        /// engine has no such module.
        /// </summary>
        public bool AutoFormat(FileEntry file, IEnumerable<CodeSpan> spans, ref string content, string contentFileLanguage, FormatterSettingsData settings)
        {
            var formatter = this.modules.OfType<IAutoFormatModule>().FirstOrDefault();
            if (this.withoutAutoFormat > 0 || formatter == null)
            {
                return false;
            }

            IList<string> lines;
            formatter.AutoFormat(this.Model, file.GetFilePath(), file, spans, ref content, contentFileLanguage, out lines, new MarkMaintainer(), settings);
            return true;
        }
    }
}
