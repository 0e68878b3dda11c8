/*
 * Formats a file and learns code style by handing each syntax tree to the imported formatter
 * registered for that tree's language. AutoFormat stores the model and merges more than ten spans
 * into one covering span. ComputeFormatModifications then runs a reorder pass that may rewrite the
 * content, re-parses the result, and asks each formatter to format it and collect per-line
 * indentation. It then applies those indents and keeps a caret on a blank line aligned. Learn
 * parses the file and sends any options a formatter infers to the user interface. Model must be
 * set before any pass, because every pass reads trees from it and releases them when done.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter
{
    [Export(typeof(IEngineModule))]
    public class Formatter : RefactoringBase, IAutoFormatModule
    {
        /// <summary>
        /// Filled by MEF with every exported IFormatter and read once, when LanguageFormatters is
        /// first built.
        /// </summary>
        [ImportMany(typeof(IFormatter))]
        public IEnumerable<IFormatter> Formatters { get; private set; }

        private IDictionary<string, IFormatter> languageFormatters;

        /// <summary>
        /// Built on first access and then cached. It maps each non-empty language name in each
        /// formatter's SupportedLanguages to that formatter, and Dictionary.Add throws if two
        /// formatters claim the same name.
        /// </summary>
        private IDictionary<string, IFormatter> LanguageFormatters
        {
            get
            {
                if (languageFormatters == null)
                {
                    languageFormatters = new Dictionary<string, IFormatter>();
                    foreach (var formatter in Formatters)
                    {
                        foreach (var language in formatter.SupportedLanguages.Where(l => !string.IsNullOrEmpty(l)))
                            languageFormatters.Add(language, formatter);
                    }
                }
                return languageFormatters;
            }
        }

        /// <summary>
        /// Looks the formatter up by the language's name string and returns null when none claims
        /// it, which every caller treats as a signal to skip that tree.
        /// </summary>
        private IFormatter GetFormatter(ILanguage language)
        {
            string lang = language.GetNameString();
            if (LanguageFormatters.ContainsKey(lang))
                return LanguageFormatters[lang];

            return null;
        }

        /// <summary>
        /// Parses the file and lets each supported tree's formatter infer style options from the
        /// existing code. Any non-null result is sent to the user interface as LearnCodeStyleData,
        /// and each tree is released after its turn, whether or not a formatter handled it.
        /// </summary>
        private void Learn(FileEntry file)
        {
            List<SyntaxTree> asts = Model.trees.GetSyntaxTrees(file);
            // Only the trees that have a registered formatter are given to the maintainer.
            FormatModificationsMaintainer fileModificationsMaintainer = new FormatModificationsMaintainer(file.GetFilePath(), file.GetLineContents(), GetTreesToBeFormatted(asts), new MarkMaintainer());
            IndentationMaintainer linesIndentations = new IndentationMaintainer(file.GetLineCount());

            foreach (SyntaxTree ast in asts)
            {
                IFormatter formatter = GetFormatter(ast.GetLanguage());
                if (formatter != null)
                {
                    var learnedOptions = formatter.Learn(ast, fileModificationsMaintainer, linesIndentations);
                    if (learnedOptions != null)
                    {
                        Model.userinterface.SendUserData(new LearnCodeStyleData(learnedOptions));
                    }
                }
                Model.trees.ReleaseSyntaxTree(ast);
            }
        }

        /// <summary>
        /// Keeps, in their original order, the trees whose language has a formatter; an empty input
        /// gives an empty list.
        /// </summary>
        private IList<SyntaxTree> GetTreesToBeFormatted(IEnumerable<SyntaxTree> asts)
        {
            List<SyntaxTree> trees = new List<SyntaxTree>();
            foreach (SyntaxTree ast in asts)
            {
                var language = ast.GetLanguage();
                if (GetFormatter(language) != null)
                    trees.Add(ast);
            }

            return trees;
        }

        /// <summary>
        /// First pass, which lets formatters reorder code within the spans. Lines come from the
        /// file when fileContent is null and otherwise from the given text, via GetLines. The loop
        /// stops at the first formatter that records modifications, so reorder changes come from at
        /// most one formatter per call. fileContent is replaced only when there are changes;
        /// otherwise it stays as passed, possibly null. The fileMaintainer set here is overwritten
        /// by the caller's formatting pass.
        /// </summary>
        private void Reorder(FilePath filePath, FileEntry file, List<CodeSpan> spans, ref string fileContent, string contentFileLanguage, out FileMaintainer fileMaintainer, List<IUserSettingsObject> overriddenSettings,
            MarkMaintainer markMaintainer)
        {
            List<string> lines;
            if (fileContent == null)
                lines = new List<string>(file.GetLineContents());
            else
                lines = GetLines(fileContent);
            var asts = Model.trees.GetSyntaxTrees(file, fileContent, contentFileLanguage, true);
            FormatModificationsMaintainer fileModificationsMaintainer = new FormatModificationsMaintainer(filePath, lines, GetTreesToBeFormatted(asts), markMaintainer);
            IndentationMaintainer linesIndentations = new IndentationMaintainer(lines.Count);

            fileMaintainer = fileModificationsMaintainer.FileMaintainer;

            foreach (SyntaxTree ast in asts)
            {
                IFormatter formatter = GetFormatter(ast.GetLanguage());
                if (formatter != null)
                {
                    formatter.Reorder(ast, fileModificationsMaintainer, linesIndentations, spans, overriddenSettings);
                    if (fileModificationsMaintainer.Modifications.Count > 0)
                        break;
                }
            }
            if (fileModificationsMaintainer.Modifications.Count > 0)
                fileContent = fileModificationsMaintainer.GetContent();
            foreach (SyntaxTree ast in asts)
            {
                Model.trees.ReleaseSyntaxTree(ast);
            }
        }

        /// <summary>
        /// Entry point. With no spans nothing is formatted and the unmodified lines are returned;
        /// otherwise fileContentLines comes from the maintainer of the formatting pass.
        /// </summary>
        public void AutoFormat(Model model, FilePath filePath, FileEntry file, IEnumerable<CodeSpan> spans, ref string fileContent, string contentFileLanguage, out IList<string> fileContentLines,
            MarkMaintainer markMaintainer, FormatterSettingsData settingsData)
        {
            this.Model = model;

            FileMaintainer previewFileMaintainer = null;

            if (spans.Any())
            {
                if (spans.Count() > 10)
                {
                    spans = new CodeSpan[] { new CodeSpan(spans.Select(span => span.StartLine).Min(), 1, spans.Select(span => span.EndLine).Max(), 2) };
                }
                ComputeFormatModifications(filePath, file, spans, ref fileContent, contentFileLanguage, out previewFileMaintainer, GetOverriddenSettings(settingsData), markMaintainer);
            }

            // Falls back to raw lines only when no pass ran; supplied content goes through
            // GetLines, so it keeps the same leading empty entry that the maintainers receive.
            fileContentLines = previewFileMaintainer == null ? (fileContent == null ? new List<string>(file.GetLineContents()) : GetLines(fileContent)) : previewFileMaintainer.Lines;
        }

        /// <summary>
        /// A null settings object yields an empty override list, so formatters never receive null
        /// overrides.
        /// </summary>
        private List<IUserSettingsObject> GetOverriddenSettings(FormatterSettingsData data)
        {
            if (data == null)
                return new List<IUserSettingsObject>();
            else
                return data.OverriddenSettings;
        }

        /// <summary>
        /// Second pass. After Reorder may have rewritten fileContent, the text is re-read and
        /// re-parsed so formatting sees the reordered code. Every formatter gets the shared
        /// indentationMap; when one returns a different map, its entries are copied in, and a later
        /// formatter overwrites an earlier one on the same line.
        /// </summary>
        private void ComputeFormatModifications(FilePath filePath, FileEntry file, IEnumerable<CodeSpan> spans, ref string fileContent, string contentFileLanguage, out FileMaintainer fileMaintainer,
            List<IUserSettingsObject> overriddenSettings, MarkMaintainer markMaintainer)
        {
            List<CodeSpan> codeSpans = spans.ToList();
            Reorder(filePath, file, codeSpans, ref fileContent, contentFileLanguage, out fileMaintainer, overriddenSettings, markMaintainer);

            List<string> lines;
            if (fileContent == null)
                lines = new List<string>(file.GetLineContents());
            else
                lines = GetLines(fileContent);
            var asts = Model.trees.GetSyntaxTrees(file, fileContent, contentFileLanguage, true);
            FormatModificationsMaintainer fileModificationsMaintainer = new FormatModificationsMaintainer(filePath, lines, GetTreesToBeFormatted(asts), markMaintainer);
            IndentationMaintainer linesIndentations = new IndentationMaintainer(lines.Count);

            fileMaintainer = fileModificationsMaintainer.FileMaintainer;

            HashtableOfInt<LineIndentation> indentationMap = new HashtableOfInt<LineIndentation>();
            foreach (SyntaxTree ast in asts)
            {
                IFormatter formatter = GetFormatter(ast.GetLanguage());
                if (formatter != null)
                {
                    HashtableOfInt<LineIndentation> returned = formatter.FormatAndIndent(ast, fileModificationsMaintainer, linesIndentations, indentationMap, codeSpans, overriddenSettings);
                    // A formatter may fill the shared map in place and return it, or return a
                    // separate map; only a separate map needs merging, and null adds nothing.
                    if (returned != null && returned != indentationMap)
                    {
                        returned.DEFAULT_ITERATOR.Init();
                        while (returned.DEFAULT_ITERATOR.HasMoreElements())
                        {
                            indentationMap.Put(returned.DEFAULT_ITERATOR.NextKey(), returned.DEFAULT_ITERATOR.NextValue());
                        }
                    }
                }
            }

            // The caret position after formatting, and whether its line is blank, are read before
            // indenting so that a blank caret line can be realigned below.
            Location movedCaretLocation = fileModificationsMaintainer.GetMovedCaretLocation();
            bool caretLineIsEmpty = fileModificationsMaintainer.IsEmptyLine(movedCaretLocation.Line, false);
            indentationMap.DEFAULT_ITERATOR.Init();
            while (indentationMap.DEFAULT_ITERATOR.HasMoreElements())
            {
                int i = indentationMap.DEFAULT_ITERATOR.NextKey();
                LineIndentation lineIndentation = indentationMap.DEFAULT_ITERATOR.NextValue();
                // Lines marked IndentNot or IndentRelative and empty lines are skipped; every
                // other line gets its absolute indentation with the formatter's tab settings.
                if (!(lineIndentation.IndentNot || lineIndentation.IndentRelative) && !fileModificationsMaintainer.IsEmptyLine(i, true))
                {
                    int indent = fileModificationsMaintainer.IndentLine(i, lineIndentation.Indentation, lineIndentation.TabSize, lineIndentation.KeepTabs);
                    // The column IndentLine returns becomes the caret column when the caret sits
                    // on this blank line; for example, a caret at column 0 on a blank line
                    // indented to 8 moves to column 8.
                    if (caretLineIsEmpty && (i == movedCaretLocation.Line) && (movedCaretLocation.Column != indent))
                    {
                        fileModificationsMaintainer.MoveCaretLocation(new Location(movedCaretLocation.Line, indent));
                    }
                }
            }

            foreach (SyntaxTree ast in asts)
            {
                Model.trees.ReleaseSyntaxTree(ast);
            }

            // Unlike Reorder, this pass always writes fileContent back, even when nothing changed.
            fileContent = fileModificationsMaintainer.GetContent();
        }

        /// <summary>
        /// Adds an empty first entry so that the text's first line sits at index 1.
        /// </summary>
        private List<string> GetLines(string fileContent)
        {
            List<string> lines = new List<string>();
            lines.Add("");
            lines.AddRange(fileContent.SplitInLines());
            return lines;
        }
    }
}
