/*
 * Drives an in-process engine as an IDE would: it opens sample files, asks the engine to run
 * ExpandSelection or MoveClosingBrace at a selection, and checks the modifications the engine
 * sends back. The nested Editor answers the engine's requests for file text and collects the
 * modifications the engine sends to its data handler. Perform clears that shared list before each
 * command, so its result holds only that command's changes. Open writes the file, records its text
 * in the editor, opens the solution over the temporary folder and registers the file, so a file
 * must go through Open before any command runs on it. Apply replays single-line text replacements
 * onto the sample, so the result can be compared with the expected text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.UserInterface;
using Tests.Editor;
using Xunit;

namespace Tests.IdeCommands
{
    /// <summary>
    /// The engine's commands performed on an editor selection as the IDE asks for them, with the
    /// changes and selections they send back.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class CommandTests : IDisposable
    {
        const string Sample =
@"class Sample
{
    int Compute(int count)
    {
        if (count > 0) {}Log(count);
        return count + 1;
    }

    void Log(int value) { }
}
";

        /// <summary>
        /// Plays the IDE's part for the engine. It serves file text from Texts and keeps the
        /// modifications the engine hands over.
        /// </summary>
        class Editor : IOpenFileInterface, IEngineDataHandler<IEngineData>
        {
            public readonly Dictionary<FilePath, string> Texts = new Dictionary<FilePath, string>();
            public readonly List<IModification> Modifications = new List<IModification>();

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                // A path that was never passed through Open is missing from the dictionary, so the
                // indexer throws KeyNotFoundException.
                content = this.Texts[path];
                // Every snapshot reports version 1, the same value GetVersion gives, because a
                // file's text is set once per test and never changes.
                version = 1;
            }

            public long GetVersion(FilePath path)
            {
                return 1;
            }

            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                // Only ModificationsData is kept. Any other data and the continuation callback are
                // ignored.
                var modifications = data as ModificationsData;
                if (modifications != null)
                {
                    this.Modifications.AddRange(modifications.Modifications);
                }
            }
        }

        /// <summary>
        /// Each test instance gets its own solution folder under the temp path, made unique by the
        /// Guid.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "CommandTests-" + Guid.NewGuid());
        readonly Editor editor = new Editor();
        readonly IToolEngine engine;

        static CommandTests()
        {
            // The static constructor runs once, before the first instance creates an engine. It
            // points the home directory at the folder that holds the test assembly and gives the
            // MEF cache a fresh temp folder.
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(CommandTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "CommandTests-MefCache-" + Guid.NewGuid());
        }

        public CommandTests()
        {
            Directory.CreateDirectory(this.folder);
            // Each test gets its own engine. The editor is then set as both the engine's file
            // source and its data handler.
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine("CommandTests", null);
            this.engine.SetOpenFileInterface(this.editor);
            this.engine.SetDataHandler(this.editor);
        }

        public void Dispose()
        {
            this.engine.Shutdown(false, true);
        }

        /// <summary>
        /// Opens the file in the editor with the text; it is a file of the solution when it is in the folder,
        /// and of a project when the project is given.
        /// </summary>
        FilePath Open(string name, string text, bool inSolution = true, string project = null)
        {
            // A file opened with inSolution false goes into the temp root, outside the solution
            // folder. The Guid prefix keeps its name from clashing with other runs.
            string path = inSolution ? Path.Combine(this.folder, name) : Path.Combine(Path.GetTempPath(), Guid.NewGuid() + name);
            File.WriteAllText(path, text);
            var filePath = new FilePath(path, project);
            this.editor.Texts[filePath] = text;
            // The solution is opened over the folder on every call, after the new file has been
            // written into it.
            this.engine.OpenSolution(new EngineSolution(this.folder), false, false);
            this.engine.RegisterOpenFile(filePath);
            return filePath;
        }

        List<IModification> Perform(string command, SelectionContext context)
        {
            // Clearing first keeps modifications from an earlier command out of this result.
            this.editor.Modifications.Clear();
            this.engine.PerformCommandAndWait(command, context, null);
            // The copy returned stays as it is when a later Perform clears the shared list.
            return this.editor.Modifications.ToList();
        }

        /// <summary>
        /// Lines and columns in a CodeSpan are 1-based. A StartColumn of 24 keeps the first 23
        /// characters and puts the replacement text after them. Only ReplaceTextRegionModification
        /// is applied; select modifications are skipped. Replacements are applied in order, each to
        /// the line as the earlier ones left it. Splitting on '\n' alone leaves any '\r' at the
        /// line ends, and joining with '\n' restores the text as it was.
        /// </summary>
        static string Apply(string text, IEnumerable<IModification> modifications)
        {
            var lines = text.Split('\n').ToList();
            foreach (var replace in modifications.OfType<ReplaceTextRegionModification>())
            {
                var span = replace.CodeSpan;
                // A replacement that spans several lines fails the test rather than being applied.
                Assert.Equal(span.StartLine, span.EndLine);
                string line = lines[span.StartLine - 1];
                lines[span.StartLine - 1] = line.Substring(0, span.StartColumn - 1) + replace.Text + line.Substring(span.EndColumn - 1);
            }

            return string.Join("\n", lines);
        }

        [Fact]
        public void ExpandSelectionGrowsFromInsideAnIdentifierToTheExpressionTheStatementAndTheBlock()
        {
            var file = this.Open("Sample.cs", Sample);
            var spans = new List<CodeSpan>();
            var span = new CodeSpan(6, 17, 6, 19);
            // Each of the four steps starts from the span the previous step returned.
            for (int i = 0; i < 4; i++)
            {
                // Each step must produce exactly one modification, and it must be a
                // SelectModification on the same file.
                var select = Assert.IsType<SelectModification>(Assert.Single(this.Perform("ExpandSelection", new SelectionContext(file, span))));
                Assert.Equal(file, select.FilePath);
                span = select.CodeSpan;
                spans.Add(span);
            }

            // count, count + 1, return count + 1;, the method's block
            Assert.Equal(new[] { new CodeSpan(6, 16, 6, 21), new CodeSpan(6, 16, 6, 25), new CodeSpan(6, 9, 6, 26), new CodeSpan(4, 5, 7, 6) }, spans);
        }

        [Fact]
        public void MoveClosingBracePutsTheBraceAfterTheStatementThatFollowsItOnItsLine()
        {
            var file = this.Open("Sample.cs", Sample);

            var modifications = this.Perform("MoveClosingBrace", new SelectionContext(file, new CodeSpan(5, 25, 5, 25)));

            Assert.Equal(Sample.Replace("{}Log(count);", "{Log(count);}"), Apply(Sample, modifications));
            // the caret at the statement's end before the changes, which move it before the brace in the editor
            Assert.Equal(new CodeSpan(5, 37, 5, 37), Assert.IsType<SelectModification>(modifications[0]).CodeSpan);
            // The modifications are replayed through EditorModificationsUI on an editor text whose
            // caret, marked by '|', starts between the braces. This shows where the caret lands
            // once the changes are made.
            var editorText = new TypingAssistanceTests.EditorText();
            editorText.Set(Sample.Replace("{}Log", "{|}Log"));
            new EditorModificationsUI { EditorService = editorText }.HandleData(new ModificationsData(modifications, new List<string>()), null);
            Assert.Equal("        if (count > 0) {Log(count);|}", editorText.CaretLine);
            // with the caret after the brace the text stays as it is
            Assert.Empty(this.Perform("MoveClosingBrace", new SelectionContext(file, new CodeSpan(5, 26, 5, 26))));

            // The same text, opened outside the solution folder but given a project, is still
            // handled, and the command returns three modifications.
            var inProject = this.Open("InProject.cs", Sample, false, "/src/App/App.csproj");
            Assert.Equal(3, this.Perform("MoveClosingBrace", new SelectionContext(inProject, new CodeSpan(5, 25, 5, 25))).Count);

            // a block with a statement before the brace takes the statement after it in too
            string code = Sample.Replace("{}Log(count);", "{Log(count);}Log(-count);");
            var withStatement = this.Open("WithStatement.cs", code);
            // In this text, `Log(count);` fills columns 25 to 35, so column 36 is just before the
            // block's closing brace.
            modifications = this.Perform("MoveClosingBrace", new SelectionContext(withStatement, new CodeSpan(5, 36, 5, 36)));
            Assert.Equal(Sample.Replace("{}Log(count);", "{Log(count);Log(-count);}"), Apply(code, modifications));
        }

        [Fact]
        public void CommandsAreRefusedWhereTheyDoNotApplyAndLeaveTheFileUnchanged()
        {
            // A .txt file holding C#-like text, a .cs file outside the solution with no project,
            // and a copy of the sample whose statement after `{}` is moved to the next line.
            var text = this.Open("plain.txt", "if (count > 0) {}Log(count);");
            var outside = this.Open("Outside.cs", Sample, false);
            var file = this.Open("Sample.cs", Sample.Replace("{}Log(count);", "{}\n        Log(count);"));

            Assert.Empty(this.Perform("ExpandSelection", new SelectionContext(text, new CodeSpan(1, 6, 1, 6))));
            // A default SelectionContext names no file, so both commands must return nothing for
            // it.
            Assert.Empty(this.Perform("ExpandSelection", new SelectionContext()));
            Assert.Empty(this.Perform("MoveClosingBrace", new SelectionContext(text, new CodeSpan(1, 17, 1, 17))));
            Assert.Empty(this.Perform("MoveClosingBrace", new SelectionContext()));
            // a file open in the editor that is not one of the solution's
            Assert.Empty(this.Perform("MoveClosingBrace", new SelectionContext(outside, new CodeSpan(5, 25, 5, 25))));
            // the statement after the brace is on the next line
            Assert.Empty(this.Perform("MoveClosingBrace", new SelectionContext(file, new CodeSpan(5, 25, 5, 25))));
            // the selection is not at a block's brace
            Assert.Empty(this.Perform("MoveClosingBrace", new SelectionContext(file, new CodeSpan(6, 12, 6, 12))));
        }
    }
}
