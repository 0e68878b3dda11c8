/*
 * Implements the tool engine interface by forwarding each call to a separate analysis server
 * process over a duplex WCF named-pipe channel. The constructor starts one background executor
 * thread that runs queued delegates in order, then queues the launch of the server, so callers
 * never talk to the pipe from their own thread. Methods that return a value block until the
 * executor has run their delegate; the others only enqueue and return. Configuration handed in
 * (persistence directory, metadata cache path, handlers, open files, solution) is remembered, so
 * when the process exits, the channel faults or closes, or the 64-bit setting changes, the old
 * process is killed, pending work is dropped and a new process is started and replayed that state.
 * The live process and channel fields are guarded by lock(this), while launch and shutdown are
 * serialized by initializationLock.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.Common;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Telerik.JustCode.CodeAnalysisService.Common;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Utils;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel;
using System.IO;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeAnalysisService.Client
{
	/// <summary>
	/// Subclasses only have to supply the server executable file name; everything else about
	/// launching and talking to the server is shared here.
	/// </summary>
	public abstract class RemoteEngine : IToolEngine
	{
		public IMetadataReader RemoteMetadataReader{get;private set;}
		private const bool LogLongRunningOperationsToOutputWindow = false;
		/// <summary>
		/// Operations running longer than this many milliseconds are logged silently by
		/// ProcessQueue; 2500 ms is logged, exactly 2000 ms is not.
		/// </summary>
		private const long LongRunningOperationLimitMs = 2000;
		/// <summary>
		/// Held for the whole of StartProcess and Shutdown so a launch and a shutdown never
		/// interleave.
		/// </summary>
		private readonly object initializationLock = new object();
		
		/// <summary>
		/// Identify the live connection; the Faulted, Closed and Exited handlers compare their
		/// sender against these and ignore events from connections already abandoned.
		/// </summary>
		private IEngineService currentChannel = null;
		private Process currentProcess = null;
		private DuplexChannelFactory<IEngineService> currentChannelFactory = null;
		
		/// <summary>
		/// Channel returned by Service; it is set together with currentChannel in StartProcess but
		/// AbandonCurrentProcessAndChannel does not clear it, so it keeps pointing at the old proxy
		/// until the next launch replaces it.
		/// </summary>
		private IEngineService service;
		private RemoteEngineCallback callback;
		/// <summary>
		/// Last values passed in by callers, kept so ReconfigureEngine can replay them into a
		/// freshly started server.
		/// </summary>
		private EngineSolution solution;
		private string persistanceDirPath;
		private long persistanceMaxSize;

		private IEngineDataHandler<IEngineData> dataHandler;
		private IVSOptionsProvider optionsProvider;
		private IOpenFileInterface openFileInterface;

		/// <summary>
		/// Paths currently registered as open; added and removed only inside queued actions, so it
		/// is touched only on the executor thread, where ReconfigureEngine also reads it.
		/// </summary>
		private HashSet<FilePath> openfiles = new HashSet<FilePath>();
		/// <summary>
		/// Regenerated by every StartProcess; it is part of the pipe address and of both named wait
		/// handle names, so each launched server gets its own endpoint.
		/// </summary>
		private Guid addressGuid;
		private string metadataCachePath;
		List<string> extensionModules;

		
		
		private WcfExecutableQueue queue;
		protected ISettingsService settingsService;
		
		/// <summary>
		/// Value of the 64-bit setting captured at the last launch; OnSettingsChanged compares the
		/// current setting with it to decide whether a restart is needed.
		/// </summary>
		private bool processStartedWith64BitAllowed;
		
		private readonly string codeAnalysisServerExecutableDirectory;
		private readonly string synchronizedLoggingMutexPrefix;
		private readonly string notReportedExceptionsDirectory;
		private readonly string notReportedExceptionFileExtension;

		/// <summary>
		/// Combined with codeAnalysisServerExecutableDirectory in StartProcess; the launch throws
		/// FileNotFoundException if that file does not exist.
		/// </summary>
		public abstract string GetServerExeName();

		/// <summary>
		/// The callback and queue are created before the executor thread starts, and StartProcess
		/// is queued last, so the constructor returns before the server is up and any call made
		/// afterwards is queued behind the launch.
		/// </summary>
		public RemoteEngine(ISettingsService settingsService,
			string codeAnalysisServerExecutableDirectory,
			string synchronizedLoggingMutexPrefix,
			string notReportedExceptionsDirectory,
			string notReportedExceptionFileExtension,
			List<string> extensionModules)
		{
			this.settingsService = settingsService;

			this.codeAnalysisServerExecutableDirectory = codeAnalysisServerExecutableDirectory;

			this.synchronizedLoggingMutexPrefix = synchronizedLoggingMutexPrefix;
			this.notReportedExceptionsDirectory = notReportedExceptionsDirectory;
			this.notReportedExceptionFileExtension = notReportedExceptionFileExtension;

			this.extensionModules = extensionModules;

			this.RemoteMetadataReader = new RemoteMetadataReader(this);
			
			callback = new RemoteEngineCallback();
			// Continuation requests arriving through the callback are routed through
			// ContinueWithUserData and therefore through the queue.
			callback.ContinueInEngine = ContinueWithUserData;
			Logger.VerbosityChanged += Logger_VerbosityChanged;
			// These handlers may fire before the first launch finishes; both return early while
			// Service is still null.
			if (settingsService != null)
				settingsService.SettingsChanged += OnSettingsChanged;

			queue = new WcfExecutableQueue(this);
			// A single consumer thread keeps all service calls in enqueue order; IsBackground lets
			// the host process exit without waiting for it.
			Thread executor = new Thread(queue.ProcessQueue);
			executor.Name = "WCF Executor";
			executor.IsBackground = true;
			executor.Start();
			
			ExecuteChecked(StartProcess, "StartProcess");
		}
		
		/// <summary>
		/// Calls Service directly on the caller's thread without going through the queue, so it is
		/// not ordered with queued calls and runs against whatever channel is current at that
		/// moment.
		/// </summary>
		public void ConfigureEmptyFile(string path, string assembly, string language)
		{
			this.Service.ConfigureEmptyFile(path, assembly, language);
		}

		/// <summary>
		/// Runs as a queued action on the executor thread, both at construction and on every
		/// restart.
		/// </summary>
		private void StartProcess()
		{
			DuplexChannelFactory<IEngineService> channelFactory;
			Stopwatch timer;
			Process proc;
			EventWaitHandle handle;
			lock (initializationLock)
			{
				addressGuid = Guid.NewGuid();

				timer = Stopwatch.StartNew();

				// The handle is created with a name ending in addressGuid before the process is
				// launched; WaitOne below waits on it.
				using (handle = new EventWaitHandle(false, EventResetMode.AutoReset, "JustCode.Service.WaitHandle.Available" + addressGuid))
				{
					
					ProcessStartInfo info = new ProcessStartInfo();

					string serverExeName = GetServerExeName();
					string executablePath = Path.Combine(codeAnalysisServerExecutableDirectory, serverExeName);
					
					// Throwing here aborts the queued action; ProcessQueue catches and logs the
					// exception and the lock is released.
					if (!File.Exists(executablePath))
						throw new FileNotFoundException(string.Format("Could not find code analysis server executable {0}", serverExeName), serverExeName);

					// Launch options travel to the child as one encoded environment variable
					// rather than on the command line.
					string options = getEncodedOptions(addressGuid);
					info.EnvironmentVariables["JUSTCODE_ANALYSIS_OPTIONS"] = options;
					
					info.FileName = executablePath;
					
					info.WindowStyle = ProcessWindowStyle.Hidden;
					info.CreateNoWindow = true;
					info.UseShellExecute = false;
					// Output and error are redirected so the data-received handlers can log each
					// line; BeginOutputReadLine and BeginErrorReadLine must follow Start for those
					// events to fire.
					info.RedirectStandardOutput = true;
					info.RedirectStandardError = true;
					info.RedirectStandardInput = true;

					// Recorded at launch so a later settings change can be detected as different
					// from what this process was started under.
					processStartedWith64BitAllowed = Use64BitAnalysisProcessIfPossible();
					
					proc = new Process();
					// Without EnableRaisingEvents the Exited event is not raised and an unexpected
					// exit would not trigger a restart.
					proc.EnableRaisingEvents = true;
					proc.Exited += process_Exited;
					proc.OutputDataReceived += process_OutputDataReceived;
					proc.ErrorDataReceived += process_ErrorDataReceived;
					proc.StartInfo = info;
					proc.Start();
					
					proc.BeginOutputReadLine();
					proc.BeginErrorReadLine();
					
					Logger.LogSilently("Started engine service process id " + proc.Id);
					
					// Must be built from the same addressGuid that was sent to the child in the
					// options.
					string addressUri = "net.pipe://localhost/JustCode/" + addressGuid;

					Binding binding = EngineServiceBindingFactory.CreateBinding();
					// A factory left from a previous launch is aborted before it is replaced.
					if (currentChannelFactory != null)
						currentChannelFactory.Abort();
					channelFactory = new DuplexChannelFactory<IEngineService>(callback, binding,
					                                                       new EndpointAddress(addressUri));
					currentChannelFactory = channelFactory;
					NetDataContractOperationBehavior.ApplyNetDataContractSerializerOperationBehavior(channelFactory.Endpoint.Contract.Operations);
					channelFactory.Endpoint.Behaviors.Add(new ErrorLoggingEndpointBehavior());

					// Waits up to 90 seconds; on timeout it only logs and goes on to create the
					// channel anyway.
					bool signaled = handle.WaitOne(90 * 1000);
					if (!signaled)
					{
						Logger.LogMessage("Timeout while waiting for engine service");
					}
				}
				
				// Created after the using block, so the wait handle is already disposed by now.
				IEngineService newChannel = channelFactory.CreateChannel();
				// All three fields are published together under lock(this) so readers never see
				// the process of one launch with the channel of another.
				lock(this)
				{
					currentProcess = proc;
					currentChannel = newChannel;
					service = newChannel;
				}
				((ICommunicationObject)newChannel).Faulted += RemoteEngine_Faulted;
				((ICommunicationObject)newChannel).Closed += RemoteEngine_Closed;				
				
				Logger.LogSilently("Connection to engine service elapsed: " + timer.ElapsedMilliseconds);
				
				// Called last, once the channel is published and its Faulted and Closed handlers
				// are attached.
				newChannel.RegisterCallback();
			}
		}

		/// <summary>
		/// Packs the pipe guid, this process's id and the logger settings into EngineServiceOptions
		/// and returns them in encoded string form for the environment variable.
		/// </summary>
		string getEncodedOptions(Guid addressGuid)
		{			
			var opts = new EngineServiceOptions
			{
				AddressGuid = addressGuid,
				ParentPid = Process.GetCurrentProcess().Id,
				

				LogFileName = GetLogFileName(),
				LogVerbosity = Logger.IsVerboseEnabled,
				SynchronizedLoggingMutexPrefix = synchronizedLoggingMutexPrefix,

				NotReportedExceptionsDirectory = notReportedExceptionsDirectory,
				NotReportedExceptionFileExtension = notReportedExceptionFileExtension,

				ExtensionModules = extensionModules
			};
			return opts.ToEncodedString();
		}

		/// <summary>
		/// Without a settings service this returns false.
		/// </summary>
		protected bool Use64BitAnalysisProcessIfPossible()
		{
			if (settingsService == null)
				return false;
			return (bool)settingsService.Get<Telerik.JustCode.CommonSettings.AnalysisSettings>().Use64BitAnalysisProcess;
		}

		/// <summary>
		/// Falls back to "tests.log" when the logger has no current file name.
		/// </summary>
		private string GetLogFileName()
		{
			if (!String.IsNullOrEmpty(Logger.CurrentLogFullFileName))
				return Logger.CurrentLogFullFileName;
			else
				return "tests.log";
		}

		/// <summary>
		/// Read under lock(this); null until the first StartProcess has published a channel.
		/// </summary>
		private IEngineService Service
		{
			get
			{
				lock(this)
					return service;
			}
		}

		

		/// <summary>
		/// Like the other setters, stores the value before forwarding it, so a restart can replay
		/// it through ReconfigureEngine.
		/// </summary>
		public void SetPersistanceDirectory(string path, long maxsize)
		{
			ExecuteChecked(
				delegate
				{
					persistanceDirPath = path;
					persistanceMaxSize = maxsize;
					
					Service.SetPersistanceDirectory(path, maxsize);
				}, "SetPersistanceDirectory");
		}

		public void ConfigureMode(bool loadModules, bool analyzeAllFilesAsOpen, bool delayWakeup, bool induceGC, bool honorSharedSettings)
		{
			ExecuteChecked(
				delegate
				{
					Service.ConfigureMode(loadModules, analyzeAllFilesAsOpen, delayWakeup, induceGC, honorSharedSettings);
				}, "ConfigureMode");
		}

		/// <summary>
		/// Changes only local and callback state; the server is not called.
		/// </summary>
		public void SetDataHandler(IEngineDataHandler<IEngineData> dataHandler)
		{
			ExecuteChecked(
				delegate
				{
					this.dataHandler = dataHandler;
					callback.EngineDataHandler = dataHandler;
				}, "SetDataHandler");
		}

		public void SetOptionsProvider(IVSOptionsProvider optionsProvider)
		{
			ExecuteChecked(
				delegate
				{
					this.optionsProvider = optionsProvider;
					callback.OptionsProvider = optionsProvider;
				}, "SetOptionsProvider");
		}

		/// <summary>
		/// Intentionally empty; the shared settings provider is not used by this engine.
		/// </summary>
		public void SetSettingsProvider(ISettingsProvider sharedSettingsProvider)
		{
		}

		public void SetOpenFileInterface(IOpenFileInterface openFileInterface)
		{
			ExecuteChecked(
				delegate
				{
					this.openFileInterface = openFileInterface;
					callback.OpenFileInterface = openFileInterface;
				}, "SetOpenFileInterface");
		}

		/// <summary>
		/// The operation name reads solution.solutionFilePath on the caller's thread, before the
		/// action is queued.
		/// </summary>
		public void OpenSolution(EngineSolution solution, bool recheck, bool refreshAnalysis)
		{
			ExecuteChecked(
				delegate
				{
					this.solution = solution;
					Service.OpenSolution(solution, recheck, refreshAnalysis);
				}, "OpenSolution: " + solution.solutionFilePath);
		}

		/// <summary>
		/// Recorded in the set before forwarding so the file is registered again after a restart;
		/// the set holds each path once.
		/// </summary>
		public void RegisterOpenFile(FilePath filepath)
		{
			ExecuteChecked(
				delegate
				{
					if(!openfiles.Contains(filepath))
						openfiles.Add(filepath);
					Service.RegisterOpenFile(filepath);
				}, "RegisterOpenFile: " + filepath);
		}

		public void UnregisterOpenFile(FilePath filepath)
		{
			ExecuteChecked(
				delegate
				{
					if(openfiles.Contains(filepath))
						openfiles.Remove(filepath);
					Service.UnregisterOpenFile(filepath);
				}, "UnregisterOpenFile: " + filepath);
		}
		
		/// <summary>
		/// Moves the path in the local set from the old name to the new one, then tells the server.
		/// </summary>
		public void ReregisterOpenFile(FilePath oldfilepath, FilePath newfilepath)
		{
			ExecuteChecked(
				delegate
				{
					if(openfiles.Contains(oldfilepath))
						openfiles.Remove(oldfilepath);
					if(!openfiles.Contains(newfilepath))
						openfiles.Add(newfilepath);
					
					Service.ReregisterOpenFile(oldfilepath, newfilepath);
				}, "ReregisterOpenFile: " + oldfilepath + ", " + newfilepath);
		}

		public void Suspend()
		{
			ExecuteChecked(
				delegate
				{
					Service.Suspend();
				}, "Suspend");
		}

		public void Resume()
		{
			ExecuteChecked(
				delegate
				{
					Service.Resume();
				}, "Resume");
		}

		public void UserSettingsChanged()
		{
			ExecuteChecked(
				delegate
				{
					Service.UserSettingsChanged();
				}, "RefreshAnalysisAfterOptionsChange");
		}

		/// <summary>
		/// Requires SetOptionsProvider to have run earlier, since the provider is used right after
		/// the service call.
		/// </summary>
		public void VSFormatterSettingsChanged(VSFormatterOptions newVsFormatterOptions)
		{
			ExecuteChecked(
				delegate
				{
					Service.VSFormatterSettingsChanged(newVsFormatterOptions);
					optionsProvider.ApplyNewSettings(newVsFormatterOptions);
				}, "VSFormatterSettingsChanged");
		}

		public void Recheck()
		{
			ExecuteChecked(
				delegate
				{
					Service.Recheck();
				}, "Recheck");
		}

		public void Shrink()
		{
			ExecuteChecked(
				delegate
				{
					Service.Shrink();
				}, "Shrink");
		}

		public void ShrinkWorkingSet()
		{
			ExecuteChecked(
				delegate
				{
					Service.ShrinkWorkingSet();
				}, "ShrinkWorkingSet");
		}

		public void SynchronizeFilesystem()
		{
			ExecuteChecked(
				delegate
				{
					Service.SynchronizeFilesystem();
				}, "SynchronizeFilesystem");
		}
		
		public void IDontKnowWhyIHaveToBeHere()
		{
		}

		public void RequestContext(SelectionContext context)
		{
			ExecuteChecked(
				delegate
				{
					Service.RequestContext(context);
				}, "RequestContext");
		}

		public void QueueCommand(string commandIdentifier, IEngineData data)
		{
			ExecuteChecked(
				delegate
				{
					Service.QueueCommand(commandIdentifier, data);
				}, "QueueCommand: " + commandIdentifier);
		}

		public void PerformCommand(string commandIdentifier, SelectionContext context)
		{
			ExecuteChecked(
				delegate
				{
					Service.PerformCommand(commandIdentifier, context);
				}, "PerformCommand: " + commandIdentifier);
		}

		/// <summary>
		/// The type-name suffix is built on the caller's thread: empty when data is null, otherwise
		/// a comma and the data's type.
		/// </summary>
		public void PerformCommand(string commandIdentifier, SelectionContext context, IEngineData data)
		{
			string typename = (data == null) ? string.Empty : string.Format(", {0}", data.GetType());
			ExecuteChecked(
				delegate
				{
					Service.PerformCommandWitData(commandIdentifier, context, data);
				}, "PerformCommand: " + commandIdentifier + typename);
		}

		/// <summary>
		/// Blocks the caller until the executor has run this; if the queue is aborted first or the
		/// call throws, the wait is released with the result still null and null is returned.
		/// </summary>
		public object PerformCommandAndWait(string commandIdentifier, SelectionContext context, IEngineData data)
		{
			return ExecuteChecked(
				() => Service.PerformCommandAndWait(commandIdentifier, context, data), 
				"PerformCommandAndWait: " + commandIdentifier);
		}

		/// <summary>
		/// Logged under the same operation name as PerformCommandAndWait.
		/// </summary>
		public object PerformCommandWithTimeout(string commandIdentifier, SelectionContext context, IEngineData data, TimeSpan timeout)
		{
			return ExecuteChecked(
				() => Service.PerformCommandWithTimeout(commandIdentifier, context, data, timeout), 
				"PerformCommandAndWait: " + commandIdentifier);
		}

		/// <summary>
		/// Also reached from the callback's ContinueInEngine; data.GetType() is evaluated on the
		/// caller's thread, so data must not be null.
		/// </summary>
		public void ContinueWithUserData(IContinuableEngineData data)
		{
			ExecuteChecked(
				delegate
				{
					Service.ContinueWithUserData(data);
				}, "ContinueWithUserData: " + data.GetType());
		}

		public void StopCommand()
		{
			ExecuteChecked(
				delegate
				{
					Service.StopCommand();
				}, "StopCommand");
		}

		/// <summary>
		/// Waits for the answer; an abort or exception yields null instead of a dictionary.
		/// </summary>
		public Dictionary<PerformanceCounterSpec, long> QueryPerformanceCounters(ICollection<PerformanceCounterSpec> performanceCounters)
		{
			return ExecuteChecked(
				() => Service.QueryPerformanceCounters(performanceCounters), 
				"QueryPerformanceCounters");
		}

		public string GetMetadataSignatureFileContent(string dllpath, string entrypath)
		{
			return ExecuteChecked(
				() => Service.GetMetadataSignatureFileContent(dllpath, entrypath), 
				"GetMetadataSignatureFileContent");
		}

		public void EnableCustomPerformanceCounters()
		{
			ExecuteChecked(
				delegate { Service.EnableCustomPerformanceCounters(); },
				"EnableCustomPerformanceCounters");
		}

		public void SetMetadataCachePath(string cachePath)
		{
			ExecuteChecked(
				delegate
				{
					metadataCachePath = cachePath;
					Service.SetMetadataCachePath(cachePath);
				}, "SetMetadataCachePath");
		}
		
		
		
		/// <summary>
		/// A 32-bit process on 64-bit Windows sees PROCESSOR_ARCHITEW6432, so either variable equal
		/// to AMD64 counts as 64-bit; any other value gives false, and null is returned only if
		/// reading the environment throws.
		/// </summary>
		private bool? Is64BitOperatingSystem()
		{
			try
			{
				string architecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") ?? "";
				string architectureW6432 = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") ?? "";
				if (architecture.Equals("amd64", StringComparison.OrdinalIgnoreCase) ||
				    architectureW6432.Equals("amd64", StringComparison.OrdinalIgnoreCase))
					return true;
				else
					return false;
			}
			catch
			{
				return null;
			}
		}
		
		/// <summary>
		/// Once running, the server gets the new verbosity through a queued call; a server started
		/// later reads it from the launch options instead.
		/// </summary>
		private void Logger_VerbosityChanged(object sender, EventArgs e)
		{
			if (Service == null)
				return;	// HACK: settings changed before process started - will re-do after we've started the process anyway right after
			ExecuteChecked(
				() => Service.SetLoggingVerboseEnabled(Logger.IsVerboseEnabled),
				"LoggerVerbosityChanged");
		}
		
		/// <summary>
		/// Restarts the server only on a 64-bit OS with a live process and when the setting now
		/// differs from the launch value; for example, launched with it false and the user turning
		/// it on gives true != false and a restart. UserSettingsChanged is queued in every case,
		/// behind any restart.
		/// </summary>
		private void OnSettingsChanged(object sender, SettingsChangedEventArgs e)
		{
			if (Service == null)
				return;	// HACK: settings changed before process started - will re-do after we've started the process anyway right after
			
			Process proc;
			lock(this)
				proc = currentProcess;
			bool? is64BitOS = Is64BitOperatingSystem();
			if (is64BitOS.HasValue && is64BitOS.Value == true && proc != null
			    && Use64BitAnalysisProcessIfPossible() != processStartedWith64BitAllowed) // setting is stale
			{
				try
				{
					Logger.LogMessage("Restarting analysis process");
					lock(this)
					{
						AbandonCurrentProcessAndChannel();
					}
					// Pending work is dropped and its waiters released before the restart is
					// queued, so the restart is the next thing the executor runs.
					queue.AbortPendingExecutables();
					ExecuteChecked(
						delegate 
						{
							StartProcess();
							ReconfigureEngine();
						},
						"RestartAfter3264BitChanged");
				}
				catch (Exception ex)
				{
					Logger.LogException(ex, "Exception while restarting analysis engine.");
				}
			}
			UserSettingsChanged();
		}

		/// <summary>
		/// Fire and forget: exceptions are logged on the executor thread and never reach the
		/// caller.
		/// </summary>
		void ExecuteChecked(Action action, string operationName)
		{
			queue.EnqueueAction(action, operationName);
		}

		void ExecuteCheckedAndWaitForResponse(Action action, string operationName)
		{
			queue.EnqueueActionAndWaitForResponse(action, operationName);
		}

		/// <summary>
		/// Blocks until the executor runs the function and returns its result, which is null or
		/// default if it was aborted or threw.
		/// </summary>
		T ExecuteChecked<T>(Func<T> func, string operationName)
		{
			return queue.EnqueueFuncAndWaitForResponse(func, operationName);
		}

		/// <summary>
		/// Diagnostic run on the executor thread after a timeout: logs thread pool availability and
		/// latency, sets the server's trace event if it exists, sleeps two seconds, then tries a
		/// one-way and a round-trip ping, logging each outcome. The executor is blocked for at
		/// least those two seconds.
		/// </summary>
		void CheckConnection()
		{
			int iavail;
			int wavail;
			ThreadPool.GetAvailableThreads(out wavail, out iavail);
			Logger.LogSilently("UI Threadpool available worker threads: " + wavail);
			Logger.LogSilently("UI Threadpool available completion port threads: " + iavail);
			
			Stopwatch sw = Stopwatch.StartNew();
			ThreadPool.QueueUserWorkItem(delegate(object state)
			{
				Logger.LogSilently("UI Threadpool latency: " + sw.ElapsedMilliseconds + "ms");
			});
			
			Logger.LogMessage("Signalling server out-of-band to capture engine thread trace...");
			try
			{
				using (EventWaitHandle eventHandle = EventWaitHandle.OpenExisting("JustCode.Service.WaitHandle.LogEngineTrace"+addressGuid))
				{
					eventHandle.Set();
				}

			}
			catch (WaitHandleCannotBeOpenedException)
			{
				Logger.LogMessage("Signalling failed.");
			}
			Thread.Sleep(2000);
			Logger.LogMessage("Checking one-way ping...");
			try
			{
				Service.PingOneWay();
				Logger.LogMessage("OK");
			}
			catch (TimeoutException)
			{
				Logger.LogMessage("Timeout!");
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "One-way ping exception");
			}
			
			Logger.LogMessage("Checking ping...");
			try
			{
				Service.Ping();
				Logger.LogMessage("OK");
			}
			catch (TimeoutException)
			{
				Logger.LogMessage("Timeout!");
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Ping exception");
			}
		}

		/// <summary>
		/// Unhooks every event before talking to the server so the coming close and exit are not
		/// treated as failures that trigger a restart.
		/// </summary>
		public void Shutdown(bool freeMemory, bool waitForCompletion)
		{
			lock (initializationLock)
			{
				IEngineService currentChannelCopy;
				Process currentProcessCopy;
				lock(this)
				{
					currentChannelCopy = currentChannel;
					currentProcessCopy = currentProcess;
				}
				Logger.VerbosityChanged -= Logger_VerbosityChanged;
				if (settingsService != null)
					settingsService.SettingsChanged -= OnSettingsChanged;
				
				if (currentChannelCopy != null)
				{
					((ICommunicationObject)currentChannelCopy).Faulted -= RemoteEngine_Faulted;
					((ICommunicationObject)currentChannelCopy).Closed -= RemoteEngine_Closed;
				}
				
				if (currentProcessCopy != null)
					currentProcessCopy.Exited -= process_Exited;
				
				// Drops queued work so the Shutdown call runs next, and the caller waits for it to
				// finish.
				queue.AbortPendingExecutables();
				ExecuteCheckedAndWaitForResponse(
					() => Service.Shutdown(waitForCompletion), 
					"Shutdown");
				
				if (currentChannelCopy != null)
				{
					// Close is graceful; on a communication or timeout error the channel is
					// aborted instead.
					try
					{
						((ICommunicationObject)currentChannelCopy).Close();
					}
					catch (CommunicationException)
					{
						((ICommunicationObject)currentChannelCopy).Abort();
					}
					catch (TimeoutException)
					{
						((ICommunicationObject)currentChannelCopy).Abort();
					}
				}
				
				// Cleared so no later replay reopens the old solution.
				solution = null;
				
				// Only blocks on the process when the caller asked to wait for completion.
				if (waitForCompletion && currentProcessCopy != null)
				{
					currentProcessCopy.WaitForExit();
				}
			}
		}

		public void LogEngineThreadStackTrace()
		{
			// Always throws; this engine has no in-process engine thread to trace.
			throw new Exception("LogEngineThreadStackTrace() not supported in RemoteEngine.");
		}

		#region Private members

		/// <summary>
		/// Runs inside the queued restart action, so each call here only enqueues; the replays
		/// execute after the restart action returns, in this order, with open files registered
		/// before the solution is reopened (recheck true, no refresh) and Resume last. Fields never
		/// set are replayed as null.
		/// </summary>
		private void ReconfigureEngine()
		{
			SetPersistanceDirectory(persistanceDirPath, persistanceMaxSize);
			SetMetadataCachePath(metadataCachePath);
			SetDataHandler(dataHandler);
			SetOptionsProvider(optionsProvider);
			SetOpenFileInterface(openFileInterface);
			foreach (var openfile in openfiles)
			{
				RegisterOpenFile(openfile);
			}
			if (solution != null)
				OpenSolution(solution, true, false);
			Resume();
		}

		/// <summary>
		/// Ignores a close from any channel other than the current one; otherwise abandons the
		/// process, drops pending work and queues a restart.
		/// </summary>
		private void RemoteEngine_Closed(object sender, EventArgs e)
		{
			try
			{
				Logger.LogMessage("remote process communication closed");
				lock(this)
				{
					if(currentChannel != sender)
						return;

					//abort current process
					AbandonCurrentProcessAndChannel();
				}

				queue.AbortPendingExecutables();
				ExecuteChecked(
					delegate
					{
						//and spawn another one
						StartProcess();
						ReconfigureEngine();
					}, "RestartAfterRemoteEngineClosed");
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Exception while restarting analysis engine after the comm. channel was closed.");
			}
		}

		/// <summary>
		/// Same sequence as the Closed handler, triggered by a faulted channel.
		/// </summary>
		private void RemoteEngine_Faulted(object sender, EventArgs e)
		{
			try
			{
				Logger.LogMessage("remote process communication faulted");
				lock(this)
				{
					if(currentChannel != sender)
						return;

					//abort current process
					AbandonCurrentProcessAndChannel();
				}

				queue.AbortPendingExecutables();
				ExecuteChecked(
					delegate
					{
						//and spawn another one
						StartProcess();
						ReconfigureEngine();
					}, "RestartAfterRemoteEngineFaulted");
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Exception while restarting analysis engine after the comm. channel was faulted.");
			}
		}

		/// <summary>
		/// The exited process is logged, unhooked and disposed first; the restart only follows if
		/// it is still the current process, since abandoned processes no longer match by reference.
		/// </summary>
		private void process_Exited(object sender, EventArgs e)
		{
			try
			{
				Process process = sender as Process;
				Logger.LogMessage("remote process exited - id: " + process.Id + " - exit code: " + process.ExitCode);
				process.Exited -= process_Exited;
				process.Dispose();
				lock(this)
				{
					if(currentProcess != sender)
						return;
					
					//abort current process
					AbandonCurrentProcessAndChannel();
				}

				queue.AbortPendingExecutables();
				ExecuteChecked(
					delegate
					{
						//and spawn another one
						StartProcess();
						ReconfigureEngine();
					}, "RestartAfterProcessExit") ;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Exception while restarting analysis engine after the engine exited unexpectedly.");
			}
		}
		
		
		/// <summary>
		/// A null Data marks the end of the stream and is skipped; trailing CR/LF is trimmed before
		/// logging.
		/// </summary>
		private void process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			try
			{
				Process process = sender as Process;
				if (e.Data != null)
					Logger.LogSilently("Process {0} Error Output: {1}", process.Id, e.Data.TrimEnd('\r', '\n'));
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Exception while logging process error output.");
			}
		}

		private void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			try
			{
				Process process = sender as Process;
				if (e.Data != null)
					Logger.LogSilently("Process {0} Output: {1}", process.Id, e.Data.TrimEnd('\r', '\n'));
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Exception while logging process output.");
			}
		}

		/// <summary>
		/// Handlers are removed before Abort and Kill so tearing down does not re-enter the restart
		/// handlers; a failure to kill is ignored. Both fields end up null, while service is left
		/// as is.
		/// </summary>
		private void AbandonCurrentProcessAndChannel()
		{
			lock(this)
			{
				if (currentChannel != null)
				{
					((ICommunicationObject)currentChannel).Faulted -= RemoteEngine_Faulted;
					((ICommunicationObject)currentChannel).Closed -= RemoteEngine_Closed;
					try
					{
						((ICommunicationObject)currentChannel).Abort();
					}
					catch (Exception ex)
					{
						Logger.LogSilently(ex, "Exception while aborting channel.");
					}
				}
				if (currentProcess != null)
				{
					currentProcess.Exited -= process_Exited;
					try
					{
						currentProcess.Kill();
						currentProcess.Close();
					}
					catch
					{
						// process already killed
					}
				}
				currentChannel = null;
				currentProcess = null;
			}
		}
		
		
		
		#endregion
		
		
		/// <summary>
		/// Many producer threads, one consumer (ProcessQueue); items run strictly in enqueue order
		/// unless an abort discards them.
		/// </summary>
		private class WcfExecutableQueue
		{
			/// <summary>
			/// wh is null for fire-and-forget actions and set for callers that wait; result holds a
			/// Func's return value.
			/// </summary>
			private class QueuedExecutable
			{
				public Delegate del;
				public System.Threading.AutoResetEvent wh;
				public object result;
				public string operationName;
			}
			
			RemoteEngine engine;
			
			private object queueLock = new object();
			private IList<QueuedExecutable> queuedExecutables = new List<QueuedExecutable>();

			/// <summary>
			/// Set by AbortPendingExecutables and checked before each item of the batch being run;
			/// reset when a new batch is taken.
			/// </summary>
			bool abortPendingExecutables;

			public WcfExecutableQueue(RemoteEngine engine)
			{
				this.engine = engine;
			}
			
			public void EnqueueAction(Action a, string operationName)
			{
				lock (queueLock)
				{
					queuedExecutables.Add(new QueuedExecutable{del = a, operationName=operationName});
					Monitor.Pulse(queueLock);
				}
			}
			
			/// <summary>
			/// Waits without a timeout; released when the function completes or throws, or when the
			/// queue is aborted.
			/// </summary>
			public T EnqueueFuncAndWaitForResponse<T>(Func<T> f, string operationName)
			{
				QueuedExecutable exec = new QueuedExecutable { del = f, wh = new System.Threading.AutoResetEvent(false), operationName=operationName };
				lock (queueLock)
				{
					queuedExecutables.Add(exec);
					Monitor.Pulse(queueLock);
				}
				exec.wh.WaitOne();
				return (T)exec.result;
			}
			
			public void EnqueueActionAndWaitForResponse(Action a, string operationName)
			{
				QueuedExecutable exec = new QueuedExecutable { del = a, wh = new System.Threading.AutoResetEvent(false), operationName=operationName };
				lock (queueLock)
				{
					queuedExecutables.Add(exec);
					Monitor.Pulse(queueLock);
				}
				exec.wh.WaitOne();
			}

			/// <summary>
			/// Releases every waiter, empties the queue and raises the abort flag so items already
			/// taken by the executor are skipped too.
			/// </summary>
			public void AbortPendingExecutables()
			{
				lock (queueLock)
				{
					foreach (QueuedExecutable pending in queuedExecutables)
						if (pending.wh != null)
							pending.wh.Set();
					queuedExecutables.Clear();
					abortPendingExecutables = true;
					Monitor.Pulse(queueLock);
				}
			}

			/// <summary>
			/// Takes the whole queue as one batch under the lock, then runs it outside the lock so
			/// producers are not blocked while calls are in flight.
			/// </summary>
			public void ProcessQueue()
			{
				List<QueuedExecutable> shortLock = new List<QueuedExecutable>();

				while(true)
				{
					lock(queueLock)
					{
						while(queuedExecutables.Count == 0)
						{
							Monitor.Wait(queueLock);
							// After an abort pulses an empty queue, the flag is cleared and the
							// thread waits again.
							abortPendingExecutables = false;
						}

						shortLock.AddRange(queuedExecutables);
						queuedExecutables.Clear();
						abortPendingExecutables = false;
					}

					foreach(QueuedExecutable exec in shortLock)
					{
						// Checked per item, so an abort during a batch skips its remaining items
						// but still releases their waiters.
						lock(queueLock)
						{
							if(abortPendingExecutables)
							{
								if (exec.wh != null)
									exec.wh.Set();
								continue;
							}
						}

						try
						{
							Stopwatch sw = Stopwatch.StartNew();
							// DynamicInvoke with no arguments; for an Action the result is null,
							// and exceptions from the delegate arrive wrapped in
							// TargetInvocationException.
							exec.result = exec.del.DynamicInvoke(new object[0]);
							long elapsed = sw.ElapsedMilliseconds;
							// The waiter is released before the elapsed time is logged.
							if (exec.wh != null)
								exec.wh.Set();
							if (elapsed > LongRunningOperationLimitMs)
								Logger.LogSilently("Engine operation {0} elapsed {1}ms", exec.operationName, elapsed);
						}
						catch(Exception ex)
						{
							// The waiter is released before the timeout diagnostics, which take at
							// least two seconds.
							if (exec.wh != null)
								exec.wh.Set();
							if (ex.IsCausedBy<TimeoutException>())
							{
								Logger.LogMessage("Service timeout on engine operation {0}", exec.operationName);
								engine.CheckConnection();
							}
							Logger.LogException(ex, String.Format("Exception on engine operation {0}", exec.operationName));
							if (exec.wh != null)
								exec.wh.Set();
						}
					}
					shortLock.Clear();
				}
			}
		}
	}
}
