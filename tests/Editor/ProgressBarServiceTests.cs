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
using Telerik.JustCode.UserInterface.Errors;
using Telerik.JustCode.UserInterface.ExceptionReporting;
using Telerik.JustCode.UserInterface.Goto;
using Telerik.JustCode.UserInterface.ProgressBar;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The progress bar service's count of the errors that the code markers underline, composed as the
    /// application core composes the IDE version's strip, and the error list that a double click on the
    /// strip or "find all such problems" opens.
    /// </summary>
    public class ProgressBarServiceTests
    {
        [Fact]
        public void TheSolutionsShownErrorsReachTheStripAsFinishedWithTheErrorState()
        {
            // Only these three types are in the catalog, so the casts below rely on Strip being
            // the one IProgressBarService and CodeMarkersUI the one IUIModule.
            var container = new CompositionContainer(new TypeCatalog(typeof(Strip), typeof(UnderliningsManager), typeof(CodeMarkersUI)));
            var batch = new CompositionBatch();
            // Exported as null so that Strip's importing constructor finds a value for each of its
            // four parameters; the test supplies no application or task list.
            batch.AddExportedValue<IApplicationService>(null);
            batch.AddExportedValue<ICodeMarkerService>(new Markers());
            // Reporting's property and its method throw, so the test fails if the strip reads
            // pending exceptions or opens the report dialog.
            batch.AddExportedValue<IExceptionReportingService>(new Reporting());
            batch.AddExportedValue<ITaskListService>(null);
            container.Compose(batch);
            var strip = (Strip)container.GetExportedValue<IProgressBarService>();
            var module = (CodeMarkersUI)container.GetExportedValues<IUIModule>().Single();

            module.HandleData(Data("/a.cs", CodeMarkerAppearance.Error, 1, 2, Markers.IgnoredLine), null);
            // A warning adds nothing to the count, so the second expected report still says two
            // errors.
            module.HandleData(Data("/b.cs", CodeMarkerAppearance.Warning, 3), null);
            // One error in b.cs brings the expected total to three.
            module.HandleData(Data("/b.cs", CodeMarkerAppearance.Error, 4), null);
            // An update for a.cs with no markers drops its two errors and leaves b.cs's one; the
            // expected text then uses the singular "error".
            module.HandleData(Data("/a.cs", CodeMarkerAppearance.Error), null);

            // Reports has one entry per SetProgressComplete call, in call order. The flag is True
            // in each of these reports because each counts at least one error.
            Assert.Equal(new[] { "2 errors True", "2 errors True", "3 errors True", "1 error True" }, strip.Reports);
            // Clearing b.cs's errors leaves nothing counted, and the expected error flag turns
            // False.
            module.HandleData(Data("/b.cs", CodeMarkerAppearance.Error), null);
            Assert.Equal("0 errors False", strip.Reports.Last());
        }

        [Fact]
        public void TheErrorListShowsTheUnignoredErrorsAndWarningsOfItsFilterAndGoesToOne()
        {
            // Strip is absent here, so the list reads, through the manager, only what the module
            // was handed.
            var container = new CompositionContainer(new TypeCatalog(typeof(UnderliningsManager), typeof(CodeMarkersUI)));
            container.ComposeExportedValue<ICodeMarkerService>(new Markers());
            var manager = container.GetExportedValue<IUnderliningsManager>();
            var module = (CodeMarkersUI)container.GetExportedValues<IUIModule>().Single();
            // The data covers the cases the filter must tell apart: a warning, errors including
            // one on the ignored line, a cyclomatic complexity marker, and a warning in another
            // group.
            module.HandleData(Data("/b.cs", CodeMarkerAppearance.Warning, 3), null);
            module.HandleData(Data("/a.cs", CodeMarkerAppearance.Error, 7, 2, Markers.IgnoredLine), null);
            module.HandleData(Data("/a.cs", CodeMarkerAppearance.CyclomaticComplexity, 1), null);
            var other = new FilePath("/c.cs");
            // Built by hand so that its marker gets the group "other" instead of the "group" that
            // Data always sets.
            module.HandleData(new CodeMarkersData(other, CodeMarkerAppearance.Warning, new List<CodeMarker> { new CodeMarker(other, new CodeSpan(1, 1, 1, 2), "other", CodeMarkerAppearance.Warning) }), null);
            var gotoManager = new Navigation();

            var list = new ErrorListViewModel(manager, new Markers(), gotoManager, ErrorListViewModel.ProblemGroupFilter, "group");
            list.GoTo(list.Problems[1]);

            Assert.Equal(new[] { "/a.cs 2", "/a.cs 7", "/b.cs 3" }, list.Problems.Select(p => p.FilePath.Path + " " + p.CodeSpan.StartLine));
            Assert.Equal("/a.cs 7, 1, 7, 2", gotoManager.Target);
            // With no filter and no group, four problems are expected, one more than the filtered
            // three.
            Assert.Equal(4, new ErrorListViewModel(manager, new Markers(), gotoManager, null, null).Problems.Count);
        }

        /// <summary>
        /// Makes one marker per line, spanning columns 1 to 2 of that line, all in group "group"
        /// with the given appearance. With no lines the data holds no markers, which the tests use
        /// to clear a file.
        /// </summary>
        internal static CodeMarkersData Data(string file, CodeMarkerAppearance appearance, params int[] lines)
        {
            var path = new FilePath(file);
            return new CodeMarkersData(path, appearance, lines.Select(line => new CodeMarker(path, new CodeSpan(line, 1, line, 2), "group", appearance)).ToList());
        }

        /// <summary>
        /// Every display override does nothing. Only SetProgressComplete leaves a trace: it appends
        /// its text and error flag, joined by a space.
        /// </summary>
        [Export(typeof(IProgressBarService))]
        class Strip : ProgressBarServiceBase
        {
            public readonly List<string> Reports = new List<string>();

            /// <summary>
            /// MEF fills the four parameters from the composed batch, including the two null
            /// exports.
            /// </summary>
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

            /// <summary>
            /// In-progress updates are discarded; the tests check only finished states.
            /// </summary>
            protected override void SetProgress(string text, bool showBar, int progress, int total, bool errors) { }

            protected override void SetProgressComplete(string text, bool errors)
            {
                this.Reports.Add(text + " " + errors);
            }
        }

        /// <summary>
        /// Errors show as errors; the marker on the ignored line is ignored.
        /// </summary>
        internal class Markers : ICodeMarkerService
        {
            /// <summary>
            /// A marker whose span starts on this line counts as ignored. The tests place one here
            /// to show that ignored markers drop out of counts and lists.
            /// </summary>
            public const int IgnoredLine = 9;

            public bool ShowAsError(CodeMarker marker) { return marker.Appearance.IsError(); }

            public bool IsIgnoredMarker(CodeMarker marker) { return marker.CodeSpan.StartLine == IgnoredLine; }

            /// <summary>
            /// This member and all that follow throw NotSupportedException, so a test fails at once
            /// if the code under test calls any of them.
            /// </summary>
            public CodeMarkerGroup GetGroupForMarker(CodeMarker marker) { throw new NotSupportedException(); }

            public void Ignore(IEnumerable<CodeMarker> markers) { throw new NotSupportedException(); }

            public void IgnoreAllErrorsInFile(FilePath filePath) { throw new NotSupportedException(); }

            public void IgnoreAllWarningsInFile(FilePath filePath) { throw new NotSupportedException(); }

            public void UnignoreAllProblemsInFile(FilePath filePath) { throw new NotSupportedException(); }

            public bool IsFileIgnored(string filePath) { throw new NotSupportedException(); }

            public bool IsProjectIgnored(string project) { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Records only the two-argument Goto, as the path followed by the span's text; the other
        /// three overloads throw.
        /// </summary>
        class Navigation : IGotoManager
        {
            public string Target;

            public void Goto(FilePath filePath, CodeSpan codeSpan) { this.Target = filePath.Path + " " + codeSpan; }

            public void Goto(FilePath filePath, CodeSpan codeSpan, bool usePreviewTabIfAvailable) { throw new NotSupportedException(); }

            public void Goto(FilePath filePath, EditorUnderlining underlining) { throw new NotSupportedException(); }

            public void Goto(FilePath filePath, EditorUnderlining underlining, bool usePreviewTabIfAvailable) { throw new NotSupportedException(); }
        }

        class Reporting : IExceptionReportingService
        {
            public IList<ExceptionInfo> PendingExceptions { get { throw new NotSupportedException(); } }

            public event EventHandler PendingExceptionsChanged;

            public void ShowGoodCodeRedReportDialog(CodeMarker codeMarker) { throw new NotSupportedException(); }
        }
    }
}
