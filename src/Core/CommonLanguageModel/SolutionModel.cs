using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Util;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// What a command sees of the solution the engine analyzes: the model, the data the command was
    /// asked with, the result it hands back, and the auto-format of the text it changes.
    /// </summary>
    public class SolutionModel
    {
        readonly IEnumerable<IEngineModule> modules;
        int withoutAutoFormat;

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
