using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.UserInterface.ExceptionReporting
{
    /// <summary>
    /// Reports problems of the product to its maker.
    /// </summary>
    public interface IExceptionReportingService
    {
        /// <summary>
        /// Lets the user report a marker shown on code that is correct.
        /// </summary>
        void ShowGoodCodeRedReportDialog(CodeMarker codeMarker);
    }
}
