/*
 * Hosts the analysis engine as a WCF named-pipe service inside a child process of the editor. Run
 * decodes startup options from an environment variable, sets up logging, and hooks the exit
 * triggers: unhandled exceptions, parent exit, and host fault or close. It then opens the service
 * host, starts a low-priority thread that dumps engine stack traces when a named event is set,
 * sets a named readiness event, and blocks forever. The shared ShutdownInProgress flag stops the
 * exit handlers from killing the process and makes the callback proxies return empty results
 * instead of calling the editor.
 */
using System;
using System.ServiceModel.Dispatcher;
using Telerik.JustCode.CodeAnalysisService.Common;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Common.Logging;
using Telerik.JustCode.Common;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Diagnostics;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Settings;
using Telerik.JustCode.VSExportedTypes.Options;
using NetDataContractSerializerContractBehavior;

namespace Telerik.JustCode.CodeAnalysisService.Server{
	public class CodeAnalysisServer
	{
		/// <summary>
		/// An int rather than a bool so Interlocked.Exchange can write it atomically; 0 reads as
		/// false and any other value as true.
		/// </summary>
		static int shutdownInProgress = 0;
		static internal bool ShutdownInProgress
		{
			get
			{
				return shutdownInProgress != 0;
			}
			set
			{
				Interlocked.Exchange(ref shutdownInProgress, value ? 1 : 0);
			}
		}

		/// <summary>
		/// Both handles start unsignaled and auto-reset, so each Set releases exactly one waiter.
		/// </summary>
		internal static readonly EventWaitHandle ShutdownAcknowledged = new EventWaitHandle(/*initialState*/ false, EventResetMode.AutoReset);
		internal static readonly EventWaitHandle ConnectionClosed = new EventWaitHandle(/*initialState*/ false, EventResetMode.AutoReset);

		/// <summary>
		/// On success this never returns, because the thread sleeps forever and the process ends
		/// only through Environment.Exit in a handler. Failures inside the outer try are logged,
		/// and then Run returns.
		/// </summary>
		public static void Run(IEngineModuleFactory moduleFactory, IToolEngine engine, IMetadataReader metadataReader, ISettingsService settingsService)
		{
			CheckedNetDataContractSerializer.ExecutingInAnalysisServer = true;
			Logger.LogService = ServerSideLogService.Instance;
			
			// This check and the decode below sit outside the outer try, so a missing or malformed
			// value reaches the caller instead of the log.
			string options = Environment.GetEnvironmentVariable("JUSTCODE_ANALYSIS_OPTIONS");
			if (options == null)
			{
				throw new Exception("Encoded options environment variable not set");
			}
			EngineServiceOptions engineOptions = EngineServiceOptions.FromEncodedString(options);
			// Without a log file name, verbosity is left unchanged and no file handler or
			// exception listener is registered.
			if (!string.IsNullOrEmpty(engineOptions.LogFileName))
			{
				ConfigureLogging(engineOptions.LogFileName, engineOptions.SynchronizedLoggingMutexPrefix, engineOptions.NotReportedExceptionsDirectory, engineOptions.NotReportedExceptionFileExtension, engineOptions.LogVerbosity);
			}
			Logger.LogMessage("Code analysis process started.");
			Logger.LogMessage("Framework Version:" + Environment.Version.ToString());
			
			try
			{
				Logger.LogVerbose("AssemblyLocator initialized.");

				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

				try
				{
					// GetProcessById throws if the parent has already exited or the pid is
					// invalid. The server then keeps running with no parent-exit hook and ends
					// only through the host handlers. EnableRaisingEvents must be true for Exited
					// to fire.
					Process parentProcess = Process.GetProcessById(engineOptions.ParentPid);
					parentProcess.EnableRaisingEvents = true;
					parentProcess.Exited += parentProcess_Exited;
				}
				catch
				{
				}
				Logger.LogVerbose("Parent process listener registered.");
				
				// The GUID makes the pipe unique per launch, and the same GUID names the trace and
				// readiness events, so both processes must use the same value.
				string address = "net.pipe://localhost/JustCode/" + engineOptions.AddressGuid;
				var engineService = new EngineService(engine, metadataReader, settingsService);
				Logger.LogVerbose("Engine service created.");
				using (ServiceHost serviceHost = new ServiceHost(engineService))
				{
					Logger.LogVerbose("ServiceHost created.");
					serviceHost.Faulted += serviceHost_Faulted;
					serviceHost.Closed += serviceHost_Closed;

					var engineServiceBinding = EngineServiceBindingFactory.CreateBinding();
					engineServiceBinding.SendTimeout = TimeSpan.FromMinutes(10);
					var endPoint = serviceHost.AddServiceEndpoint(typeof(IEngineService), engineServiceBinding, address);
					endPoint.Behaviors.Add(new ErrorLoggingEndpointBehavior());
					// The serializer behavior must be applied while the description can still
					// change, which means before Open builds the dispatchers.
					foreach (var endpoint in serviceHost.Description.Endpoints)
					{
						NetDataContractOperationBehavior.ApplyNetDataContractSerializerOperationBehavior(endpoint.Contract.Operations);						
					}
					Logger.LogVerbose("ServiceHost configured.");

					// The host is opened before readiness is signalled, so a client that waits on
					// the event finds the endpoint listening.
					serviceHost.Open();
					Logger.LogVerbose("ServiceHost opened.");

					// A named event that any process knowing the GUID can set to request one
					// stack-trace dump; auto-reset means each Set yields one dump.
					var whSignalEngineThreadTrace = new EventWaitHandle(/*initialState*/ false, EventResetMode.AutoReset, "JustCode.Service.WaitHandle.LogEngineTrace" + engineOptions.AddressGuid);
					// The loop never exits. Each exception is caught per iteration, so a failed
					// dump or failed logging does not end the thread.
					Thread handlerThread = new Thread(() =>
						{
							while (true)
							{
								try
								{
									Logger.LogSilently("Waiting for engine thread stack trace request");
									whSignalEngineThreadTrace.WaitOne();
									var signalTime = DateTime.Now;
									Logger.LogSilently("Engine dumper thread woke up at: " + signalTime);

									int workerThreads, completionPortThreads;
									ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);
									Logger.LogSilently("Server Threadpool available worker threads: " + workerThreads);
									Logger.LogSilently("Server Threadpool available completion port threads: " + completionPortThreads);
									Stopwatch sw = Stopwatch.StartNew();
									// Measures thread-pool latency. For example, if the pool is
									// starved and the item runs 300 ms after queuing, it logs
									// 300ms; the dump below does not wait for it.
									ThreadPool.QueueUserWorkItem((state) =>
										{
											Logger.LogSilently("Server Threadpool latency: " + sw.ElapsedMilliseconds + "ms");
										});

									Logger.LogSilently("Dumping engine thread stacktrace");
									try
									{
										engine.LogEngineThreadStackTrace();
									}
									catch (Exception stackDumpException)
									{
										Logger.LogSilently(stackDumpException, "Exception while dumping engine thread stacktrace");
									}
								}
								catch (Exception stQueryException)
								{
									Logger.LogSilently(stQueryException);
								}
							}
						});
					// A background thread does not keep the process alive, and lowest priority
					// keeps the watcher from competing with analysis work.
					handlerThread.Priority = ThreadPriority.Lowest;
					handlerThread.IsBackground = true;
					handlerThread.Start();
					Logger.LogVerbose("Timeout watcher registered.");

					// The launching process must create this event first; otherwise OpenExisting
					// throws, the outer catch logs the error, and Run returns without signalling
					// readiness.
					try
					{
					using (var wh = EventWaitHandle.OpenExisting("JustCode.Service.WaitHandle.Available" + engineOptions.AddressGuid))
					{
						wh.Set();
					}

						Logger.LogSilently("Code analysis service is ready.");

						Thread.Sleep(Timeout.Infinite);
						Logger.LogSilently("After infinite sleep- should never be reached.");
						Environment.Exit(-1);
					}
					catch
					{
						// Disposing the host below must not end the process before the error is logged.
						serviceHost.Closed -= serviceHost_Closed;
						serviceHost.Faulted -= serviceHost_Faulted;
						throw;
					}
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		/// <summary>
		/// Each case is written to both the silent and the regular log. Exceptions thrown while
		/// logging are swallowed so the handler itself never throws.
		/// </summary>
		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				if (e == null || e.ExceptionObject == null)
				{
					Logger.LogSilently("Unhandled Exception with null ExceptionObject");
					Logger.LogMessage("Unhandled Exception with null ExceptionObject");
				}
				else
					if (e.ExceptionObject is Exception)
					{
						Logger.LogSilently(e.ExceptionObject as Exception, "Unhandled Exception");
						Logger.LogException(e.ExceptionObject as Exception, "Unhandled Exception");
					}
					else
						if (e.ExceptionObject != null)
						{
							Logger.LogSilently("Unhandled Exception with ExceptionObject of type " + e.ExceptionObject.GetType());
							Logger.LogMessage("Unhandled Exception with ExceptionObject of type " + e.ExceptionObject.GetType());
						}
			}
			catch (Exception exception)
			{
				Logger.LogSilently(exception);
			}
		}

		/// <summary>
		/// When the parent exits, the server ends with code -1, unless a shutdown is already under
		/// way.
		/// </summary>
		static void parentProcess_Exited(object sender, EventArgs e)
		{
			try
			{
                if (!ShutdownInProgress)
				{
                    Logger.LogSilently("Parent Visual Studio process exited. Exiting server.");
					Environment.Exit(-1);
				}
			}
			catch (Exception exception)
			{
				Logger.LogSilently(exception);
			}
		}

		/// <summary>
		/// Verbosity is applied even when no file is configured; file initialization needs a
		/// non-null name.
		/// </summary>
		private static void ConfigureLogging(string logFileName, string synchronizedLoggingMutexPrefix, string notReportedExceptionsDirectory, string notReportedExceptionFileExtension, bool verboseLoggingEnabled)
		{
			Logger.IsVerboseEnabled = verboseLoggingEnabled;

			if (logFileName != null)
			{
				ServerSideLogService.Instance.EnsureInitialized(logFileName, synchronizedLoggingMutexPrefix, notReportedExceptionsDirectory, notReportedExceptionFileExtension);
			}
		}

		/// <summary>
		/// A faulted host can no longer serve, so the process ends unless shutdown is in progress;
		/// the Closed handler below follows the same rule.
		/// </summary>
		static void serviceHost_Faulted(object sender, EventArgs e)
		{
			try
			{
				if (!ShutdownInProgress)
				{
					Logger.LogSilently("Service host faulted. Exiting server.");
					Environment.Exit(-1);
				}
			}
			catch (Exception ex)
			{
				Logger.LogSilently(ex);
			}
		}

		static void serviceHost_Closed(object sender, EventArgs e)
		{
			try
			{
				if (!ShutdownInProgress)
				{
					Logger.LogSilently("Service host closed. Exiting server.");
					Environment.Exit(-1);
				}
			}
			catch (Exception ex)
			{
				Logger.LogSilently(ex);
			}
		}

		static void ApplyDispatchBehavior(ServiceHostBase serviceHostBase)
		{
			foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
			{
				foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
				{
					Console.WriteLine("Adding msg inspector to " + endpointDispatcher);
					endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ConsoleOutputMessageInspector());
				}
			}
		}
	}

	/// <summary>
	/// Forwards file snapshot and version queries to the editor callback. Once shutdown starts, it
	/// returns empty content and version 0 without calling back.
	/// </summary>
	class OpenFileInterfaceProxy : IOpenFileInterface
	{
		IEngineServiceCallback callback;
		public OpenFileInterfaceProxy(IEngineServiceCallback callback)
		{
			this.callback = callback;
		}

		public void FillSnapshot(Telerik.JustCode.CommonLanguageModel.FilePath path, out string content, out long version)
		{
			if (!CodeAnalysisServer.ShutdownInProgress)
			{
				callback.FillSnapshot(path, out content, out version);
			}
			else
			{
				version = 0;
				content = "";
			}
		}

		public long GetVersion(Telerik.JustCode.CommonLanguageModel.FilePath path)
		{
			if (!CodeAnalysisServer.ShutdownInProgress)
			{
				return callback.GetVersion(path);
			}
			return 0;
		}
	}


	/// <summary>
	/// Fetches formatter options from the editor once and caches them. ApplyNewSettings replaces
	/// the cache; a null cache, including one set by ApplyNewSettings(null), triggers a fresh fetch
	/// on the next read.
	/// </summary>
	class VSOptionsProviderProxy : IVSOptionsProvider
	{
		readonly IEngineServiceCallback callback;
		VSFormatterOptions optionsCache;

		public VSOptionsProviderProxy(IEngineServiceCallback callback)
		{
			this.callback = callback;
		}		

		public VSFormatterOptions GetVSFormatterOptions()
		{
			if (optionsCache == null)
				optionsCache = callback.GetVSFormatterOptions();

			return optionsCache;
		}

		public void ApplyNewSettings(VSFormatterOptions newVsFormatterOptions)
		{
			optionsCache = newVsFormatterOptions;
		}
	}

	/// <summary>
	/// Sends log lines to the editor's output through the callback and drops them once shutdown
	/// starts.
	/// </summary>
	class RemoteVSOutputLogWriter : ILogWriter
	{
		private IEngineServiceCallback callback;

		public RemoteVSOutputLogWriter(IEngineServiceCallback callback)
		{
			this.callback = callback;
		}

		public void WriteLine(string message)
		{
			if (!CodeAnalysisServer.ShutdownInProgress)
			{
				callback.LogMessageWriteLine(message);
			}
		}
	}
}
