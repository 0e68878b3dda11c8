using System;
using System.IO;
using System.Linq;
using CodeAnalysers.CodeColorization.SyntaxColorization;
using Telerik.BlackDragon.Client.CodeAnalysis.CodeColorization;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Integration.JustMock;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.ModuleSettings;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.TestRunner.Analyzers.Core;

namespace Host
{
    /// <summary>
    /// Plays the IDE's part toward the engine: creates the engine through the in-process factory, opens
    /// the folder as the solution and the file in its "editor". Without a command it has the file's
    /// text formatted by the formatting service and prints the result. With a command identifier and a
    /// selection it has the engine perform the command on that editor selection, applies the changes
    /// the engine sends back to the editor, and prints the text and the selection afterwards. With
    /// --analyze it prints what the engine's analyzers send to the IDE for the open file.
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
            public bool PrintAnalysis;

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
                if (this.PrintAnalysis)
                {
                    this.Print(data);
                }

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
            /// Prints the analysis data as the IDE's tool windows and editor would show it.
            /// </summary>
            private void Print(IEngineData data)
            {
                var toDo = data as ToDoAnalysisData;
                var tests = data as TestAnalysisDataList;
                var colours = data as SyntaxColorizationData;
                var structure = data as StructuralHighlightingData;
                var markers = data as CodeMarkersData;
                var tokens = data as CodeColorizationData;
                if (toDo != null)
                {
                    toDo.ToDoEntities.ForEach(e => Console.WriteLine("ToDo " + Format(e.IdentifierSpan) + " " + e.Name.Trim()));
                }
                else if (tests != null)
                {
                    foreach (var entity in tests.DataList.SelectMany(list => list.Entities))
                    {
                        Console.WriteLine("Test " + Format(entity.IdentifierSpan) + " " + entity.ContainerName + "." + entity.Name + " (" + entity.TestData.UniqueRunnerIdentifier + (entity.Ignored ? ", ignored" : string.Empty) + ")");
                    }
                }
                else if (colours != null)
                {
                    colours.ColorSpans.ForEach(span => Console.WriteLine("Colour " + Format(span.CodeSpan) + " " + this.TextOf(span.CodeSpan) + " " + span.Kind));
                }
                else if (structure != null)
                {
                    structure.ColorSpans.ForEach(span => Console.WriteLine("Structure " + Format(span.CodeSpan) + " " + span.HighlightingKind));
                }
                else if (tokens != null)
                {
                    tokens.ColorSpans.ForEach(span => Console.WriteLine("Colour " + Format(span.CodeSpan) + " " + this.TextOf(span.CodeSpan) + " " + span.ColorizationTypeName));
                }
                else if (markers != null)
                {
                    markers.Markers.ForEach(marker => Console.WriteLine("Marker " + Format(marker.CodeSpan) + " " + this.TextOf(marker.CodeSpan) + " " + marker.Appearance.Name + " " + (marker.AppearanceData ?? marker.Description)));
                }
            }

            private string TextOf(CodeSpan span)
            {
                return this.Text.Substring(this.Offset(span.StartLocation), this.Offset(span.EndLocation) - this.Offset(span.StartLocation));
            }

            /// <summary>
            /// The offset in the text of a location (1-based line and column).
            /// </summary>
            private int Offset(Location location)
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
            private static Location Move(Location location, ReplaceTextRegionModification replace)
            {
                return location.RemoveCodeSpan(replace.CodeSpan).InsertText(replace.CodeSpan.StartLocation, replace.Text.GetInsertedLines(), replace.Text.GetInsertedColumns(), false);
            }
        }

        public static int Main(string[] args)
        {
            CodeSpan selection = CodeSpan.None;
            bool analyze = args.Length == 3 && args[2] == "--analyze";
            if ((args.Length != 2 && !analyze && (args.Length != 4 || !TryParseSelection(args[3], out selection))) || !Directory.Exists(args[0]) || !File.Exists(args[1]))
            {
                Console.Error.WriteLine("Usage: Host.exe <folder> <file> [--analyze | <command> <line>:<col>[-<line>:<col>]]");
                return 2;
            }

            // The file's language, as the engine decides it: the file language that owns the file's name.
            IFileLanguage language = new EngineLanguageSupport().GetFileLanguage(new FilePath(Path.GetFullPath(args[1])));
            if (language == null && args.Length == 2)
            {
                Console.Error.WriteLine("No file language of the engine owns " + args[1] + ".");
                return 2;
            }

            var editor = new Editor { Path = new FilePath(Path.GetFullPath(args[1])), Text = File.ReadAllText(args[1]), Selection = selection, PrintAnalysis = analyze };

            IToolEngine engine = InProcessEngineServicesFactory.Instance.CreateEngine("Host", null);
            try
            {
                engine.SetOpenFileInterface(editor);
                engine.SetDataHandler(editor);
                if (analyze)
                {
                    // The user's settings, with "Color identifiers" and "Enable Cyclomatic Complexity" turned on.
                    engine.SetSettingsProvider(new UserSettings());
                }

                engine.OpenSolution(new EngineSolution(Path.GetFullPath(args[0])), false, false);
                engine.RegisterOpenFile(editor.Path);

                if (analyze)
                {
                    // The editor's caret in the file has the engine analyze it now; shutting the engine
                    // down waits for that.
                    engine.RequestContext(new SelectionContext(editor.Path, new CodeSpan(1, 1, 1, 1)));
                    return 0;
                }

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

        /// <summary>
        /// The user's settings: the defaults, with identifier colouring and cyclomatic complexity turned on.
        /// </summary>
        class UserSettings : ISettingsProvider
        {
            public T Get<T>() where T : IUserSettingsObject
            {
                var settings = Activator.CreateInstance<T>();
                var visual = (object)settings as VisualAnalyzerSettings;
                var complexity = (object)settings as CyclomaticComplexitySettings;
                if (visual != null)
                {
                    visual.ColorIdentifiers = true;
                }
                else if (complexity != null)
                {
                    complexity.EnableCyclomaticComplexity = true;
                }

                return settings;
            }

            public T Get<T>(FilePath filePath) where T : IUserSettingsObject
            {
                return this.Get<T>();
            }
        }

        private static bool TryParseSelection(string text, out CodeSpan selection)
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

        private static bool TryParseLocation(string text, out Location location)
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

        private static string Format(CodeSpan span)
        {
            return span.StartLine + ":" + span.StartColumn + (span.IsEmpty ? string.Empty : "-" + span.EndLine + ":" + span.EndColumn);
        }
    }
}
