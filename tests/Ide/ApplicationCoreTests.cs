/*
 * Runs the application core's pieces against a real in-process engine. Each engine test writes a
 * file to a fresh temp folder, puts different text for it in an editor object, and joins engine,
 * settings, a small solution service and UI modules through Open. UI work runs through UIThread on
 * threads of its own, so tests block on a wait handle, a countdown or WaitForEngine before
 * asserting. The marker-ignore, logging and QA-reporting tests need no engine. JustCodeConfig
 * folders are set once per type in the static constructor and per test in the constructor, and
 * Dispose shuts down whatever engine a test created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Windows.Threading;
using Telerik.JustCode.Application;
using Telerik.JustCode.CodeColorization;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Integration.JustMock;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.QuickFixesUI;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.SolutionActions;
using Tests.Editor;
using Xunit;

namespace Tests.Ide
{
    /// <summary>
    /// The application core's own logic, and its part toward the engine while a solution is open: the solution and
    /// the editors' files handed to the in-process engine, the engine's data handed to the UI modules on the UI
    /// thread (a thread of its own here), the engine's changes applied to the editor, and the ignored problems.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class ApplicationCoreTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so one test's files, user settings and solution file don't
        /// reach another.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "ApplicationCoreTests-" + Guid.NewGuid().ToString("N"));
        readonly TypingAssistanceTests.EditorText editor = new TypingAssistanceTests.EditorText();
        /// <summary>
        /// Open fills it with the editor-modifications module and the test's UI modules, and the
        /// engine is given it as its data handler.
        /// </summary>
        readonly UIModuleDataHandler dataHandler = new UIModuleDataHandler();
        readonly Solution solution = new Solution();
        readonly ISettingsService settings;
        /// <summary>
        /// Set by Open or by a test that creates its engine directly; stays null in tests that need
        /// none, which Dispose checks.
        /// </summary>
        IToolEngine engine;

        static ApplicationCoreTests()
        {
            // The home directory is the folder of the test assembly; the MEF cache gets a new temp
            // folder each run.
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(ApplicationCoreTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "ApplicationCoreTests-MefCache-" + Guid.NewGuid());
        }

        public ApplicationCoreTests()
        {
            Directory.CreateDirectory(this.folder);
            // The roaming user directory points at this test's folder before the settings service
            // is composed from SettingsService's assembly.
            JustCodeConfig.JustCodeRoamingUserDirectory = this.folder;
            this.settings = new CompositionContainer(new AssemblyCatalog(typeof(SettingsService).Assembly)).GetExportedValue<ISettingsService>();
        }

        public void Dispose()
        {
            if (this.engine != null)
            {
                this.engine.Shutdown(false, true);
                // Also clears the UI thread adapter that Open installed.
                UIThreadHelper.SetAdapter(null);
            }
        }

        [Fact]
        public void OpeningTheSolutionGivesTheEngineTheSolutionAndTheEditorsFileWhoseAnalysisReachesTheUIModules()
        {
            var underlinings = new UnderliningsManager();
            var structure = new StructuralHighlightingUI { UnderliningsManager = underlinings };
            var colours = new SyntaxColorizationUI { UnderliningsManager = underlinings };
            // Counts down on each underlinings change; the wait below succeeds once two changes
            // have arrived.
            var analyzed = new CountdownEvent(2);
            underlinings.UnderliningsChanged += (s, e) => analyzed.Signal();
            structure.Initialize();
            colours.Initialize();
            // Set on the live settings object before Open creates the engine; the settings-change
            // test goes through saved user settings instead.
            this.settings.Get<VisualAnalyzerSettings>().ColorIdentifiers.Value = true;

            // on disk the method is empty; in the editor it holds a block
            this.Open("A.cs", "class A\n{\n    void M()\n    {\n    }\n}\n", "class A\n{\n    void M()\n    {\n        if (true)\n        {\n            new A().M();|\n        }\n    }\n}\n", structure, colours);

            Assert.True(analyzed.Wait(TimeSpan.FromSeconds(30)));
            Assert.Contains(6, underlinings.GetUnderlinings(this.editor.FilePath, (f, u) => u.Kind == EditorUnderliningKind.StructuralHighlighting).Select(u => u.CodeSpan.StartLine));
            Assert.Equal(new[] { new CodeSpan(7, 17, 7, 18), new CodeSpan(7, 21, 7, 22) }, underlinings.GetUnderlinings(this.editor.FilePath, (f, u) => u.Kind == EditorUnderliningKind.MethodIdentifier).Select(u => u.CodeSpan).OrderBy(span => span.StartColumn));
        }

        [Fact]
        public void TheEngineFormatsWithTheTabsOfTheIdesTextEditorSettingsAsTheyChange()
        {
            // Tab size 4 and indent size 2 with tabs on: one level is two spaces, and two levels
            // make four columns, written as a single tab.
            var ide = new Dictionary<string, object> { { "CSharp.TabSize", 4 }, { "CSharp.IndentSize", 2 }, { "CSharp.InsertTabs", true } };
            // Options are looked up as page + "." + name in the dictionary, so later changes to it
            // show on the next read.
            var options = new VSOptionsProvider((page, name) => ide[page + "." + name]);
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine("ApplicationCoreTests", this.settings);
            this.engine.SetOptionsProvider(options);
            var formatting = new FormattingService(this.engine);
            const string Code = "class A\n{\nvoid M()\n{\nint a;\n}\n}\n";

            Assert.Equal("class A\n{\n  void M()\n  {\n\tint a;\n  }\n}\n", formatting.PreviewFormat(Code, "C#", null).Replace("\r\n", "\n"));

            ide["CSharp.InsertTabs"] = false;
            // The engine is handed a fresh read of the options, after which the second level is
            // four spaces instead of a tab.
            this.engine.VSFormatterSettingsChanged(options.ReadOptions());
            Assert.Equal("class A\n{\n  void M()\n  {\n    int a;\n  }\n}\n", formatting.PreviewFormat(Code, "C#", null).Replace("\r\n", "\n"));
        }

        [Fact]
        public void AnArrangeMockAnswerGivenOnTheUIThreadGivesTheArrangeStatements()
        {
            // Puts a Telerik.JustMock Mock class next to the test file in the solution folder.
            File.WriteAllText(Path.Combine(this.folder, "Mock.cs"), "namespace Telerik.JustMock { public static class Mock { } }");
            // saved, then a member typed in the editor; the folder scan holds the saved copy of the same path
            string saved = "interface IRepository\n{\n    void Save();\n}\n\nclass A\n{\n    void M()\n    {\n        IRepository |repository;\n    }\n}\n";
            // Disk gets the saved text without the caret mark; only the editor also has Load, so a
            // Load arrange can only come from the editor's text.
            var file = this.Open("A.cs", saved.Replace("|", string.Empty), saved.Replace("Save();", "Save();\n    void Load();"), new ArrangeEveryMember());

            // The caret is on the repository variable.
            this.engine.PerformCommandAndWait("ArrangeMock", new SelectionContext(file, new CodeSpan(this.editor.Caret, this.editor.Caret)), null);

            // One arrange per interface member, since ArrangeEveryMember selects all; they appear
            // Load before Save.
            Assert.Equal(new[] { "        Mock.Arrange(() => repository.Load()).DoNothing();", "        Mock.Arrange(() => repository.Save()).DoNothing();" }, this.editor.Text.Split('\n').Where(line => line.Contains("Mock.Arrange")));
        }

        [Fact]
        public void AfterAnItemRenameAndAProjectRenameTheNextCommandOnTheOpenFileTakesEffect()
        {
            File.WriteAllText(Path.Combine(this.folder, "Mock.cs"), "namespace Telerik.JustMock { public static class Mock { } }");
            string text = "interface IRepository\n{\n    void Save();\n}\n\nclass A\n{\n    void M()\n    {\n        IRepository |repository;\n    }\n}\n";
            var file = this.Open("A.cs", text.Replace("|", string.Empty), text, new ArrangeEveryMember());
            // Captured now and reused after the rename, when only the path has changed.
            var caret = new CodeSpan(this.editor.Caret, this.editor.Caret);
            string renamed = Path.Combine(this.folder, "B.cs");
            // The file is moved on disk, then the editor's path and the solution learn of the
            // rename, before the next command names the new path.
            File.Move(file.Path, renamed);

            this.editor.FilePath = new FilePath(renamed, file.ProjectFullName);
            this.solution.Modified(new ItemRenamedAction { OldNames = new List<string> { file.Path }, NewNames = new List<string> { renamed } });
            this.engine.PerformCommandAndWait("ArrangeMock", new SelectionContext(this.editor.FilePath, caret), null);
            // Only Save exists yet, so exactly one arrange line.
            Assert.Single(this.editor.Text.Split('\n'), line => line.Contains("Mock.Arrange"));

            // a member added in the editor since
            this.editor.Set(this.editor.Text.Replace("Save();", "Save();\n    void Load();").Replace(" repository =", " |repository ="));
            // Same file, new project: the editor's path takes the new project, then the solution
            // reports the rename from the old project name.
            this.editor.FilePath = new FilePath(renamed, Path.Combine(this.folder, "Renamed.csproj"));
            this.solution.Modified(new ProjectRenamedAction { FullName = file.ProjectFullName, NewFullName = this.editor.FilePath.ProjectFullName });
            this.engine.PerformCommandAndWait("ArrangeMock", new SelectionContext(this.editor.FilePath, new CodeSpan(this.editor.Caret, this.editor.Caret)), null);
            // The Load arrange shows the command saw the editor's latest text after both renames.
            Assert.Contains("        Mock.Arrange(() => repository.Load()).DoNothing();", this.editor.Text.Split('\n'));
        }

        [Fact]
        public void ASavedSettingsChangeReachesTheEngineWhichAnalyzesTheOpenFileAgain()
        {
            var underlinings = new UnderliningsManager();
            var colours = new SyntaxColorizationUI { UnderliningsManager = underlinings };
            colours.Initialize();
            // Disk holds an empty file; only the editor text has the call to M.
            var caret = new SelectionContext(this.Open("A.cs", string.Empty, "class A\n{\n    void M()\n    {\n        M();|\n    }\n}\n", colours), new CodeSpan(this.editor.Caret, this.editor.Caret));
            // A first round of analysis finishes before the setting changes.
            this.engine.RequestContext(caret);
            this.WaitForEngine();
            IUserSettings user = this.settings.GetUserSettings();
            // The change goes through a user settings object that is then saved, not through the
            // live settings object as in the first test.
            user.GetSettingObject<VisualAnalyzerSettings>().ColorIdentifiers.Value = true;
            this.settings.SaveUserSettings(user);

            // the file has not changed: only a recheck of the engine analyzes it again
            this.engine.RequestContext(caret);
            this.WaitForEngine();
            Assert.Equal(new[] { new CodeSpan(5, 9, 5, 10) }, underlinings.GetUnderlinings(this.editor.FilePath, (f, u) => u.Kind == EditorUnderliningKind.MethodIdentifier).Select(u => u.CodeSpan));
        }

        [Fact]
        public void TheQuickFixesOfASelectionTheIdeAsksAboutComeAndTheChosenOneIsApplied()
        {
            var context = new SelectionContextCommandAvailabilityHandler();
            var quickFixes = new QuickFixesUI { ErrorService = new ProgressBarServiceTests.Markers(), ContextHandler = context };
            var file = this.Open("A.cs", string.Empty, "class A\n{\n    private int Co|unt;\n\n    void M()\n    {\n        Count++;\n    }\n}\n", quickFixes);
            // Assigned after Open, since Open is what creates the engine.
            context.Engine = this.engine;
            quickFixes.Engine = this.engine;

            // Asks for the quick fixes at the caret; quickFixes was added to the data handler by
            // Open.
            context.RequestContext(new SelectionContext(file, new CodeSpan(this.editor.Caret, this.editor.Caret)));
            this.WaitForEngine();
            // The first fix offered renames the field, changing both its declaration and its use
            // in M.
            quickFixes.ApplyFix(0);
            this.WaitForEngine();

            Assert.Equal("class A\n{\n    private int count;\n\n    void M()\n    {\n        count++;\n    }\n}\n", this.editor.Text);
        }

        [Fact]
        public void AnIgnoredMarkerIsIgnoredAndStaysIgnoredInTheSolutionsUserSettings()
        {
            // A local solution with a solution file path, hiding the field of the same name; no
            // engine is started.
            var solution = new Solution { SolutionFullName = Path.Combine(this.folder, "App.sln") };
            var file = new FilePath(Path.Combine(this.folder, "Lib", "A.cs"));
            var ignored = new CodeMarker(file, new CodeSpan(3, 5, 3, 9), "CS_NamingConventions", CodeMarkerAppearance.Warning);
            var other = new CodeMarker(file, new CodeSpan(4, 5, 4, 9), "CS_NamingConventions", CodeMarkerAppearance.Warning);

            // Ignored through one settings service and read back through a second, new one, so the
            // result depends on what was stored in the solution's user settings.
            this.Markers(solution).Ignore(new[] { ignored });

            var reopened = this.Markers(solution);
            Assert.True(reopened.IsIgnoredMarker(ignored));
            // Same file and group but another span, so it is not ignored.
            Assert.False(reopened.IsIgnoredMarker(other));
        }

        /// <summary>
        /// The code marker service over a new settings service of the solution.
        /// </summary>
        CodeMarkerService Markers(ISolutionService solution)
        {
            ISettingsService settings = new CompositionContainer(new AssemblyCatalog(typeof(SettingsService).Assembly)).GetExportedValue<ISettingsService>();
            // The solution is opened on the settings service before the marker service is built on
            // it.
            settings.EngineSolutionOpened(solution.SolutionFullName);
            // No group definitions are given.
            return new CodeMarkerService(settings, solution) { CodeMarkerGroupDefinitions = new List<ICodeMarkerGroupDefinition>() };
        }

        /// <summary>
        /// Waits until the engine has done what it was asked before (a command that applies nowhere).
        /// </summary>
        void WaitForEngine()
        {
            // An empty selection context gives the command nothing to act on.
            this.engine.PerformCommandAndWait("ExpandSelection", new SelectionContext(), null);
        }

        /// <summary>
        /// Writes the file to the solution's folder and opens it in the editor with the editor's text ("|" the
        /// caret), then opens the solution as the application core does, with the engine's changes applied to the
        /// editor and the UI modules given.
        /// </summary>
        FilePath Open(string name, string diskText, string editorText, params IUIModule[] modules)
        {
            string path = Path.Combine(this.folder, name);
            // The disk copy exists before the engine starts.
            File.WriteAllText(path, diskText);
            // The file belongs to a Demo.csproj project in the same folder.
            this.editor.FilePath = new FilePath(path, Path.Combine(this.folder, "Demo.csproj"));
            this.editor.Set(editorText);
            // Installed before any module or engine runs, so calls meant for the UI thread go to
            // UIThread.
            UIThreadHelper.SetAdapter(new UIThread());
            // Added first, so the engine's changes to the text are applied to the editor.
            this.dataHandler.AddDataHandler(new EditorModificationsUI { EditorService = this.editor });
            foreach (IUIModule module in modules)
            {
                this.dataHandler.AddDataHandler(module);
            }

            // The engine is created only after the file, editor and handlers are ready, and gets
            // the data handler before the solution connection is made.
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine("ApplicationCoreTests", this.settings);
            this.engine.SetDataHandler(this.dataHandler);
            // The connection object is not kept; it gets the engine, editor, settings, the
            // solution service and the solution folder.
            new EngineSolutionConnection(this.engine, this.editor, this.settings, this.solution, this.folder);
            return this.editor.FilePath;
        }

        /// <summary>
        /// The IDE's UI thread: each call runs on a thread of its own, which the caller waits for.
        /// </summary>
        class UIThread : ThreadHelperAdapter
        {
            /// <summary>
            /// Per thread: true only on threads this adapter started, so CheckAccess is false on
            /// the test's own thread and any other.
            /// </summary>
            [ThreadStatic]
            static bool onUIThread;

            /// <summary>
            /// The dispatcher is ignored; no dispatcher is used.
            /// </summary>
            public override void SetDispatcher(Dispatcher dispatcher) { }

            public override bool CheckAccess() { return onUIThread; }

            public override void BeginInvoke(Action action) { this.BeginInvoke(action, DispatcherPriority.Normal); }

            /// <summary>
            /// Priority is ignored; the action runs on a new thread and the caller doesn't wait.
            /// </summary>
            public override void BeginInvoke(Action action, DispatcherPriority priority) { new Thread(() => { onUIThread = true; action(); }).Start(); }

            /// <summary>
            /// Wrapped as a function returning null so both overloads share the waiting path.
            /// </summary>
            public override void Invoke(Action action) { this.Invoke(() => { action(); return null; }); }

            /// <summary>
            /// Runs the function on a new thread and joins it, so the caller gets the result back
            /// as from a synchronous call.
            /// </summary>
            public override object Invoke(Func<object> func)
            {
                object result = null;
                var thread = new Thread(() => { onUIThread = true; result = func(); });
                thread.Start();
                thread.Join();
                return result;
            }
        }

        /// <summary>
        /// The arrange mock dialog when the user checks every member and confirms.
        /// </summary>
        class ArrangeEveryMember : ArrangeMockWidgetUIBase, IUIModule
        {
            public void Initialize() { }

            protected override void ShowArrangeMock(ArrangeMockData data)
            {
                // In place of a dialog, every member is marked for arranging and the arrange goes
                // on at once.
                data.Members.ForEach(member => member.ShouldArrange = true);
                this.ContinueMockArrange(data);
            }
        }

        class Solution : ISolutionService
        {
            /// <summary>
            /// Handlers are neither stored nor raised.
            /// </summary>
            public event Action SolutionClosed { add { } remove { } }

            /// <summary>
            /// Raised only by Modified.
            /// </summary>
            public event Action<List<ISolutionAction>, bool> SolutionModified;

            /// <summary>
            /// Wraps the action in a one-item list; the second argument is always false here.
            /// </summary>
            public void Modified(ISolutionAction action) { this.SolutionModified(new List<ISolutionAction> { action }, false); }

            public string SolutionFullName { get; set; }

            /// <summary>
            /// No project is known: every name gives null.
            /// </summary>
            public IProject GetProjectByFullName(string projectFullName) { return null; }
        }
        [Fact]
        public void ClientLogServiceWritesItsLogFileAndKeepsUnreportedExceptionsAside()
        {
            // A fresh folder for the log and unreported-exception directories, both process-wide
            // settings.
            var dir = Path.Combine(Path.GetTempPath(), "ide-log-" + Guid.NewGuid().ToString("N"));
            JustCodeConfig.JustCodeLogDirectory = Path.Combine(dir, "Logs");
            JustCodeConfig.JustCodeNotReportedExceptionsDirectory = Path.Combine(dir, "NotReported");
            var service = ClientSideLogService.Instance;

            service.EnsureInitialized();
            var mainLog = service.MainFileLogFullPath;
            // Initializing a second time must leave the main log path unchanged.
            service.EnsureInitialized();
            service.LogMessage("package initialized");
            service.LogException(new InvalidOperationException("shell not ready"));

            Assert.Equal(mainLog, service.MainFileLogFullPath);
            Assert.Equal(JustCodeConfig.JustCodeLogDirectory, Path.GetDirectoryName(mainLog));
            var log = ReadShared(mainLog);
            // The log holds a line with "Client (" besides the logged message.
            Assert.Contains("Client (", log);
            Assert.Contains("package initialized", log);
            // Exactly one file holds the unreported exception, named after the main log plus
            // "-client.txt".
            var unreported = Directory.GetFiles(JustCodeConfig.JustCodeNotReportedExceptionsDirectory).Single();
            Assert.Equal(Path.GetFileNameWithoutExtension(mainLog) + "-client.txt", Path.GetFileName(unreported));
            Assert.Contains("shell not ready", File.ReadAllText(unreported));
        }

        [Fact]
        public void QAActionReporterReportsTheStartupOnlyWhenTheCommandLineNamesAHarness()
        {
            var harness = new Harness();
            // A loopback address on a port that was free when FreePort ran.
            var address = "http://127.0.0.1:" + FreePort() + "/qa";
            // The host serves the single Harness instance.
            using (var host = new ServiceHost(harness))
            {
                host.AddServiceEndpoint(typeof(IActionReportingService), new BasicHttpBinding(), address);
                host.Open();

                // First without a reporting address, then with one; only the second call reports,
                // with the whole command line joined by spaces as data.
                QAActionReporter.Initialize(new[] { "/rootsuffix", "Exp" });
                QAActionReporter.Initialize(new[] { "/rootsuffix", "Exp", "-qaactionreportingaddress", address });

                Assert.True(harness.Reported.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal("Startup", harness.Action);
                Assert.Equal("/rootsuffix Exp -qaactionreportingaddress " + address, harness.Data);
                // A count of 1 shows the first Initialize sent nothing.
                Assert.Equal(1, harness.Count);
            }
        }

        /// <summary>
        /// Single instance mode is what lets ServiceHost be built from an existing object.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        class Harness : IActionReportingService
        {
            /// <summary>
            /// Set after the fields are written, so the waiting test reads them filled.
            /// </summary>
            public readonly ManualResetEventSlim Reported = new ManualResetEventSlim();
            public string Action;
            public string Data;
            public int Count;

            public void Report(string action, string data)
            {
                Action = action;
                Data = data;
                // Calls may arrive on service threads, so the count is incremented atomically.
                Interlocked.Increment(ref Count);
                Reported.Set();
            }
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free port; the listener is stopped and only the number
            // is kept.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the file be opened while another handle still has it open
            // for writing, which File.ReadAllText would refuse.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
