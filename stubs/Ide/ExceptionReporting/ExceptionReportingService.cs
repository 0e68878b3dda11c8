/*
 * Stand-in for the report service of the maker, to which the product sends reports of markers
 * shown on correct code; that service is not available here. The report goes to the log.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.UserInterface.ExceptionReporting
{
    [Export(typeof(IExceptionReportingService))]
    public class ExceptionReportingService : IExceptionReportingService
    {
        public void ShowGoodCodeRedReportDialog(CodeMarker codeMarker)
        {
            Logger.LogMessage("Good code reported as {0}: {1} at {2} in {3}", codeMarker.Appearance, codeMarker.GroupID, codeMarker.CodeSpan, codeMarker.FilePath.Path);
        }
    }
}
