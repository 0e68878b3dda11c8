/*
 * A MEF-exported analyzer module that logs what the engine passes it at analysis start, load and
 * store, and signals when a file's analysis completes. The log and the signal are static, so tests
 * read them without holding the instance the engine composes.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Threading;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Tests.Engine
{
    /// <summary>
    /// An analyzer module that the engine finds in the program's folder, as it finds any module dll
    /// there; it records what the engine hands it.
    /// </summary>
    [Export(typeof(IEngineModule))]
    public class RecordingAnalyzer : IAnalyzerModule
    {
        /// <summary>
        /// Shared by all instances and tests; entries read "analyze path: content", "load data" or
        /// "store data".
        /// </summary>
        public static readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();
        /// <summary>
        /// Auto-reset: each Set releases one waiter, then the event resets.
        /// </summary>
        public static readonly AutoResetEvent Analyzed = new AutoResetEvent(false);

        /// <summary>
        /// Filled in by MEF composition when the module is created.
        /// </summary>
        [Import]
        public Model Model { get; set; }

        public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged)
        {
        }

        public void AnalysisStarted(FileEntry file)
        {
            // Logs the file's text as the engine has it when analysis starts.
            Events.Enqueue("analyze " + file.GetFilePath().Path + ": " + file.Content);
        }

        public void Analyze(FileEntry file)
        {
        }

        public void Analyze(SyntaxTree ast)
        {
        }

        public void AnalysisCompleted(FileEntry file)
        {
            Analyzed.Set();
        }

        public void AnalysisCompleted()
        {
        }

        public void Load(EngineDataStream stream)
        {
            Events.Enqueue("load " + stream.ReadUTF());
        }

        public void Store(EngineDataStream stream)
        {
            // A fresh GUID per store, so a later "load" entry can be matched to the store that
            // wrote it.
            string data = Guid.NewGuid().ToString();
            stream.WriteUTF(data);
            Events.Enqueue("store " + data);
        }
    }
}
