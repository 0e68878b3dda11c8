using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using Telerik.JustCode.Common.Logging;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.ExceptionReporting;
using Telerik.JustCode.UserInterface.ProgressBar;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The progress bar service's count of the errors that the code markers underline, composed as the
    /// application core composes the IDE version's strip.
    /// </summary>
    public class ProgressBarServiceTests
    {
        [Fact]
        public void TheSolutionsShownErrorsReachTheStripAsFinishedWithTheErrorState()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(Strip), typeof(UnderliningsManager), typeof(CodeMarkersUI)));
            var batch = new CompositionBatch();
            batch.AddExportedValue<IApplicationService>(null);
            batch.AddExportedValue<ICodeMarkerService>(new Markers());
            batch.AddExportedValue<IExceptionReportingService>(new Reporting());
            batch.AddExportedValue<ITaskListService>(null);
            container.Compose(batch);
            var strip = (Strip)container.GetExportedValue<IProgressBarService>();
            var module = (CodeMarkersUI)container.GetExportedValues<IUIModule>().Single();

            module.HandleData(Data("/a.cs", CodeMarkerAppearance.Error, 1, 2, Markers.IgnoredLine), null);
            module.HandleData(Data("/b.cs", CodeMarkerAppearance.Warning, 3), null);
            module.HandleData(Data("/b.cs", CodeMarkerAppearance.Error, 4), null);
            module.HandleData(Data("/a.cs", CodeMarkerAppearance.Error), null);

            Assert.Equal(new[] { "2 errors True", "2 errors True", "3 errors True", "1 error True" }, strip.Reports);
            module.HandleData(Data("/b.cs", CodeMarkerAppearance.Error), null);
            Assert.Equal("0 errors False", strip.Reports.Last());
        }

        static CodeMarkersData Data(string file, CodeMarkerAppearance appearance, params int[] lines)
        {
            var path = new FilePath(file);
            return new CodeMarkersData(path, appearance, lines.Select(line => new CodeMarker(path, new CodeSpan(line, 1, line, 2), "group", appearance)).ToList());
        }

        [Export(typeof(IProgressBarService))]
        class Strip : ProgressBarServiceBase
        {
            public readonly List<string> Reports = new List<string>();

            [ImportingConstructor]
            public Strip(IApplicationService applicationService, ICodeMarkerService errorService, IExceptionReportingService exceptionReportingService, ITaskListService taskListService)
                : base(applicationService, errorService, exceptionReportingService, taskListService)
            {
            }

            public override void Show() { }

            public override void Hide() { }

            public override void ShowBusyIndicator(bool value) { }

            public override void SetEngineActivity(string value) { }

            public override Point GetLocationRelativeToScreen() { return new Point(-1, -1); }

            protected override void CheckForPendingExceptions() { }

            protected override void SetProgress(string text, bool showBar, int progress, int total, bool errors) { }

            protected override void SetProgressComplete(string text, bool errors)
            {
                this.Reports.Add(text + " " + errors);
            }
        }

        /// <summary>
        /// Errors show as errors; the marker on the ignored line is ignored.
        /// </summary>
        class Markers : ICodeMarkerService
        {
            public const int IgnoredLine = 9;

            public bool ShowAsError(CodeMarker marker) { return marker.Appearance.IsError(); }

            public bool IsIgnoredMarker(CodeMarker marker) { return marker.CodeSpan.StartLine == IgnoredLine; }

            public CodeMarkerGroup GetGroupForMarker(CodeMarker marker) { throw new NotSupportedException(); }

            public void Ignore(IEnumerable<CodeMarker> markers) { throw new NotSupportedException(); }

            public void IgnoreAllErrorsInFile(FilePath filePath) { throw new NotSupportedException(); }

            public void IgnoreAllWarningsInFile(FilePath filePath) { throw new NotSupportedException(); }

            public void UnignoreAllProblemsInFile(FilePath filePath) { throw new NotSupportedException(); }

            public bool IsFileIgnored(string filePath) { throw new NotSupportedException(); }

            public bool IsProjectIgnored(string project) { throw new NotSupportedException(); }
        }

        class Reporting : IExceptionReportingService
        {
            public IList<ExceptionInfo> PendingExceptions { get { throw new NotSupportedException(); } }

            public event EventHandler PendingExceptionsChanged;

            public void ShowGoodCodeRedReportDialog(CodeMarker codeMarker) { throw new NotSupportedException(); }
        }
    }
}
