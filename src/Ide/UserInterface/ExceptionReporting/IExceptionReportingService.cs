using System;
using System.Collections.Generic;
using Telerik.JustCode.Common.Logging;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.UserInterface.ExceptionReporting
{
    /// <summary>
    /// Reports problems of the product to its maker.
    /// </summary>
    public interface IExceptionReportingService
    {
        /// <summary>
        /// The exceptions of the product that wait to be reported.
        /// </summary>
        IList<ExceptionInfo> PendingExceptions { get; }

        event EventHandler PendingExceptionsChanged;

        /// <summary>
        /// Lets the user report a marker shown on code that is correct.
        /// </summary>
        void ShowGoodCodeRedReportDialog(CodeMarker codeMarker);
    }
}
