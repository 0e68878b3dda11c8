/*
 * Client-side WCF callback that the engine service calls to read open-file snapshots and versions,
 * fetch formatter options and pass engine data to a handler. Calls that reach the settable
 * providers go through DoExecuteChecked, which turns any exception into a
 * FaultException<ExceptionInfo>. The providers must be set before the service calls back, or the
 * null reference comes back to the service as a fault. Logging calls skip this wrapping.
 */
using System;
using System.ServiceModel;
using Telerik.JustCode.CodeAnalysisService.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Common.Logging;
using Telerik.JustCode.Engine;

namespace Telerik.JustCode.CodeAnalysisService.Client
{
    /// <summary>
    /// Multiple concurrency without a synchronization context means callbacks can run in parallel
    /// on worker threads, so the providers may be called from several threads at once.
    /// </summary>
    [CallbackBehavior(
        ConcurrencyMode = ConcurrencyMode.Multiple,
        UseSynchronizationContext = false,
        IncludeExceptionDetailInFaults = true
        )]
    public class RemoteEngineCallback : IEngineServiceCallback
    {
        internal IVSOptionsProvider OptionsProvider { get; set; }

        internal IOpenFileInterface OpenFileInterface { get; set; }

        internal IEngineDataHandler<IEngineData> EngineDataHandler { get; set; }

        internal Action<IContinuableEngineData> ContinueInEngine { get; set; }

        public void FillSnapshot(FilePath path, out string content, out long version)
        {
            // A lambda cannot capture out parameters, so the results go into locals and are copied
            // out after the call returns.
            string contentRes = null;
            long versionRes = -1;
            this.ExecuteChecked(() => this.OpenFileInterface.FillSnapshot(path, out contentRes, out versionRes));
            content = contentRes;
            version = versionRes;
        }

        public long GetVersion(FilePath path)
        {
            return this.ExecuteChecked(() => this.OpenFileInterface.GetVersion(path));
        }

        public VSFormatterOptions GetVSFormatterOptions()
        {
            return this.ExecuteChecked(() => this.OptionsProvider.GetVSFormatterOptions());
        }

        public void HandleData(IEngineData data)
        {
            // ContinueInEngine is passed to the handler along with the data.
            this.ExecuteChecked(() => this.EngineDataHandler.HandleData(data, ContinueInEngine));
        }

        public void LogMessageWriteLine(string message)
        {
            // Messages are dropped when no listener is set.
            var logger = Telerik.JustCode.Common.Logger.VSOutputTraceListener;
            if (logger != null)
            {
                logger.WriteLine(message);
            }
        }

        public void ReportException(ExceptionInfo exceptionInfo)
        {
            Telerik.JustCode.Common.Logger.ReportException(exceptionInfo);
        }

        private void ExecuteChecked(Action action)
        {
            // The bool result is a placeholder that lets the void overload reuse the generic
            // wrapper.
            this.DoExecuteChecked<bool>(
                () =>
                {
                    action();
                    return true;
                });
        }

        private T ExecuteChecked<T>(Func<T> action)
        {
            return this.DoExecuteChecked(action);
        }

        private T DoExecuteChecked<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                // WCF sends a typed FaultException to the caller as a fault, so the service
                // receives the exception details without the channel itself faulting.
                throw new FaultException<ExceptionInfo>(new ExceptionInfo(ex), "Exception in engine callback");
            }
        }
    }
}
