/*
 * Each public request becomes a work item in a blocking queue, and the single background thread in
 * Run takes these items one at a time. Everything the work items touch (the modules, the file
 * sets, the solution and the queued commands) is used only on that thread. When the queue stays
 * empty while there is idle work, the thread analyzes the changed files and then runs the queued
 * commands until a request arrives. Analyze reads each file's text from the host or from disk,
 * compares versions, and then tells the analyzer modules which sources changed or went away before
 * it analyzes each file. Once a Shutdown request sets stopped, the loop ends and the Done events
 * of any items left in the queue are set without running them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CommonLanguageModel.Engine
{
    /// <summary>
    /// The language engine. It runs on a thread of its own and takes the host's requests in order.
    /// It knows the files of the open solution (a solution file's folder or a folder) and the files
    /// open in the host, whose text comes from the host's IOpenFileInterface. When the requests are
    /// done and it is not suspended, it parses the files that changed through their file language and
    /// runs the analyzer modules over them; then it runs the queued commands. The data of the
    /// modules goes to the registered data handler; their stored data is kept per solution in the
    /// persistence directory. Shutdown is answered with ShutdownAcknowledge when the engine takes the
    /// request and ShutdownComplete when it stored its data and stopped.
    /// </summary>
    public class CLMEngine
    {
        /// <summary>
        /// Counter specs with this category are answered from the in-memory counters dictionary,
        /// not from operating-system performance counters.
        /// </summary>
        public const string CounterCategory = "Engine";

        /// <summary>
        /// Milliseconds the thread waits for another request before it starts idle work, when
        /// delayWakeup is set. Requests that arrive within this time run before the analysis
        /// starts.
        /// </summary>
        private const int WakeupDelay = 500;

        /// <summary>
        /// One posted request. Done is set after Action has run or thrown, or at once when the
        /// engine has stopped and will never run it.
        /// </summary>
        class WorkItem
        {
            public string Name;
            public Action Action;
            public ManualResetEventSlim Done;
        }

        /// <summary>
        /// A command that waits for idle time. It then runs with an empty SelectionContext and the
        /// data it was queued with.
        /// </summary>
        class QueuedCommand
        {
            public string CommandIdentifier;
            public IEngineData Data;
        }

        private readonly IEngineModuleFactory moduleFactory;
        private readonly string name;
        private readonly Model model = new Model();
        /// <summary>
        /// The only channel from the callers to the engine thread. Run completes adding when it
        /// exits, and from then on Post returns an event that is already set.
        /// </summary>
        private readonly BlockingCollection<WorkItem> requests = new BlockingCollection<WorkItem>();
        private readonly Thread thread;
        /// <summary>
        /// Concurrent because Count and the Files update run on the engine thread while
        /// QueryPerformanceCounters reads from the callers' threads.
        /// </summary>
        private readonly ConcurrentDictionary<string, long> counters = new ConcurrentDictionary<string, long>();

        // state of the engine thread
        private List<IEngineModule> modules;
        /// <summary>
        /// Files whose text comes from the host through openFileInterface rather than from disk.
        /// </summary>
        private readonly HashSet<FilePath> openFiles = new HashSet<FilePath>();
        /// <summary>
        /// Files found under the solution's folder that some file language owns.
        /// </summary>
        private readonly HashSet<FilePath> solutionFiles = new HashSet<FilePath>();
        /// <summary>
        /// Entries that the next idle pass hands to Analyze. Because this is a set, an entry marked
        /// twice is analyzed once.
        /// </summary>
        private readonly HashSet<FileEntry> changedFiles = new HashSet<FileEntry>();
        /// <summary>
        /// Source IDs of removed entries. Analyze hands this set to the analyzers in Update and
        /// then replaces it with an empty set.
        /// </summary>
        private SetOfInt invalidSources = new SetOfInt();
        private readonly Queue<QueuedCommand> queuedCommands = new Queue<QueuedCommand>();
        private IOpenFileInterface openFileInterface;
        private IVSOptionsProvider optionsProvider;
        private EngineSolution solution;
        private string persistanceDirectory;
        private long persistanceMaxSize;
        /// <summary>
        /// When false, EnsureModules creates an empty module list, so nothing is analyzed and no
        /// command is found.
        /// </summary>
        private bool loadModules = true;
        private bool analyzeAllFilesAsOpen;
        private bool delayWakeup;
        private bool induceGC;
        private bool stopped;

        /// <summary>
        /// Volatile because Suspend and Resume set it from the callers' threads while the engine
        /// thread reads it.
        /// </summary>
        private volatile bool suspended;
        private volatile bool customPerformanceCounters;
        /// <summary>
        /// Volatile because LogEngineThreadStackTrace reads it from other threads.
        /// </summary>
        private volatile string currentWork;

        /// <summary>
        /// The thread starts at once. Language support and the ContinueInEngine callback are set
        /// first, so the first work item already finds them. As a background thread, it does not
        /// keep the process alive.
        /// </summary>
        public CLMEngine(IEngineModuleFactory moduleFactory, string name)
        {
            this.moduleFactory = moduleFactory;
            this.name = name;

            this.model.filespace.LanguageSupport = new CLMEngineLanguageSupport(moduleFactory.CreateFileLanguages(this.model));
            this.model.userinterface.ContinueInEngine = this.ContinueWithUserData;

            this.thread = new Thread(this.Run) { IsBackground = true, Name = "Engine " + name };
            this.thread.Start();
        }

        #region Configuration

        /// <summary>
        /// Adds an entry for the path and assembly. The language is looked up by name; an unknown
        /// name leaves the entry with the language AddEntry gave it.
        /// </summary>
        public void ConfigureEmptyFile(string path, string assembly, string language)
        {
            this.Post("ConfigureEmptyFile", () =>
            {
                var entry = this.model.filespace.AddEntry(new FilePath(path, assembly));
                var fileLanguage = this.model.filespace.LanguageSupport.GetFileLanguageByName(language);
                if (fileLanguage != null)
                {
                    entry.Language = fileLanguage;
                }
            });
        }

        /// <summary>
        /// A maxsize of zero or less turns off the trimming in StoreModuleData.
        /// </summary>
        public void SetPersistanceDirectory(string path, long maxsize)
        {
            this.Post("SetPersistanceDirectory", () =>
            {
                this.persistanceDirectory = path;
                this.persistanceMaxSize = maxsize;
            });
        }

        /// <summary>
        /// These settings apply to later requests only. loadModules matters only while the modules
        /// have not been created yet, because EnsureModules creates them only when the list is
        /// null.
        /// </summary>
        public void ConfigureMode(bool loadModules, bool analyzeAllFilesAsOpen, bool delayWakeup, bool induceGC, bool honorSharedSettings)
        {
            this.Post("ConfigureMode", () =>
            {
                this.loadModules = loadModules;
                this.analyzeAllFilesAsOpen = analyzeAllFilesAsOpen;
                this.delayWakeup = delayWakeup;
                this.induceGC = induceGC;
                this.model.settingscallback.HonorSharedSettings = honorSharedSettings;
            });
        }

        public void SetDataHandler(IEngineDataHandler<IEngineData> dataHandler)
        {
            this.Post("SetDataHandler", () => this.model.userinterface.Handler = dataHandler);
        }

        /// <summary>
        /// The provider is also kept in a field, so that VSFormatterSettingsChanged can pass it new
        /// options.
        /// </summary>
        public void SetOptionsProvider(IVSOptionsProvider optionsProvider)
        {
            this.Post("SetOptionsProvider", () =>
            {
                this.optionsProvider = optionsProvider;
                this.model.optionscallback.Provider = optionsProvider;
            });
        }

        public void SetSettingsProvider(ISettingsProvider sharedSettingsProvider)
        {
            this.Post("SetSettingsProvider", () => this.model.settingscallback.Provider = sharedSettingsProvider);
        }

        public void SetOpenFileInterface(IOpenFileInterface openFileInterface)
        {
            this.Post("SetOpenFileInterface", () => this.openFileInterface = openFileInterface);
        }

        public void SetMetadataCachePath(string cachePath)
        {
            this.Post("SetMetadataCachePath", () => this.moduleFactory.SetMetadataCachePath(cachePath));
        }

        /// <summary>
        /// This is not posted, so it takes effect at once. It lets QueryPerformanceCounters read
        /// counters of categories other than the engine's own.
        /// </summary>
        public void EnableCustomPerformanceCounters()
        {
            this.customPerformanceCounters = true;
        }

        #endregion

        #region Solution and files

        /// <summary>
        /// Opens the solution: the files under its folder that a file language owns. The modules'
        /// stored data of the solution is loaded unless recheck is set; the files are analyzed when
        /// nothing was loaded, or recheck or refreshAnalysis is set (otherwise only the open files).
        /// </summary>
        public void OpenSolution(EngineSolution solution, bool recheck, bool refreshAnalysis)
        {
            this.Post("OpenSolution", () =>
            {
                // The modules must exist before the old solution's data is stored and the new
                // solution's data is loaded.
                this.EnsureModules();
                // The data folder is derived from the solution path, so the previous solution's
                // data must be stored before this.solution changes.
                if (this.solution != null)
                {
                    this.StoreModuleData();
                }

                // Entries of the previous solution's files are removed, except those of open
                // files, whose text still comes from the host.
                foreach (var filePath in this.solutionFiles.Where(f => !this.openFiles.Contains(f)).ToList())
                {
                    var entry = this.model.filespace.GetEntry(filePath);
                    if (entry != null)
                    {
                        this.RemoveFile(entry);
                    }
                }

                this.solutionFiles.Clear();
                this.solution = solution;
                // With false, new files are not queued here; the loop below decides what gets
                // analyzed.
                this.SynchronizeSolutionFiles(false);

                // With recheck set, nothing is loaded and loaded is false, so the files are
                // analyzed again.
                bool loaded = !recheck && this.LoadModuleData();
                foreach (var entry in this.model.filespace.Entries)
                {
                    // This reads as open || ((!loaded || refreshAnalysis) && IsAnalyzed). For
                    // example, with data loaded and refreshAnalysis false, only the open files are
                    // queued. With nothing loaded and analyzeAllFilesAsOpen set, every entry is
                    // queued.
                    if (this.openFiles.Contains(entry.GetFilePath()) || (!loaded || refreshAnalysis) && this.IsAnalyzed(entry))
                    {
                        this.changedFiles.Add(entry);
                    }
                }
            });
        }

        /// <summary>
        /// The entry is queued even when its text may be unchanged; Analyze skips it if its version
        /// equals its analyzed version.
        /// </summary>
        public void RegisterOpenFile(FilePath filepath)
        {
            this.Post("RegisterOpenFile", () =>
            {
                this.EnsureModules();
                this.openFiles.Add(filepath);
                this.changedFiles.Add(this.model.filespace.AddEntry(filepath));
            });
        }

        public void UnregisterOpenFile(FilePath filepath)
        {
            this.Post("UnregisterOpenFile", () => this.CloseFile(filepath));
        }

        /// <summary>
        /// A rename is a close followed by an open. The old entry is removed unless its path is
        /// still a solution file.
        /// </summary>
        public void ReregisterOpenFile(FilePath oldfilepath, FilePath newfilepath)
        {
            this.Post("ReregisterOpenFile", () =>
            {
                this.CloseFile(oldfilepath);
                this.openFiles.Add(newfilepath);
                this.changedFiles.Add(this.model.filespace.AddEntry(newfilepath));
            });
        }

        /// <summary>
        /// Takes the files added to, changed in or removed from the solution's folder.
        /// </summary>
        public void SynchronizeFilesystem()
        {
            this.Post("SynchronizeFilesystem", () => this.SynchronizeSolutionFiles(true));
        }

        /// <summary>
        /// Brings the file of an editor selection up to date before the commands that follow.
        /// </summary>
        public void RequestContext(SelectionContext context)
        {
            this.Post("RequestContext", () => this.UpdateContext(context));
        }

        /// <summary>
        /// Only an editor selection in a known file does anything. That file is analyzed at once,
        /// outside the idle pass, and then the command availability is sent. Any other context
        /// sends nothing.
        /// </summary>
        private void UpdateContext(SelectionContext context)
        {
            FilePath filePath;
            CodeSpan selection;
            if (context != null && context.IsEditorSelection(out filePath, out selection))
            {
                var entry = this.model.filespace.GetEntry(filePath);
                if (entry != null)
                {
                    this.Analyze(new[] { entry });
                    this.model.userinterface.SendUserData(this.GetCommandAvailability(context, entry));
                }
            }
        }

        /// <summary>
        /// The engine commands that can execute on the selection, whether one of them asks for the visual aid
        /// tag there, and the visual aid's place: the caret, else the start of the selection.
        /// </summary>
        private SelectionContextCommandAvailability GetCommandAvailability(SelectionContext context, FileEntry entry)
        {
            var availability = new SelectionContextCommandAvailability(context, entry.Language.GetNameString());
            FilePath filePath;
            CodeSpan selection;
            Location caret;
            // The return value is ignored. The caret may not exist, and the next line handles that
            // case.
            context.IsEditorSelectionWithCaretPosition(out filePath, out selection, out caret);
            availability.VisualAidLocation = caret.Exists ? caret : selection.StartLocation;
            this.EnsureModules();
            // A model without command data, used only to ask the commands whether they can
            // execute.
            var solutionModel = new SolutionModel(this.model, this.modules) { ProjectFiles = this.solutionFiles };
            foreach (var command in this.modules.OfType<ICommandDefinition>().Where(c => c.CanExecute(solutionModel, context)))
            {
                availability.AvailableCommands.Add(new AvailableCommand(command.CommandIdentifier, command.Text));
                var module = command as CommandModuleBase;
                // With |=, one command that asks for the tag is enough. Only commands derived from
                // CommandModuleBase can ask.
                availability.ShouldShowVisualAidTag |= module != null && module.ShouldShowVisualAidTag(solutionModel, context);
            }

            return availability;
        }

        /// <summary>
        /// Recheck and UserSettingsChanged both post RecheckAll.
        /// </summary>
        public void Recheck()
        {
            this.Post("Recheck", this.RecheckAll);
        }

        public void UserSettingsChanged()
        {
            this.Post("UserSettingsChanged", this.RecheckAll);
        }

        public void VSFormatterSettingsChanged(VSFormatterOptions newVsFormatterOptions)
        {
            this.Post("VSFormatterSettingsChanged", () =>
            {
                // Without an options provider, the new options are dropped.
                if (this.optionsProvider != null)
                {
                    this.optionsProvider.ApplyNewSettings(newVsFormatterOptions);
                }
            });
        }

        #endregion

        #region Processing

        /// <summary>
        /// This is not posted, so it takes effect at once. HasIdleWork turns false, so Run waits
        /// for requests without a timeout and DoIdleWork returns at once. The queued-command loop
        /// also stops between commands. Posted requests still run.
        /// </summary>
        public void Suspend()
        {
            this.suspended = true;
        }

        public void Resume()
        {
            this.suspended = false;
            // The empty request wakes the thread, so it works out its timeout again and picks up
            // the idle work.
            this.Post("Resume", () => { });
        }

        /// <summary>
        /// Stores the modules' data and forgets the syntax trees nobody holds.
        /// </summary>
        public void Shrink()
        {
            this.Post("Shrink", () =>
            {
                this.StoreModuleData();
                this.model.trees.Shrink();
            });
        }

        public void ShrinkWorkingSet()
        {
            this.Post("ShrinkWorkingSet", () =>
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            });
        }

        public void Shutdown(bool freeMemory, bool waitForShutdownCompletion)
        {
            this.Post("Shutdown", () =>
            {
                // The acknowledgement goes out before the data is stored. Requests posted before
                // Shutdown have already run by this point.
                this.model.userinterface.SendUserData(new ExceptionalEventData(ExceptionalEventData.ExceptionalEventKind.ShutdownAcknowledge));

                this.StoreModuleData();
                if (freeMemory)
                {
                    // The modules are created again by EnsureModules if anything needs them
                    // afterwards.
                    this.modules = null;
                    this.model.trees.Shrink();
                }

                // Run leaves its loop after this item. Requests posted later have their Done set
                // without being run.
                this.stopped = true;
                this.model.userinterface.SendUserData(new ExceptionalEventData(ExceptionalEventData.ExceptionalEventKind.ShutdownComplete));
            });

            // Joining on the engine thread itself would never return, so the caller waits only
            // from another thread.
            if (waitForShutdownCompletion && Thread.CurrentThread != this.thread)
            {
                this.thread.Join();
            }
        }

        public void LogEngineThreadStackTrace()
        {
            // Reads only the volatile work name and the queue count, so any thread can call this.
            Logger.LogMessage(string.Format("Engine '{0}' is at: {1}; {2} requests are waiting.", this.name, this.currentWork ?? "idle", this.requests.Count));
        }

        public Dictionary<PerformanceCounterSpec, long> QueryPerformanceCounters(ICollection<PerformanceCounterSpec> performanceCounters)
        {
            var values = new Dictionary<PerformanceCounterSpec, long>();
            foreach (var spec in performanceCounters)
            {
                long value;
                if (spec.CategoryName == CounterCategory)
                {
                    // A counter never counted is missing from the dictionary, and TryGetValue then
                    // reports 0.
                    this.counters.TryGetValue(spec.CounterName, out value);
                    values[spec] = value;
                }
                else if (this.customPerformanceCounters)
                {
                    try
                    {
                        using (var counter = new PerformanceCounter(spec.CategoryName, spec.CounterName, true))
                        {
                            values[spec] = counter.RawValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A counter that cannot be read is logged and left out of the result.
                        Logger.LogSilently(ex, "Performance counter " + spec + " cannot be read");
                    }
                }
            }

            return values;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Queued commands run in order during idle time, after the analysis, with an empty
        /// SelectionContext.
        /// </summary>
        public void QueueCommand(string commandIdentifier, IEngineData data)
        {
            this.Post("QueueCommand", () => this.queuedCommands.Enqueue(new QueuedCommand { CommandIdentifier = commandIdentifier, Data = data }));
        }

        public void PerformCommand(string commandIdentifier, SelectionContext context)
        {
            this.PerformCommand(commandIdentifier, context, null);
        }

        /// <summary>
        /// Nothing is returned or awaited; the command runs when the engine thread reaches it.
        /// </summary>
        public void PerformCommand(string commandIdentifier, SelectionContext context, IEngineData data)
        {
            this.Post("PerformCommand " + commandIdentifier, () => this.Perform(commandIdentifier, context, data));
        }

        /// <summary>
        /// Performs the command with the data and returns its result when it is done.
        /// </summary>
        public object PerformCommandAndWait(string commandIdentifier, SelectionContext context, IEngineData data)
        {
            object result = null;
            // Wait blocks until the engine has run the request. If the engine has already stopped,
            // the event is set without running it and null is returned.
            this.Post("PerformCommand " + commandIdentifier, () => result = this.Perform(commandIdentifier, context, data)).Wait();
            return result;
        }

        /// <summary>
        /// Performs the command and waits for it at most for the timeout; a command still running
        /// then is asked to stop.
        /// </summary>
        public object PerformCommandWithTimeout(string commandIdentifier, SelectionContext context, IEngineData data, TimeSpan timeout)
        {
            object result = null;
            // On timeout, the running command is asked to stop and the method returns without
            // waiting further, so the result is then normally still null.
            if (!this.Post("PerformCommand " + commandIdentifier, () => result = this.Perform(commandIdentifier, context, data)).Wait(timeout))
            {
                this.StopCommand();
            }

            return result;
        }

        public void ContinueWithUserData(IContinuableEngineData data)
        {
            // A command that is running on the engine thread gets its answer at once. A posted
            // item would only run after that command had finished.
            if (Thread.CurrentThread == this.thread)
            {
                // answered while the command that asked still runs
                this.model.userinterface.Continue(data);
                return;
            }

            this.Post("ContinueWithUserData", () => this.model.userinterface.Continue(data));
        }

        /// <summary>
        /// This is not posted, so it reaches a command that is running now. Perform resets the flag
        /// before the next command.
        /// </summary>
        public void StopCommand()
        {
            this.model.stopcallback.RequestStop();
        }

        /// <summary>
        /// Performs the command with the data it was asked with on the current text of the selection's
        /// file, and sends the changes it made; the result is what the command left in its solution model.
        /// </summary>
        private object Perform(string commandIdentifier, SelectionContext context, IEngineData data)
        {
            this.EnsureModules();
            // The selection's file is analyzed and its command availability sent before the
            // command looks at the model.
            this.UpdateContext(context);
            // The first module with a matching identifier is used.
            var command = this.modules.OfType<ICommandDefinition>().FirstOrDefault(c => c.CommandIdentifier == commandIdentifier);
            if (command == null)
            {
                Logger.LogSilently("No engine command '" + commandIdentifier + "'");
                return null;
            }

            // The reset keeps an earlier stop request from ending this command.
            this.model.stopcallback.Reset();
            // The user interface is told this before each command.
            this.model.userinterface.CommandCompleted();
            var solutionModel = new SolutionModel(this.model, this.modules) { CommandData = data, ProjectFiles = this.solutionFiles };
            // When CanExecute is false, nothing runs and the result is the CommandResult of a
            // model the command never touched.
            if (command.CanExecute(solutionModel, context))
            {
                command.Execute(solutionModel, context);
                // Modifications are sent only after Execute returns. An exception skips them and
                // reaches the handler in Run or DoIdleWork.
                solutionModel.SendModifications();
                this.Count("CommandsPerformed");
            }

            return solutionModel.CommandResult;
        }

        #endregion

        #region Engine thread

        /// <summary>
        /// Callers may wait on the returned event. The IsAddingCompleted check covers the usual
        /// case after shutdown, and the catch covers a shutdown that happens between the check and
        /// Add, where BlockingCollection.Add throws InvalidOperationException.
        /// </summary>
        private ManualResetEventSlim Post(string workName, Action action)
        {
            var item = new WorkItem { Name = workName, Action = action, Done = new ManualResetEventSlim() };
            if (this.requests.IsAddingCompleted)
            {
                item.Done.Set();
                return item.Done;
            }

            try
            {
                this.requests.Add(item);
            }
            catch (InvalidOperationException)
            {
                // the engine has shut down
                item.Done.Set();
            }

            return item.Done;
        }

        private void Run()
        {
            while (!this.stopped)
            {
                WorkItem item;
                // For example, with idle work and delayWakeup set the wait is 500 ms; with idle
                // work and no delay it is 0, so idle work starts as soon as the queue is empty;
                // with no idle work the thread waits until a request comes. Requests always run
                // before idle work.
                int timeout = this.HasIdleWork() ? (this.delayWakeup ? WakeupDelay : 0) : Timeout.Infinite;
                if (!this.requests.TryTake(out item, timeout))
                {
                    this.DoIdleWork();
                    continue;
                }

                this.currentWork = item.Name;
                try
                {
                    // A failing request is logged and the loop goes on to the next one.
                    item.Action();
                }
                catch (Exception ex)
                {
                    Logger.LogSilently(ex, "Engine request " + item.Name + " failed");
                }
                finally
                {
                    this.currentWork = null;
                    // Done is set in every case, so a waiting caller is released even when the
                    // action threw.
                    item.Done.Set();
                }
            }

            // After the loop, no further item can be added, and each item still queued has its
            // Done set without running.
            this.requests.CompleteAdding();
            WorkItem rest;
            while (this.requests.TryTake(out rest))
            {
                rest.Done.Set();
            }
        }

        private bool HasIdleWork()
        {
            // Suspension hides all idle work, so Run waits for requests with no timeout while
            // suspended.
            return !this.suspended && (this.changedFiles.Count > 0 || this.invalidSources.Count > 0 || this.queuedCommands.Count > 0);
        }

        private void DoIdleWork()
        {
            if (this.suspended)
            {
                return;
            }

            try
            {
                this.currentWork = "Analysis";
                // The set is copied and cleared before the analysis, so entries marked later wait
                // for the next pass.
                var files = this.changedFiles.ToList();
                this.changedFiles.Clear();
                this.Analyze(files);

                // Commands run one at a time and stop as soon as a request arrives or the engine
                // is suspended. The rest wait for the next idle pass.
                while (this.queuedCommands.Count > 0 && this.requests.Count == 0 && !this.suspended)
                {
                    var command = this.queuedCommands.Dequeue();
                    this.currentWork = "PerformCommand " + command.CommandIdentifier;
                    this.Perform(command.CommandIdentifier, new SelectionContext(), command.Data);
                }
            }
            catch (Exception ex)
            {
                Logger.LogSilently(ex, "Engine analysis failed");
            }
            finally
            {
                this.currentWork = null;
            }
        }

        #endregion

        #region Analysis

        private void EnsureModules()
        {
            // The modules are created once and kept; only Shutdown with freeMemory drops them.
            if (this.modules == null)
            {
                this.modules = this.loadModules ? this.moduleFactory.CreateModules(this.model) : new List<IEngineModule>();
            }
        }

        private bool IsAnalyzed(FileEntry entry)
        {
            // With analyzeAllFilesAsOpen set, every entry counts as analyzed; otherwise only open
            // files do.
            return this.analyzeAllFilesAsOpen || this.openFiles.Contains(entry.GetFilePath());
        }

        private void RecheckAll()
        {
            foreach (var entry in this.model.filespace.Entries)
            {
                if (this.IsAnalyzed(entry))
                {
                    // Versions come from file write times or from the host, so -1 differs from
                    // them and Analyze takes the entry again even when its text has not changed.
                    entry.AnalyzedVersion = -1;
                    this.changedFiles.Add(entry);
                }
            }
        }

        private void CloseFile(FilePath filepath)
        {
            // A path that was not open does nothing.
            if (!this.openFiles.Remove(filepath))
            {
                return;
            }

            var entry = this.model.filespace.GetEntry(filepath);
            if (entry == null)
            {
                return;
            }

            // A solution file is read from disk again, because RefreshContent no longer takes the
            // host branch. Analyze takes it when the disk version differs from the host's version.
            if (this.solutionFiles.Contains(filepath))
            {
                // its text is the one on disk again
                if (this.IsAnalyzed(entry))
                {
                    this.changedFiles.Add(entry);
                }
            }
            else
            {
                this.RemoveFile(entry);
            }
        }

        /// <summary>
        /// The source ID goes to invalidSources so the analyzers drop its data at the next Analyze.
        /// Removing the entry from changedFiles keeps it from being analyzed.
        /// </summary>
        private void RemoveFile(FileEntry entry)
        {
            this.model.filespace.RemoveEntry(entry.GetFilePath());
            this.model.trees.Invalidate(entry);
            this.changedFiles.Remove(entry);
            this.invalidSources.Add(entry.SourceID);
        }

        /// <summary>
        /// Takes the files under the solution's folder that a file language owns; files that changed
        /// on disk since they were read are analyzed again, new files only when markNewFiles.
        /// </summary>
        private void SynchronizeSolutionFiles(bool markNewFiles)
        {
            string folder = this.GetSolutionFolder();
            if (folder == null)
            {
                return;
            }

            var found = new HashSet<FilePath>();
            // Every file under the folder, recursively, is checked, and each one is kept only if a
            // file language claims its path.
            foreach (string path in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
            {
                var filePath = new FilePath(path);
                if (this.model.filespace.LanguageSupport.GetFileLanguage(filePath) != null)
                {
                    found.Add(filePath);
                }
            }

            // Files gone from disk leave the solution. Their entries are removed unless the file
            // is open.
            foreach (var filePath in this.solutionFiles.Where(f => !found.Contains(f)).ToList())
            {
                this.solutionFiles.Remove(filePath);
                var entry = this.model.filespace.GetEntry(filePath);
                if (entry != null && !this.openFiles.Contains(filePath))
                {
                    this.RemoveFile(entry);
                }
            }

            foreach (var filePath in found)
            {
                // A file is new only when its path was not yet a solution file and no entry
                // existed for it, for example as an open file.
                bool isNew = this.solutionFiles.Add(filePath) && this.model.filespace.GetEntry(filePath) == null;
                var entry = this.model.filespace.AddEntry(filePath);
                // For example, an entry read at write time 100 whose file now has write time 200
                // counts as changed. An entry never read (Version < 0) does not count as changed.
                // A new file counts as changed only when markNewFiles is set, which
                // SynchronizeFilesystem does and OpenSolution does not.
                bool changed = isNew ? markNewFiles : entry.Version >= 0 && entry.Version != File.GetLastWriteTimeUtc(filePath.Path).Ticks;
                // Open files are skipped because their text comes from the host.
                if (changed && this.IsAnalyzed(entry) && !this.openFiles.Contains(filePath))
                {
                    this.changedFiles.Add(entry);
                }
            }

            this.counters["Files"] = this.model.filespace.Entries.Count();
        }

        private string GetSolutionFolder()
        {
            if (this.solution == null || string.IsNullOrEmpty(this.solution.solutionFilePath))
            {
                return null;
            }

            string path = this.solution.solutionFilePath;
            // solutionFilePath may name a folder or a file inside one, and the resulting folder
            // must exist.
            string folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
            return Directory.Exists(folder) ? folder : null;
        }

        /// <summary>
        /// Reads the current text of the file: from the host when it is open there, else from disk.
        /// </summary>
        private void RefreshContent(FileEntry entry)
        {
            FilePath filePath = entry.GetFilePath();
            if (this.openFiles.Contains(filePath) && this.openFileInterface != null)
            {
                // A snapshot is fetched when the host's version differs from the entry's version
                // or the entry was never read.
                if (this.openFileInterface.GetVersion(filePath) != entry.Version || entry.Version < 0)
                {
                    string content;
                    long version;
                    this.openFileInterface.FillSnapshot(filePath, out content, out version);
                    entry.SetContent(content, version);
                }
            }
            else if (File.Exists(filePath.Path))
            {
                // The file's last write time in UTC ticks serves as the version of text read from
                // disk.
                long version = File.GetLastWriteTimeUtc(filePath.Path).Ticks;
                if (version != entry.Version)
                {
                    entry.SetContent(File.ReadAllText(filePath.Path), version);
                }
            }
        }

        /// <summary>
        /// Runs the analyzer modules over those of the files whose text changed since they were last
        /// analyzed, after telling them which sources changed and which went away.
        /// </summary>
        private void Analyze(IEnumerable<FileEntry> files)
        {
            var modified = new SetOfInt();
            var toAnalyze = new List<FileEntry>();
            foreach (var entry in files)
            {
                this.RefreshContent(entry);
                // Only entries whose text version differs from the version last analyzed are
                // analyzed.
                if (entry.Version != entry.AnalyzedVersion)
                {
                    modified.Add(entry.SourceID);
                    toAnalyze.Add(entry);
                }
            }

            var invalid = this.invalidSources;
            // Returning early leaves invalidSources in place for a later pass.
            if (modified.Count == 0 && invalid.Count == 0)
            {
                return;
            }

            // The set handed to the analyzers is replaced before they are called.
            this.invalidSources = new SetOfInt();
            this.EnsureModules();
            var analyzers = this.modules.OfType<IAnalyzerModule>().ToList();

            // Every analyzer learns about the removed and modified sources before any file of this
            // pass is analyzed.
            this.ForEachModule(analyzers, analyzer => analyzer.Update(invalid, modified, true));

            foreach (var entry in toAnalyze)
            {
                entry.AnalyzeAsOpenFile = this.IsAnalyzed(entry);
                // Each file goes through AnalysisStarted, Analyze on the entry, Analyze on each
                // syntax tree, and then AnalysisCompleted.
                this.ForEachModule(analyzers, analyzer => analyzer.AnalysisStarted(entry));
                this.ForEachModule(analyzers, analyzer => analyzer.Analyze(entry));

                // Syntax trees are built only when there are analyzers and the entry has a
                // language.
                if (analyzers.Count > 0 && entry.Language != null)
                {
                    var trees = this.model.trees.GetSyntaxTrees(entry);
                    foreach (var tree in trees)
                    {
                        this.ForEachModule(analyzers, analyzer => analyzer.Analyze(tree));
                        // Each tree is released once every analyzer has seen it.
                        this.model.trees.ReleaseSyntaxTree(tree);
                    }
                }

                this.ForEachModule(analyzers, analyzer => analyzer.AnalysisCompleted(entry));
                // Because ForEachModule catches module failures, the file counts as analyzed even
                // when a module failed on it.
                entry.AnalyzedVersion = entry.Version;
                this.Count("FilesAnalyzed");
            }

            // This runs once per pass, even when only invalid sources and no files were handled.
            this.ForEachModule(analyzers, analyzer => analyzer.AnalysisCompleted());

            if (this.induceGC)
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// A failing module is logged, and the remaining modules still run.
        /// </summary>
        private void ForEachModule<T>(IEnumerable<T> modules, Action<T> action)
        {
            foreach (var module in modules)
            {
                try
                {
                    action(module);
                }
                catch (Exception ex)
                {
                    Logger.LogSilently(ex, "Engine module " + module.GetType().FullName + " failed");
                }
            }
        }

        private void Count(string counterName)
        {
            // A counter that is not there yet starts at 1.
            this.counters.AddOrUpdate(counterName, 1, (key, value) => value + 1);
        }

        #endregion

        #region Module data

        /// <summary>
        /// Null without a persistence directory or a solution path. Otherwise the folder name is
        /// the 40-digit hex SHA-1 of the lower-cased solution path, so different casings of one
        /// path share a folder.
        /// </summary>
        private string GetModuleDataFolder()
        {
            if (string.IsNullOrEmpty(this.persistanceDirectory) || this.solution == null || string.IsNullOrEmpty(this.solution.solutionFilePath))
            {
                return null;
            }

            using (var sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(this.solution.solutionFilePath.ToLowerInvariant()));
                return Path.Combine(this.persistanceDirectory, BitConverter.ToString(hash).Replace("-", string.Empty));
            }
        }

        /// <summary>
        /// Loads the stored data of each analyzer module; true when some module had data.
        /// </summary>
        private bool LoadModuleData()
        {
            // Each analyzer has one file, named by its type's full name plus .dat.
            string folder = this.GetModuleDataFolder();
            if (folder == null || !Directory.Exists(folder))
            {
                return false;
            }

            bool loaded = false;
            this.ForEachModule(this.modules.OfType<IAnalyzerModule>(), analyzer =>
            {
                string file = Path.Combine(folder, analyzer.GetType().FullName + ".dat");
                if (File.Exists(file))
                {
                    using (var stream = File.OpenRead(file))
                    {
                        analyzer.Load(new EngineDataStream(stream));
                    }

                    // This is set only after Load returns. A module whose Load throws is logged
                    // and does not count as loaded.
                    loaded = true;
                }
            });

            return loaded;
        }

        /// <summary>
        /// Stores the data of each analyzer module, then keeps the persistence directory within its
        /// size by deleting the oldest files.
        /// </summary>
        private void StoreModuleData()
        {
            string folder = this.GetModuleDataFolder();
            // Nothing is stored when the modules were never created or have been freed.
            if (folder == null || this.modules == null)
            {
                return;
            }

            Directory.CreateDirectory(folder);
            this.ForEachModule(this.modules.OfType<IAnalyzerModule>(), analyzer =>
            {
                // File.Create overwrites the module's previous file.
                using (var stream = File.Create(Path.Combine(folder, analyzer.GetType().FullName + ".dat")))
                {
                    var dataStream = new EngineDataStream(stream);
                    analyzer.Store(dataStream);
                    dataStream.Flush();
                }
            });

            if (this.persistanceMaxSize > 0)
            {
                // Trimming covers the whole persistence directory, including other solutions'
                // folders, and deletes the oldest write times first. For example, with a limit of
                // 100 and files of 60 (oldest), 30 and 40 bytes, the total of 130 drops to 70
                // after the first file is deleted, and trimming stops there.
                var files = new DirectoryInfo(this.persistanceDirectory).GetFiles("*", SearchOption.AllDirectories).OrderBy(f => f.LastWriteTimeUtc).ToList();
                long size = files.Sum(f => f.Length);
                foreach (var file in files)
                {
                    if (size <= this.persistanceMaxSize)
                    {
                        break;
                    }

                    size -= file.Length;
                    file.Delete();
                }
            }
        }

        #endregion
    }
}
