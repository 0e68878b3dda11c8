/*
 * Declares the engine contract the host works through, in this process or in the analysis server,
 * and extends IEngine's PerformCommand. It adds setup members that take the host's data handler,
 * options and settings providers, open-file access and persistence directory. It adds members that
 * open a solution and keep the engine told of open files, setting changes and the filesystem. It
 * adds command variants that queue, carry data, block or time out. It also adds members that
 * suspend, resume, shrink and shut down the engine and report its performance counters.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Engine
{
    /// <summary>
    /// The language engine as the host drives it, in this process or in the analysis server.
    /// </summary>
    public interface IToolEngine : IEngine
    {
        void ConfigureEmptyFile(string path, string assembly, string language);

        void SetPersistanceDirectory(string path, long maxsize);

        void ConfigureMode(bool loadModules, bool analyzeAllFilesAsOpen, bool delayWakeup, bool induceGC, bool honorSharedSettings);

        void SetDataHandler(IEngineDataHandler<IEngineData> dataHandler);

        void SetOptionsProvider(IVSOptionsProvider optionsProvider);

        void SetSettingsProvider(ISettingsProvider sharedSettingsProvider);

        void SetOpenFileInterface(IOpenFileInterface openFileInterface);

        void OpenSolution(EngineSolution solution, bool recheck, bool refreshAnalysis);

        void Shutdown(bool freeMemory, bool waitForShutdownCompletion);

        void RegisterOpenFile(FilePath filepath);

        void UnregisterOpenFile(FilePath filepath);

        /// <summary>
        /// Takes both paths so a registration can follow a file from oldfilepath to newfilepath.
        /// </summary>
        void ReregisterOpenFile(FilePath oldfilepath, FilePath newfilepath);

        void Suspend();

        void Resume();

        void Recheck();

        void UserSettingsChanged();

        void VSFormatterSettingsChanged(VSFormatterOptions newVsFormatterOptions);

        void Shrink();

        void ShrinkWorkingSet();

        void SynchronizeFilesystem();

        void RequestContext(SelectionContext context);

        void QueueCommand(string commandIdentifier, IEngineData data);

        /// <summary>
        /// Overloads IEngine.PerformCommand with an extra data argument.
        /// </summary>
        void PerformCommand(string commandIdentifier, SelectionContext context, IEngineData data);

        /// <summary>
        /// Returns the command's result as object, which callers must cast themselves.
        /// </summary>
        object PerformCommandAndWait(string commandIdentifier, SelectionContext context, IEngineData data);

        /// <summary>
        /// Same as PerformCommandAndWait, but the caller's wait is bounded by timeout.
        /// </summary>
        object PerformCommandWithTimeout(string commandIdentifier, SelectionContext context, IEngineData data, TimeSpan timeout);

        void ContinueWithUserData(IContinuableEngineData data);

        void StopCommand();

        /// <summary>
        /// Returns a count for the requested performance counter specs, keyed by spec.
        /// </summary>
        Dictionary<PerformanceCounterSpec, long> QueryPerformanceCounters(ICollection<PerformanceCounterSpec> performanceCounters);

        void EnableCustomPerformanceCounters();

        void SetMetadataCachePath(string cachePath);

        void LogEngineThreadStackTrace();
    }
}
