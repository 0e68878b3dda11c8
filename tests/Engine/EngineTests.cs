/*
 * Runs in-process engines from InProcessEngineServicesFactory against temp folders and observes
 * them through RecordingAnalyzer's static Events log and through DataRecorder, which keeps every
 * engine data item in a list guarded by a lock on it. EditorFiles serves in-editor text at version
 * 1, which the engine is expected to analyze instead of the disk text once the file is registered
 * as open. The static constructor sets the home and MEF cache folders before any engine is
 * created. Each test then sets up an engine, opens a folder as a solution and shuts the engine
 * down before reading what was recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Xunit;

namespace Tests.Engine
{
    [Collection("JustCodeConfig")]
    public class EngineTests
    {
        class DataRecorder : IEngineDataHandler<IEngineData>
        {
            /// <summary>
            /// Appended under a lock on the list itself.
            /// </summary>
            public readonly List<IEngineData> Data = new List<IEngineData>();

            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                lock (this.Data)
                {
                    this.Data.Add(data);
                }
            }
        }

        class EditorFiles : IOpenFileInterface
        {
            public readonly Dictionary<FilePath, string> Texts = new Dictionary<FilePath, string>();

            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for a path that is not in Texts,
            /// so only files put there can be read from the editor.
            /// </summary>
            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                content = this.Texts[path];
                version = 1;
            }

            public long GetVersion(FilePath path)
            {
                return 1;
            }
        }

        static EngineTests()
        {
            // As the host does: the program's folder (where this test dll with its module is), not
            // the folder the test runner copied Core.dll to.
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(EngineTests).Assembly.CodeBase).LocalPath);
            // A fresh cache folder for each run, so composition is not read from an earlier run's
            // cache.
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "EngineTests-MefCache-" + Guid.NewGuid());
        }

        /// <summary>
        /// A GUID gives each call its own empty folder.
        /// </summary>
        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "EngineTests-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ModuleFactoryComposesTheEngineModulesOfCore()
        {
            // The test expects a formatter and a naming rule from Core, RecordingAnalyzer from
            // this assembly, and the analyzer to hold a model.
            var modules = InProcessEngineServicesFactory.Instance.ModuleFactory.CreateModules(new Model());
            var names = modules.Select(m => m.GetType().FullName).ToList();

            Assert.Contains("Telerik.JustCode.Formatter.Formatter", names);
            Assert.Contains("Telerik.JustCode.NamingConventions.PascalCaseRule", names);
            Assert.Contains(typeof(RecordingAnalyzer).FullName, names);
            Assert.NotNull(modules.OfType<RecordingAnalyzer>().First().Model);
        }

        [Fact]
        public void EngineAnalyzesTheFolderAndTheOpenFileFromTheEditorAndAnswersShutdown()
        {
            string folder = NewFolder();
            string path = Path.Combine(folder, "Program.cs");
            File.WriteAllText(path, "class OnDisk { }");
            string other = Path.Combine(folder, "Sub", "Other.cs");
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            File.WriteAllText(other, "class Other { }");
            // A file that no language owns; no analyzer event is expected to mention it.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "no language owns this file");
            var editor = new EditorFiles();
            // The disk holds "class OnDisk { }", but the expected analysis of this path reads the
            // editor's text.
            editor.Texts[new FilePath(path)] = "class InEditor { }";
            var handler = new DataRecorder();

            IToolEngine engine = InProcessEngineServicesFactory.Instance.CreateEngine("Test", null);
            engine.SetDataHandler(handler);
            engine.SetOpenFileInterface(editor);
            engine.ConfigureMode(true, true, false, false, true);
            engine.OpenSolution(new EngineSolution(folder), false, false);
            engine.RegisterOpenFile(new FilePath(path));

            // Analysis runs after these calls return, so the checks poll for up to 60 seconds.
            Assert.True(SpinWait(() => RecordingAnalyzer.Events.Contains("analyze " + path + ": class InEditor { }")));
            Assert.True(SpinWait(() => RecordingAnalyzer.Events.Contains("analyze " + other + ": class Other { }")));
            // Checked once, right after the waits, with no polling of its own.
            Assert.DoesNotContain(RecordingAnalyzer.Events, e => e.Contains("notes.txt"));

            engine.Shutdown(false, true);

            var kinds = handler.Data.OfType<ExceptionalEventData>().Select(d => d.EventKind).ToArray();
            // Shutdown is expected to produce exactly two exceptional events, acknowledgment first
            // and then completion.
            Assert.Equal(new[] { ExceptionalEventData.ExceptionalEventKind.ShutdownAcknowledge, ExceptionalEventData.ExceptionalEventKind.ShutdownComplete }, kinds);
        }

        [Fact]
        public void ModuleDataStoredAtShutdownIsLoadedWhenTheSolutionOpensAgain()
        {
            string folder = NewFolder();
            string dataFolder = Path.Combine(folder, "data");

            // Events is static and shared with other tests, so only entries added after this
            // snapshot count as this test's stores.
            string[] before = RecordingAnalyzer.Events.ToArray();
            IToolEngine first = InProcessEngineServicesFactory.Instance.CreateEngine("First", null);
            first.SetPersistanceDirectory(dataFolder, 0);
            first.OpenSolution(new EngineSolution(folder), false, false);
            first.Shutdown(false, true);
            // Each "store X" line turns into the expected "load X" by dropping the six characters
            // of "store ".
            var stored = RecordingAnalyzer.Events.Except(before).Where(e => e.StartsWith("store ")).Select(e => "load " + e.Substring(6)).ToList();

            IToolEngine second = InProcessEngineServicesFactory.Instance.CreateEngine("Second", null);
            second.SetPersistanceDirectory(dataFolder, 0);
            second.OpenSolution(new EngineSolution(folder), false, false);
            second.Shutdown(false, true);

            Assert.NotEmpty(stored);
            // Any matching load line anywhere in the log, after the second engine has run,
            // satisfies the check.
            Assert.Contains(RecordingAnalyzer.Events, e => stored.Contains(e));
        }

        /// <summary>
        /// Re-checks the condition until it holds or 60 seconds pass, waiting up to 100 ms on
        /// RecordingAnalyzer.Analyzed between checks so that a signal ends a wait early. Returns
        /// false on timeout.
        /// </summary>
        static bool SpinWait(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }

                RecordingAnalyzer.Analyzed.WaitOne(100);
            }

            return true;
        }
    }
}
