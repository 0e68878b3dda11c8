using System.Collections.Generic;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeAnalysisService.Client
{
    /// <summary>
    /// The engine in the analysis server program (AnalysisServer.exe, the Main of part 015), which
    /// the remote engine starts from the given folder.
    /// </summary>
    public class AnalysisServerEngine : RemoteEngine
    {
        public AnalysisServerEngine(ISettingsService settingsService,
            string codeAnalysisServerExecutableDirectory,
            string synchronizedLoggingMutexPrefix,
            string notReportedExceptionsDirectory,
            string notReportedExceptionFileExtension,
            List<string> extensionModules)
            : base(settingsService, codeAnalysisServerExecutableDirectory, synchronizedLoggingMutexPrefix,
                notReportedExceptionsDirectory, notReportedExceptionFileExtension, extensionModules)
        {
        }

        public override string GetServerExeName()
        {
            return "AnalysisServer.exe";
        }
    }
}
