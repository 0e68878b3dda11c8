/*
 * Runs a format request as an engine command. CanExecute checks the request's data. Execute picks
 * the file language by its name, formats the whole text through the solution model's auto-format
 * and, on success, stores the formatted text as the command result.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Formatter
{
    /// <summary>
    /// Formats a whole text as the language its data names and answers the formatted text; null when
    /// no file language has that name.
    /// </summary>
    [Export(typeof(IEngineModule))]
    public class FormatCommand : CommandModuleBase
    {
        public const string Identifier = "Format";

        public override string CommandIdentifier
        {
            get { return Identifier; }
        }

        public override string Text
        {
            get { return "Format"; }
        }

        public override bool CanExecute(SolutionModel solutionModel, SelectionContext context)
        {
            // Execute casts CommandData and reads LanguageSupport without checks, so it relies on
            // this test passing first.
            var data = solutionModel.CommandData as FormatData;
            return data != null && data.Text != null && solutionModel.Model.filespace.LanguageSupport != null;
        }

        public override void Execute(SolutionModel solutionModel, SelectionContext context)
        {
            var data = (FormatData)solutionModel.CommandData;
            var model = solutionModel.Model;
            var language = model.filespace.LanguageSupport.GetFileLanguageByName(data.Language);
            // An unknown language name leaves CommandResult as it was.
            if (language == null)
            {
                return;
            }

            var file = new FileEntry(model, new FilePath(data.Language), 0, language);
            string content = data.Text;
            // The text goes in by reference and comes back formatted, and a false return leaves
            // CommandResult unset.
            if (solutionModel.AutoFormat(file, new[] { CodeSpan.Full }, ref content, data.Language, data.Settings))
            {
                solutionModel.CommandResult = content;
            }
        }
    }
}
