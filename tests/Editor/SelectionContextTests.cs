/*
 * Drives a real in-process engine over one C# file and records what passes through the editor's
 * SelectionContextCommandAvailabilityHandler: the context requests it raises and the answers the
 * engine sends back. Editor serves file text from Texts at version 1 and hands each
 * SelectionContextCommandAvailability it receives to that handler. The handler holds the engine it
 * asks. The constructor connects the open-file interface, the data handler and the handler's
 * engine before any file is opened. Open writes a file to disk and into Texts before registering
 * it, and Dispose shuts the engine down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The engine describes the editor selection it is asked about, and the IDE side's context handler tells its
    /// listeners (the typing assistance picks its language by it). The handler asks the engine for the context of
    /// each new selection (the visual aid hears of the request and of the answer).
    /// </summary>
    [Collection("JustCodeConfig")]
    public class SelectionContextTests : IDisposable
    {
        /// <summary>
        /// Any other engine data is dropped. Only selection context answers reach Context, together
        /// with the engine's continuation.
        /// </summary>
        class Editor : IOpenFileInterface, IEngineDataHandler<IEngineData>
        {
            public readonly Dictionary<FilePath, string> Texts = new Dictionary<FilePath, string>();
            public readonly SelectionContextCommandAvailabilityHandler Context = new SelectionContextCommandAvailabilityHandler();

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                content = this.Texts[path];
                // The version is always 1, so the engine sees a single snapshot of each file.
                version = 1;
            }

            public long GetVersion(FilePath path)
            {
                return 1;
            }

            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                var context = data as SelectionContextCommandAvailability;
                if (context != null)
                {
                    this.Context.HandleData(context, continueInEngine);
                }
            }
        }

        /// <summary>
        /// A GUID makes the folder unique for each test instance.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "SelectionContextTests-" + Guid.NewGuid());
        readonly Editor editor = new Editor();
        readonly IToolEngine engine;

        /// <summary>
        /// Runs once, before any instance is made. It points the engine's home at the folder this
        /// test assembly was loaded from and gives the MEF cache a fresh temp folder.
        /// </summary>
        static SelectionContextTests()
        {
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(SelectionContextTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "SelectionContextTests-MefCache-" + Guid.NewGuid());
        }

        public SelectionContextTests()
        {
            Directory.CreateDirectory(this.folder);
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine("SelectionContextTests", null);
            this.engine.SetOpenFileInterface(this.editor);
            this.engine.SetDataHandler(this.editor);
            // Gives the handler the engine that its RequestContext calls go to.
            this.editor.Context.Engine = this.engine;
        }

        public void Dispose()
        {
            this.engine.Shutdown(false, true);
        }

        [Fact]
        public void ANewSelectionIsRequestedWithTheOldOneAndAnsweredWithItsCommandsAndTheVisualAidAtTheCaret()
        {
            FilePath file = this.Open("a.cs", "class A\n{\n    int M(int a, int b)\n    {\n        return a * b;\n    }\n}\n");
            this.engine.OpenSolution(new EngineSolution(this.folder), false, false);
            var requests = new List<ContextRequestedEventArgs>();
            var updating = new List<bool>();
            var answers = new List<SelectionContextCommandAvailability>();
            // Records, at the moment each request is raised, whether the handler reports itself
            // updating.
            this.editor.Context.ContextRequested += (s, e) => { requests.Add(e); updating.Add(this.editor.Context.IsContextUpdating); };
            this.editor.Context.ContextChanged += (s, e) => answers.Add(e.NewContext);
            var caret = new SelectionContext(file, new CodeSpan(1, 7, 1, 7), new Location(1, 7));
            var expression = new SelectionContext(file, new CodeSpan(5, 16, 5, 21), new Location(5, 21));

            this.editor.Context.RequestContext(caret);
            // The second request is made straight after the first, without waiting for an answer
            // in between.
            this.editor.Context.RequestContext(expression);
            // The test relies on this waited command to have both answers recorded before the
            // checks below.
            this.engine.PerformCommandAndWait("ExpandSelection", new SelectionContext(), null);

            // Each request carries the previous selection: none for the first, the caret for the
            // second.
            Assert.Equal(new[] { null, caret }, requests.Select(r => r.OldSelection));
            Assert.Equal(new[] { caret, expression }, requests.Select(r => r.NewSelection));
            // The handler is expected to report updating while each request is raised and to stop
            // once the answers are in.
            Assert.Equal(new[] { true, true }, updating);
            Assert.False(this.editor.Context.IsContextUpdating);
            // Only the expression selection is expected to show the visual aid, to offer
            // ExtractMethod, and to place the aid at its caret (5, 21). Take(2) ignores any later
            // answers.
            Assert.Equal(new[] { false, true }, answers.Take(2).Select(a => a.ShouldShowVisualAidTag));
            Assert.DoesNotContain("ExtractMethod", answers[0].AvailableCommands.Select(c => c.CommandIdentifier));
            Assert.Contains("ExtractMethod", answers[1].AvailableCommands.Select(c => c.CommandIdentifier));
            Assert.Equal(new Location(5, 21), answers[1].VisualAidLocation);
            Assert.Equal("C#", answers[1].LanguageName);
        }

        /// <summary>
        /// Writes the text to the test folder and to Texts, which FillSnapshot reads, then
        /// registers the file as open with the engine.
        /// </summary>
        FilePath Open(string name, string text)
        {
            string path = Path.Combine(this.folder, name);
            File.WriteAllText(path, text);
            var filePath = new FilePath(path);
            this.editor.Texts[filePath] = text;
            this.engine.RegisterOpenFile(filePath);
            return filePath;
        }
    }
}
