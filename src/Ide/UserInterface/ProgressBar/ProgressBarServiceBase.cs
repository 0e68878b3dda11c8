using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.ExceptionReporting;

namespace Telerik.JustCode.UserInterface.ProgressBar
{
    /// <summary>
    /// The progress bar service without its view, which the IDE version's part draws. It counts the
    /// errors the editor underlines in each file: the code markers that the code marker service shows
    /// as errors and that the user does not ignore. Each change of a file's underlinings reports the
    /// solution's count as the finished analysis, with the error state when there is one. Each
    /// exception that comes to wait for its report has the view check the pending exceptions on the UI
    /// thread. A double click on the view opens the product's error list.
    /// </summary>
    public abstract class ProgressBarServiceBase : IProgressBarService
    {
        private readonly ICodeMarkerService errorService;
        private readonly ITaskListService taskListService;
        private readonly Dictionary<FilePath, int> errorsPerFile = new Dictionary<FilePath, int>();
        private IUnderliningsManager underliningsManager;

        protected ProgressBarServiceBase(IApplicationService applicationService, ICodeMarkerService errorService, IExceptionReportingService exceptionReportingService, ITaskListService taskListService)
        {
            this.ApplicationService = applicationService;
            this.errorService = errorService;
            this.ExceptionReportingService = exceptionReportingService;
            this.taskListService = taskListService;
            exceptionReportingService.PendingExceptionsChanged += (sender, e) => UIThreadHelper.BeginInvoke(this.CheckForPendingExceptions);
        }

        public IApplicationService ApplicationService { get; private set; }

        public IExceptionReportingService ExceptionReportingService { get; private set; }

        [Import]
        public IUnderliningsManager UnderliningsManager
        {
            get { return this.underliningsManager; }
            set
            {
                this.underliningsManager = value;
                value.UnderliningsChanged += this.OnUnderliningsChanged;
            }
        }

        public abstract void Show();

        public abstract void Hide();

        public abstract void ShowBusyIndicator(bool value);

        public abstract void SetEngineActivity(string value);

        public abstract Point GetLocationRelativeToScreen();

        /// <summary>
        /// Opens the product's error list with no filter.
        /// </summary>
        public void ShowErrorList()
        {
            this.taskListService.ShowFilteredList(null, null);
        }

        protected abstract void CheckForPendingExceptions();

        protected abstract void SetProgress(string text, bool showBar, int progress, int total, bool errors);

        protected abstract void SetProgressComplete(string text, bool errors);

        private void OnUnderliningsChanged(object sender, UnderliningsChangedEventArgs e)
        {
            int errors = this.underliningsManager.GetUnderlinings(e.FilePath, null).Select(u => u.Obj).OfType<CodeMarker>()
                .Count(marker => marker.Appearance.IsErrorOrWarning() && this.errorService.ShowAsError(marker) && !this.errorService.IsIgnoredMarker(marker));
            int total;
            lock (this.errorsPerFile)
            {
                this.errorsPerFile[e.FilePath] = errors;
                total = this.errorsPerFile.Values.Sum();
            }

            this.SetProgressComplete(total == 1 ? "1 error" : total + " errors", total > 0);
        }
    }
}
