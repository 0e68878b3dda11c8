using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Security.Permissions;
using Telerik.JustCode.Common;
using Telerik.JustCode.Common.Logging;

using PerformanceCounterSpec = Telerik.JustCode.CommonLanguageModel.PerformanceCounterSpec;
using IEngineData = Telerik.JustCode.CommonLanguageModel.IEngineData;
using IFilePath = Telerik.JustCode.CommonLanguageModel.IFilePath;
using FilePath = Telerik.JustCode.CommonLanguageModel.FilePath;
using ICodeIssue = Telerik.JustCode.CommonLanguageModel.ICodeIssue;
using IContinuableEngineData = Telerik.JustCode.CommonLanguageModel.IContinuableEngineData;
using SelectionContext = Telerik.JustCode.CommonLanguageModel.SelectionContext;
using EngineSolution = Telerik.JustCode.CommonLanguageModel.Data.EngineSolution;
using VSFormatterOptions = Telerik.JustCode.CommonLanguageModel.Data.VSFormatterOptions;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Core;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	[ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IEngineServiceCallback))]
	public interface IEngineService
	{
		//__________________________________
		//SERVICE SETTINGS/STATISTICS

		/// <summary>
		/// Register the callback instance. This should be called at the start of the session.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void RegisterCallback();

		/// <summary>
		/// Configures a previously unknown file before sending it for analysis
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void ConfigureEmptyFile(string path, string assembly, string language);

		/// <summary>
		/// Sets the directory where data can be persisted
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void SetPersistanceDirectory(string path, long maxsize);

		/// <summary>
		/// Opens a solution
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void OpenSolution(EngineSolution solution, bool recheck, bool refreshAnalysis);

		/// <summary>
		/// Orders the service to shutdown, should be called at the end of the session
		/// </summary>
		[OperationContract(IsTerminating = true)]
		[FaultContract(typeof(ExceptionInfo))]
		void Shutdown(bool waitForCompletion);

		/// <summary>
		/// Registers a file as being open in the host
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void RegisterOpenFile(FilePath filepath);

		/// <summary>
		/// Unregisters a file as being open in the host
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void UnregisterOpenFile(FilePath filepath);

		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void ReregisterOpenFile(FilePath oldfilepath, FilePath newfilepath);

		/// <summary>
		/// Suspends all processing in the service
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void Suspend();

		/// <summary>
		/// Resumes any suspended processes in the service
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void Resume();

		/// <summary>
		/// Orders the service to recheck everything
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void Recheck();

		/// <summary>
		/// Notifies the service of a change in settings that it may need to take into account
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void UserSettingsChanged();

		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void VSFormatterSettingsChanged(VSFormatterOptions newVsFormatterOptions);

		/// <summary>
		/// Orders the service to save its data to disk and free some memory in the process
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void Shrink();

		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void ShrinkWorkingSet();

		/// <summary>
		/// Explicitly requests the service to synchronize with its filesystem asynchronously
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void SynchronizeFilesystem();

		/// <summary>
		/// Requests a context based on current selection
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void RequestContext(SelectionContext context);

		/// <summary>
		/// Queues a given command that will be executed when an IdleInvocation is processed 
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void QueueCommand(string commandIdentifier, IEngineData data);

		/// <summary>
		/// Synchronously performs a command and pass the results in callbacks
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void PerformCommand(string commandIdentifier, SelectionContext context);

		/// <summary>
		/// Synchronously performs a command, including user data, and pass the results in callbacks
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void PerformCommandWitData(string commandIdentifier, SelectionContext context, IEngineData data);

		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		object PerformCommandAndWait(string commandIdentifier, SelectionContext context, IEngineData data);

		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		object PerformCommandWithTimeout(string commandIdentifier, SelectionContext context, IEngineData data, TimeSpan timeout);

		/// <summary>
		/// Provides user data to return to the service in response to a callback
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void ContinueWithUserData(IContinuableEngineData data);

		/// <summary>
		/// Stops the currently executing command to finish early
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void StopCommand();


		/// <summary>
		/// Retrieves metadata signature files for a given assembly or directory
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		string GetMetadataSignatureFileContent(string dllpath, string entrypath);

		/// <summary>
		/// Query live performance counters from the service for more complicated performance analysis
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		Dictionary<PerformanceCounterSpec, long> QueryPerformanceCounters(ICollection<PerformanceCounterSpec> performanceCounters);

		/// <summary>
		/// Enables or disables verbose logging
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void SetLoggingVerboseEnabled(bool isVerboseEnabled);

		/// <summary>
		/// Enables user-registered performance counters for the statistic-gathering mechanisms
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void EnableCustomPerformanceCounters();

		/// <summary>
		/// Sets the metadata cache path
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void SetMetadataCachePath(string cachePath);

		/// <summary>
		/// A function round-trip that serves only as a keep-alive ping to wake up the service after sleeping
		/// </summary>
		[OperationContract]
		void Ping();

		[OperationContract(IsOneWay = true)]
		void PingOneWay();

		/// <summary>
		/// Configures the service with mode based on existing running configuration file.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void ConfigureMode(bool loadModules, bool analyzeAllFilesAsOpen, bool delayWakeup, bool induceGC, bool honorSharedSettings);
	}

	/// <summary>
	/// Callback interface for callbacks to the server from the Engine
	/// </summary>
	public interface IEngineServiceCallback
	{
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void HandleData(IEngineData data);

		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		VSFormatterOptions GetVSFormatterOptions();

		/// <summary>
		/// Fills an in-memory text snapshot for a specified file
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void FillSnapshot(FilePath path, out string content, out long version);

		/// <summary>
		/// Retrieves the current version for the specified file
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		long GetVersion(FilePath path);

		[OperationContract(IsOneWay = true)]
		void LogMessageWriteLine(string message);

		[OperationContract]
		[FaultContract(typeof(ExceptionInfo))]
		void ReportException(ExceptionInfo exceptioninfo);
	}
}
