/*
 * Adapts a CLMEngine to the IToolEngine and IEngine interfaces by passing each call straight
 * through with the same arguments. It adds no state, locking or error handling, so threading,
 * ordering and failures all come from the wrapped engine. OpenSolution is the only call that
 * changes its input: it sends a new EngineSolution built from the caller's.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Logging;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.ModuleFactory
{
	public class InProcessEngine : IToolEngine, IEngine
	{
		/// <summary>
		/// Set once in the constructor with no null check. A null engine surfaces as a
		/// NullReferenceException on the first forwarded call.
		/// </summary>
		private readonly CLMEngine engine;

		public InProcessEngine(CLMEngine engine)
		{
			this.engine = engine;
		}

		/// <summary>
		/// The three strings are forwarded unchanged and in the same order.
		/// </summary>
		public void ConfigureEmptyFile(string path, string assembly, string language)
		{
			this.engine.ConfigureEmptyFile(path, assembly, language);
		}

		public void SetPersistanceDirectory(string path, long maxsize)
		{
			this.engine.SetPersistanceDirectory(path, maxsize);
		}

		public void SetDataHandler(IEngineDataHandler<IEngineData> dataHandler)
		{
			this.engine.SetDataHandler(dataHandler);
		}

		public void SetOptionsProvider(IVSOptionsProvider optionsProvider)
		{
			this.engine.SetOptionsProvider(optionsProvider);
		}

		/// <summary>
		/// InProcessEngineServicesFactory.CreateEngine calls this when it is given a settings
		/// service.
		/// </summary>
		public void SetSettingsProvider(ISettingsProvider sharedSettingsProvider)
		{
			this.engine.SetSettingsProvider(sharedSettingsProvider);
		}

		public void SetOpenFileInterface(IOpenFileInterface openFileInterface)
		{
			this.engine.SetOpenFileInterface(openFileInterface);
		}

		/// <summary>
		/// The engine receives a new EngineSolution constructed from the argument, not the caller's
		/// object itself.
		/// </summary>
		public void OpenSolution(EngineSolution solution, bool recheck, bool refreshAnalysis)
		{
			var copy = new EngineSolution(solution);
			this.engine.OpenSolution(copy, recheck, refreshAnalysis);
		}

		/// <summary>
		/// Both flags are passed through unchanged. This wrapper does not track whether shutdown
		/// has happened.
		/// </summary>
		public void Shutdown(bool freeMemory, bool waitForShutdownCompletion)
		{
			this.engine.Shutdown(freeMemory, waitForShutdownCompletion);
		}

		public void RegisterOpenFile(FilePath filepath)
		{
			this.engine.RegisterOpenFile(filepath);
		}

		public void UnregisterOpenFile(FilePath filepath)
		{
			this.engine.UnregisterOpenFile(filepath);
		}

		/// <summary>
		/// The old path comes first and the new path second, matching the engine's parameter order.
		/// </summary>
		public void ReregisterOpenFile(FilePath oldfilepath, FilePath newfilepath)
		{
			this.engine.ReregisterOpenFile(oldfilepath, newfilepath);
		}

		public void Suspend()
		{
			this.engine.Suspend();
		}

		public void Resume()
		{
			this.engine.Resume();
		}

		public void Recheck()
		{
			this.engine.Recheck();
		}

		public void UserSettingsChanged()
		{
			this.engine.UserSettingsChanged();
		}

		public void VSFormatterSettingsChanged(VSFormatterOptions newVsFormatterOptions)
		{
			this.engine.VSFormatterSettingsChanged(newVsFormatterOptions);
		}

		public void Shrink()
		{
			this.engine.Shrink();
		}

		public void SynchronizeFilesystem()
		{
			this.engine.SynchronizeFilesystem();
		}

		public void RequestContext(CommonLanguageModel.SelectionContext context)
		{
			this.engine.RequestContext(context);
		}

		public void QueueCommand(string commandIdentifier, IEngineData data)
		{
			this.engine.QueueCommand(commandIdentifier, data);
		}

		public void PerformCommand(string commandIdentifier, CommonLanguageModel.SelectionContext context)
		{
			this.engine.PerformCommand(commandIdentifier, context);
		}

		/// <summary>
		/// Each PerformCommand overload maps to the CLMEngine overload with the same parameters.
		/// </summary>
		public void PerformCommand(string commandIdentifier, CommonLanguageModel.SelectionContext context, IEngineData data)
		{
			this.engine.PerformCommand(commandIdentifier, context, data);
		}

		/// <summary>
		/// The engine's result is returned as an object exactly as received, with no cast or copy
		/// here.
		/// </summary>
		public object PerformCommandAndWait(string commandIdentifier, CommonLanguageModel.SelectionContext context, IEngineData data)
		{
			return this.engine.PerformCommandAndWait(commandIdentifier, context, data);
		}

		/// <summary>
		/// The timeout is forwarded untouched. Timeout behaviour belongs entirely to CLMEngine.
		/// </summary>
		public object PerformCommandWithTimeout(string commandIdentifier, CommonLanguageModel.SelectionContext context, IEngineData data, TimeSpan timeout)
		{
			return this.engine.PerformCommandWithTimeout(commandIdentifier, context, data, timeout);
		}

		public void LogEngineThreadStackTrace()
		{
			this.engine.LogEngineThreadStackTrace();
		}

		public void ShrinkWorkingSet()
		{
			this.engine.ShrinkWorkingSet();
		}

		public void ContinueWithUserData(IContinuableEngineData data)
		{
			this.engine.ContinueWithUserData(data);
		}

		public void StopCommand()
		{
			this.engine.StopCommand();
		}

		/// <summary>
		/// Returns the engine's dictionary directly; no copy is made here.
		/// </summary>
		public Dictionary<PerformanceCounterSpec, long> QueryPerformanceCounters(ICollection<PerformanceCounterSpec> performanceCounters)
		{
			return this.engine.QueryPerformanceCounters(performanceCounters);
		}

		public void EnableCustomPerformanceCounters()
		{
			this.engine.EnableCustomPerformanceCounters();
		}

		public void SetMetadataCachePath(string cachePath)
		{
			this.engine.SetMetadataCachePath(cachePath);
		}

		/// <summary>
		/// All five flags keep their order: modules, analyze-as-open, delayed wakeup, GC, then
		/// shared settings.
		/// </summary>
		public void ConfigureMode(bool loadModules, bool analyzeAllFilesAsOpen, bool delayWakeup, bool induceGC, bool honorSharedSettings)
		{
			this.engine.ConfigureMode(loadModules, analyzeAllFilesAsOpen, delayWakeup, induceGC, honorSharedSettings);
		}
	}
}
