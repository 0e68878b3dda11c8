using System;
using System.IO;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Integration.JustMock;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;

namespace Host
{
    /// <summary>
    /// Plays the IDE's part toward the engine: creates the engine through the in-process factory, opens
    /// the folder as the solution and the file in its "editor". Without a command it has the file's
    /// text formatted by the formatting service and prints the result. With a command identifier and a
    /// selection it has the engine perform the command on that editor selection, applies the changes
    /// the engine sends back to the editor, and prints the text and the selection afterwards.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The editor: it holds the text and the selection of the open file, which the engine reads
        /// instead of the disk, and applies the changes the engine sends for it.
        /// </summary>
        class Editor : IOpenFileInterface, IEngineDataHandler<IEngineData>
        {
            public FilePath Path;
            public string Text;
            public CodeSpan Selection;
            public long Version = 1;

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                content = path.Equals(this.Path) ? this.Text : File.ReadAllText(path.Path);
                version = this.GetVersion(path);
            }

            public long GetVersion(FilePath path)
            {
                return this.Version;
            }

            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                var arrange = data as ArrangeMockData;
                if (arrange != null)
                {
                    // As the arrange mock dialog answers when the user checks every member and confirms.
                    arrange.Members.ForEach(member => member.ShouldArrange = true);
                    continueInEngine(arrange);
                    return;
                }

                var modifications = data as ModificationsData;
                if (modifications == null)
                {
                    return;
                }

                foreach (var modification in modifications.Modifications)
                {
                    var select = modification as SelectModification;
                    var replace = modification as ReplaceTextRegionModification;
                    if (select != null && select.FilePath.Equals(this.Path))
                    {
                        this.Selection = select.CodeSpan;
                    }
                    else if (replace != null && replace.FilePath.Equals(this.Path))
                    {
                        int start = this.Offset(replace.CodeSpan.StartLocation);
                        this.Text = this.Text.Substring(0, start) + replace.Text + this.Text.Substring(this.Offset(replace.CodeSpan.EndLocation));
                        this.Selection = new CodeSpan(Move(this.Selection.StartLocation, replace), Move(this.Selection.EndLocation, replace));
                        this.Version++;
                    }
                }
            }

            /// <summary>
            /// The offset in the text of a location (1-based line and column).
            /// </summary>
            int Offset(Location location)
            {
                int offset = 0;
                for (int line = 1; line < location.Line; line++)
                {
                    int lineFeed = this.Text.IndexOf('\n', offset);
                    if (lineFeed < 0)
                    {
                        return this.Text.Length;
                    }

                    offset = lineFeed + 1;
                }

                return Math.Min(this.Text.Length, offset + location.Column - 1);
            }

            /// <summary>
            /// Where a location of the selection is after the change; text inserted at it comes after it.
            /// </summary>
            static Location Move(Location location, ReplaceTextRegionModification replace)
            {
                return location.RemoveCodeSpan(replace.CodeSpan).InsertText(replace.CodeSpan.StartLocation, replace.Text.GetInsertedLines(), replace.Text.GetInsertedColumns(), false);
            }
        }

        public static int Main(string[] args)
        {
            CodeSpan selection = CodeSpan.None;
            if ((args.Length != 2 && (args.Length != 4 || !TryParseSelection(args[3], out selection))) || !Directory.Exists(args[0]) || !File.Exists(args[1]))
            {
                Console.Error.WriteLine("Usage: Host.exe <folder> <file> [<command> <line>:<col>[-<line>:<col>]]");
                return 2;
            }

            // The file's language, as the engine decides it: the file language that owns the file's name.
            IFileLanguage language = new EngineLanguageSupport().GetFileLanguage(new FilePath(Path.GetFullPath(args[1])));
            if (language == null && args.Length == 2)
            {
                Console.Error.WriteLine("No file language of the engine owns " + args[1] + ".");
                return 2;
            }

            var editor = new Editor { Path = new FilePath(Path.GetFullPath(args[1])), Text = File.ReadAllText(args[1]), Selection = selection };

            IToolEngine engine = InProcessEngineServicesFactory.Instance.CreateEngine("Host", null);
            try
            {
                engine.SetOpenFileInterface(editor);
                engine.SetDataHandler(editor);
                engine.OpenSolution(new EngineSolution(Path.GetFullPath(args[0])), false, false);
                engine.RegisterOpenFile(editor.Path);

                if (args.Length == 4)
                {
                    // As the IDE does: the command performed on the editor's selection.
                    engine.PerformCommandAndWait(args[2], new SelectionContext(editor.Path, editor.Selection), null);
                    Console.Write(editor.Text);
                    Console.WriteLine((editor.Text.EndsWith("\n") ? string.Empty : Environment.NewLine) + "Selection: " + Format(editor.Selection));
                    return 0;
                }

                IFormattingService formatting = new FormattingService(engine);
                string formatted = formatting.PreviewFormat(editor.Text, language.GetNameString(), null);
                if (formatted == null)
                {
                    Console.Error.WriteLine("The engine did not format the file.");
                    return 1;
                }

                Console.Write(formatted);
                return 0;
            }
            finally
            {
                engine.Shutdown(false, true);
            }
        }

        static bool TryParseSelection(string text, out CodeSpan selection)
        {
            selection = CodeSpan.None;
            string[] ends = text.Split('-');
            Location start, end;
            if (ends.Length > 2 || !TryParseLocation(ends[0], out start) || !TryParseLocation(ends[ends.Length - 1], out end))
            {
                return false;
            }

            selection = new CodeSpan(start, end);
            return true;
        }

        static bool TryParseLocation(string text, out Location location)
        {
            location = Location.None;
            string[] parts = text.Split(':');
            int line, column;
            if (parts.Length != 2 || !int.TryParse(parts[0], out line) || !int.TryParse(parts[1], out column) || line < 1 || column < 1)
            {
                return false;
            }

            location = new Location(line, column);
            return true;
        }

        static string Format(CodeSpan span)
        {
            return span.StartLine + ":" + span.StartColumn + (span.IsEmpty ? string.Empty : "-" + span.EndLine + ":" + span.EndColumn);
        }
    }
}
