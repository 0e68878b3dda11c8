/*
 * Runs the remote engine of the IDE side against the analysis server's engine service in one
 * process, and checks five things across that join: formatting and analysis of an editor's open
 * file, the editor's answers to arrange-mock and quick-fix data reaching server commands, which
 * types the channel serializer admits, engine exceptions surfacing as declared faults, and the
 * round trip of the server's start options through an environment variable. The constructor first
 * registers the callback inside an operation-context scope whose channel forwards to the remote
 * engine's own callback object. Only then does it write the service into the remote engine's
 * private field, so later client calls go straight to the service. Data the server sends back pass
 * through CopyThroughTheChannel, so the Editor sees serialized copies, and what it sets on them
 * takes effect only through the continuation it is handed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telerik.JustCode.CodeAnalysisService.Client;
using Telerik.JustCode.CodeAnalysisService.Common;
using Telerik.JustCode.CodeAnalysisService.Server;
using Telerik.JustCode.Common;
using Telerik.JustCode.Common.Logging;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Formatter;
using Telerik.JustCode.Integration.JustMock;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings.Implementation;
using Tests.Engine;
using Xunit;

namespace Tests.AnalysisServer
{
    /// <summary>
    /// The IDE side's remote engine and the analysis server's service, joined in this process as the
    /// duplex channel joins them: the named-pipe transport does not run here. The server side is built
    /// as the server's Main builds it. The remote engine is given no server program to start, and
    /// takes the service in place of the channel it would have opened.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class AnalysisServerTests : IDisposable
    {
        /// <summary>
        /// The editor on the IDE side: the text of its open files and its formatter options.
        /// </summary>
        class Editor : IOpenFileInterface, IEngineDataHandler<IEngineData>, IVSOptionsProvider
        {
            /// <summary>
            /// Text served for each open file, keyed by path; FillSnapshot reads it with the
            /// indexer, so asking for a path no test put here throws KeyNotFoundException.
            /// </summary>
            public readonly Dictionary<FilePath, string> Texts = new Dictionary<FilePath, string>();
            /// <summary>
            /// Texts of the replace-region changes the server sends; engine callbacks add to it and
            /// WaitForChange scans it, both under this list's lock.
            /// </summary>
            public readonly List<string> Changes = new List<string>();

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                content = this.Texts[path];
                // Snapshot and GetVersion both answer 1, so the version handed out with a text
                // always agrees with the one asked for later.
                version = 1;
            }

            public long GetVersion(FilePath path)
            {
                return 1;
            }

            /// <summary>
            /// Answers as the arrange mock dialog (every member checked) and the quick-fix menu (the first fix) do,
            /// and keeps the texts of the changes.
            /// </summary>
            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                var arrange = data as ArrangeMockData;
                var fixes = data as QuickFixesData;
                var modifications = data as ModificationsData;
                if (arrange != null)
                {
                    // Marking each member before continuing is what lets the arrange test find the
                    // arrangement for IRepository.Save among the changes.
                    arrange.Members.ForEach(member => member.ShouldArrange = true);
                    continueInEngine(arrange);
                }
                else if (fixes != null && fixes.Fixes.Count > 0)
                {
                    // The first entry is chosen only when the list has one; with an empty list
                    // nothing is continued from here.
                    fixes.SelectedFix = 0;
                    continueInEngine(fixes);
                }
                else if (modifications != null)
                {
                    lock (this.Changes)
                    {
                        // Only replace-region modifications are kept, as their new text; any other
                        // kind is dropped by OfType.
                        this.Changes.AddRange(modifications.Modifications.OfType<ReplaceTextRegionModification>().Select(m => m.Text));
                    }
                }
            }

            public VSFormatterOptions GetVSFormatterOptions()
            {
                // A fresh default options object on each call; ApplyNewSettings discards what it
                // is given, so nothing set through the provider is kept.
                return new VSFormatterOptions();
            }

            public void ApplyNewSettings(VSFormatterOptions newVsFormatterOptions)
            {
            }
        }

        /// <summary>
        /// The server's end of the callback channel: what the server's operation context hands the
        /// service, forwarding each call to the IDE side's callback object, the data as the channel's
        /// serializer copies it.
        /// </summary>
        class CallbackChannel : IEngineServiceCallback, IContextChannel
        {
            /// <summary>
            /// The IDE side's callback object, read out of the remote engine; every member below
            /// forwards to it.
            /// </summary>
            readonly IEngineServiceCallback callback;

            public CallbackChannel(IEngineServiceCallback callback)
            {
                this.callback = callback;
            }

            public void HandleData(IEngineData data)
            {
                // Only HandleData round-trips its argument through the serializer, so the Editor
                // receives a copy, as it would across processes; the other members pass arguments
                // and results straight through.
                this.callback.HandleData((IEngineData)CopyThroughTheChannel(data));
            }

            public VSFormatterOptions GetVSFormatterOptions() { return this.callback.GetVSFormatterOptions(); }
            public void FillSnapshot(FilePath path, out string content, out long version) { this.callback.FillSnapshot(path, out content, out version); }
            public long GetVersion(FilePath path) { return this.callback.GetVersion(path); }
            public void LogMessageWriteLine(string message) { this.callback.LogMessageWriteLine(message); }
            public void ReportException(ExceptionInfo exceptioninfo) { this.callback.ReportException(exceptioninfo); }

            /// <summary>
            /// The IContextChannel members are inert: State always reads Opened, the events accept
            /// and drop handlers, Open and Close do nothing, their Begin forms throw
            /// NotSupportedException and GetProperty answers null.
            /// </summary>
            public bool AllowOutputBatching { get; set; }
            public IInputSession InputSession { get { return null; } }
            public EndpointAddress LocalAddress { get { return null; } }
            public TimeSpan OperationTimeout { get; set; }
            public IOutputSession OutputSession { get { return null; } }
            public EndpointAddress RemoteAddress { get { return null; } }
            public string SessionId { get { return "in-process"; } }
            public IExtensionCollection<IContextChannel> Extensions { get { return null; } }
            public CommunicationState State { get { return CommunicationState.Opened; } }
            public event EventHandler Closed { add { } remove { } }
            public event EventHandler Closing { add { } remove { } }
            public event EventHandler Faulted { add { } remove { } }
            public event EventHandler Opened { add { } remove { } }
            public event EventHandler Opening { add { } remove { } }
            public void Abort() { }
            public void Close() { }
            public void Close(TimeSpan timeout) { }
            public IAsyncResult BeginClose(AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public void EndClose(IAsyncResult result) { }
            public void Open() { }
            public void Open(TimeSpan timeout) { }
            public IAsyncResult BeginOpen(AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public void EndOpen(IAsyncResult result) { }
            public T GetProperty<T>() where T : class { return null; }
        }

        /// <summary>
        /// A fresh folder per test, as xUnit builds one instance of the class per test; the N
        /// format writes the Guid as 32 hex digits without hyphens.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "AnalysisServerTests-" + Guid.NewGuid().ToString("N"));
        readonly Editor editor = new Editor();
        readonly IToolEngine serverEngine;
        readonly IEngineService service;
        readonly RemoteEngine client;

        /// <summary>
        /// Runs once per class: the home directory becomes the test assembly's folder, found by
        /// turning its CodeBase URI into a local path, and the MEF cache goes to a new temporary
        /// folder. These JustCodeConfig properties are static and shared, which is why the class
        /// sits in the JustCodeConfig collection, whose tests xUnit does not run in parallel.
        /// </summary>
        static AnalysisServerTests()
        {
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(AnalysisServerTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "AnalysisServerTests-MefCache-" + Guid.NewGuid());
        }

        public AnalysisServerTests()
        {
            Directory.CreateDirectory(this.folder);
            // Reset on every test to this instance's new folder, so each test starts with an empty
            // roaming user directory.
            JustCodeConfig.JustCodeRoamingUserDirectory = this.folder;

            // The server side, as the server's Main builds it.
            IEngineModuleFactory resolver = InProcessEngineServicesFactory.Instance.ModuleFactory;
            // One settings service, configured by the module factory and then passed to the
            // service's constructor.
            var settingsService = new EngineSettingsService();
            resolver.ConfigureSettingsService(settingsService);
            this.serverEngine = InProcessEngineServicesFactory.Instance.CreateEngine("AnalysisServerTests", null);
            // EngineService is looked up by its full name in the server's assembly; if the name
            // does not match, GetType returns null and CreateInstance throws
            // ArgumentNullException. The three arguments must fit its constructor in this order:
            // engine, metadata reader, settings service.
            Type serviceType = typeof(CodeAnalysisServer).Assembly.GetType("Telerik.JustCode.CodeAnalysisService.Server.EngineService");
            this.service = (IEngineService)Activator.CreateInstance(serviceType, this.serverEngine, InProcessEngineServicesFactory.Instance.MetadataReader, settingsService);

            // The IDE side: no server program in the folder, so the remote engine opens no channel.
            this.client = new AnalysisServerEngine(null, this.folder, "IdeExtensionLog", this.folder, ".txt", new List<string>());
            // RemoteEngine keeps its callback and its service in private fields, read and written
            // here by reflection; a renamed field makes PrivateField return null and this line
            // throw NullReferenceException.
            var callback = (RemoteEngineCallback)PrivateField("callback").GetValue(this.client);

            // The channel: Mono's operation context hands the service the channel it was made with as
            // the callback channel; the remote engine's calls go to the service.
            using (new OperationContextScope(new CallbackChannel(callback)))
            {
                // RegisterCallback has to run inside the scope: OperationContextScope makes its
                // context OperationContext.Current until it is disposed, and that context carries
                // the CallbackChannel.
                this.service.RegisterCallback();
            }

            // Written after registration, so the service already holds its callback channel when
            // the first client call reaches it.
            PrivateField("service").SetValue(this.client, this.service);
            // The one Editor answers the remote engine as data handler, options provider and
            // open-file interface.
            this.client.SetDataHandler(this.editor);
            this.client.SetOptionsProvider(this.editor);
            this.client.SetOpenFileInterface(this.editor);
        }

        public void Dispose()
        {
            // The server's data handler ends the process once the engine has shut down: shut down without it.
            this.serverEngine.SetDataHandler(this.editor);
            this.serverEngine.Shutdown(false, true);
            // The logger's trace listener is static and is cleared so it does not outlive this
            // instance.
            Logger.VSOutputTraceListener = null;
            // Only IOException is swallowed, as when a file is still held open; other failures of
            // the delete surface from Dispose.
            try { Directory.Delete(this.folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// The data as the channel's serializer copies it from one side to the other.
        /// </summary>
        static object CopyThroughTheChannel(object graph)
        {
            // Write and then read in memory; Position goes back to 0 because WriteObject leaves
            // the stream at its end. The checked serializer refuses types outside the engine's
            // messages, as the channel test shows with a StringBuilder.
            var serializer = new CheckedNetDataContractSerializer();
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, graph);
                stream.Position = 0;
                return serializer.ReadObject(stream);
            }
        }

        static FieldInfo PrivateField(string name)
        {
            // Non-public instance fields declared on RemoteEngine itself; GetField returns null
            // when none has the name.
            return typeof(RemoteEngine).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// The disk holds other text than the editor, so finding the editor's text in the recorded
        /// analysis shows the server read the open file through FillSnapshot and not from disk.
        /// </summary>
        [Fact]
        public void TheServerAnalyzesTheOpenFileFromTheEditorAndFormatsForTheIde()
        {
            string path = Path.Combine(this.folder, "Sample.cs");
            File.WriteAllText(path, "class OnDisk { }");
            string text = "class Sample{\nint count;\n}";
            this.editor.Texts[new FilePath(path)] = text;

            this.client.ConfigureMode(true, false, false, false, true);
            this.client.OpenSolution(new EngineSolution(this.folder), false, false);
            this.client.RegisterOpenFile(new FilePath(path));
            string formatted = new FormattingService(this.client).PreviewFormat(text, LanguageNames.CSharp, null);

            // The unindented text must come back with each brace on its own line and a four-space
            // indent; line endings are turned into \n before comparing.
            Assert.Equal("class Sample\n{\n    int count;\n}", formatted.Replace("\r\n", "\n"));
            // Analysis comes asynchronously: the loop waits on the recorder's signal 100 ms at a
            // time for up to 60 seconds, and the assertion after it fails if the event is still
            // missing.
            var end = DateTime.Now.AddSeconds(60);
            while (!RecordingAnalyzer.Events.Contains("analyze " + path + ": " + text) && DateTime.Now < end)
            {
                RecordingAnalyzer.Analyzed.WaitOne(100);
            }

            Assert.Contains("analyze " + path + ": " + text, RecordingAnalyzer.Events);
        }

        [Fact]
        public void TheArrangeMockAnswerAndTheChosenQuickFixReachTheirCommandsOnTheServer()
        {
            // Mock.cs declares a static Mock class in the namespace the arrangement's code calls
            // into, so the solution holds that type.
            File.WriteAllText(Path.Combine(this.folder, "Mock.cs"), "namespace Telerik.JustMock { public static class Mock { } }");
            var file = new FilePath(Path.Combine(this.folder, "A.cs"));
            this.editor.Texts[file] = "interface IRepository\n{\n    void Save();\n}\n\nclass A\n{\n    private int Count;\n\n    void M()\n    {\n        IRepository repository;\n    }\n}\n";
            File.WriteAllText(file.Path, this.editor.Texts[file]);
            this.client.OpenSolution(new EngineSolution(this.folder), false, false);
            this.client.RegisterOpenFile(file);

            this.client.PerformCommand("ArrangeMock", new SelectionContext(file, new CodeSpan(12, 21, 12, 21)));
            Assert.Contains("Mock.Arrange(() => repository.Save()).DoNothing();", this.WaitForChange("Mock.Arrange"));
            this.client.PerformCommand("QuickFixes", new SelectionContext(file, new CodeSpan(8, 19, 8, 19)));
            Assert.Equal("count", this.WaitForChange("count"));
        }

        [Fact]
        public void TheChannelReadsTheTypesOfTheEngineMessagesOnly()
        {
            // A dictionary of file paths to versions, as the engine's messages carry, must come
            // back equal; xUnit compares the two dictionaries by content.
            var versions = new Dictionary<FilePath, long> { { new FilePath(Path.Combine(this.folder, "A.cs")), 2 } };

            Assert.Equal(versions, CopyThroughTheChannel(versions));
            Assert.Throws<SerializationException>(() => CopyThroughTheChannel(new StringBuilder("text")));
        }

        /// <summary>
        /// The first change the editor got whose text holds the part; null when none came within a minute.
        /// </summary>
        string WaitForChange(string part)
        {
            // Polls every 100 ms for up to 60 seconds under the lock HandleData adds under,
            // searching changes in arrival order; a null result makes the caller's assertion fail.
            for (var end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(100))
            {
                lock (this.editor.Changes)
                {
                    string change = this.editor.Changes.FirstOrDefault(text => text.Contains(part));
                    if (change != null)
                    {
                        return change;
                    }
                }
            }

            return null;
        }

        [Fact]
        public void AnExceptionInTheEngineReachesTheIdeAsTheDeclaredFault()
        {
            // A name the fresh folder does not hold.
            string missing = Path.Combine(this.folder, "missing.dll");

            // Called on the service directly, the failure comes out as FaultException carrying
            // ExceptionInfo, with the exception's type name and a message that names the file.
            var fault = Assert.Throws<FaultException<ExceptionInfo>>(() => this.service.GetMetadataSignatureFileContent(missing, "Some.Type"));
            Assert.Equal(typeof(FileNotFoundException).FullName, fault.Detail.ExceptionTypeName);
            Assert.Contains("missing.dll", fault.Detail.ExceptionMessage);

            // The remote engine logs the fault and answers nothing, without keeping its caller waiting.
            var call = Task.Run(() => this.client.GetMetadataSignatureFileContent(missing, "Some.Type"));
            // Run on a task so that a hang shows as a failed Wait after 60 seconds instead of a
            // stuck test; the call must finish and return null.
            Assert.True(call.Wait(TimeSpan.FromSeconds(60)));
            Assert.Null(call.Result);
        }

        [Fact]
        public void EngineServiceOptionsSurviveTheEnvironmentVariable()
        {
            // The log file name holds a space and angle brackets and one module name a space and
            // an ampersand; the assertions below require these characters to come back through the
            // variable unchanged.
            var options = new EngineServiceOptions
            {
                AddressGuid = Guid.NewGuid(),
                ParentPid = 4120,
                LogFileName = Path.Combine(this.folder, "ide <1>.log"),
                LogVerbosity = true,
                SynchronizedLoggingMutexPrefix = "IdeExtensionLog",
                NotReportedExceptionsDirectory = this.folder,
                NotReportedExceptionFileExtension = ".txt",
                ExtensionModules = new List<string> { "a.dll", "b & c" }
            };
            // Set on this process, and it stays set after the test.
            Environment.SetEnvironmentVariable(EngineServiceConstants.OptionsEnvironmentVariableName, options.ToEncodedString());

            EngineServiceOptions read = EngineServiceOptions.FromEncodedString(Environment.GetEnvironmentVariable(EngineServiceConstants.OptionsEnvironmentVariableName));

            Assert.Equal(options.AddressGuid, read.AddressGuid);
            Assert.Equal(4120, read.ParentPid);
            Assert.Equal(options.LogFileName, read.LogFileName);
            Assert.True(read.LogVerbosity);
            Assert.Equal("IdeExtensionLog", read.SynchronizedLoggingMutexPrefix);
            Assert.Equal(this.folder, read.NotReportedExceptionsDirectory);
            Assert.Equal(".txt", read.NotReportedExceptionFileExtension);
            Assert.Equal(new[] { "a.dll", "b & c" }, read.ExtensionModules);
        }
    }
}
