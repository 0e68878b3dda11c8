/*
 * Places a fixed-width progress strip in the editor's main window, next to the window's resize
 * grip, and passes progress, busy, activity and exception state to it. Show builds the strip once,
 * and Hide removes it and clears the shared field. Every other member checks that field and does
 * nothing while it is null. Progress updates are posted to the UI thread and check the field again
 * there. Text and busy-indicator colors come from the shell theme when that lookup succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.ExceptionReporting;
using Telerik.JustCode.UserInterface.ProgressBar;
using Microsoft.VisualStudio.Shell.Interop;
using ColorC = System.Drawing.Color;

namespace Telerik.JustCode.VS10Integration
{
    /// <summary>
    /// Exported through MEF as the progress bar service. The base class receives the imported
    /// services and calls the protected progress members below.
    /// </summary>
    [Export(typeof(IProgressBarService))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class ProgressBarService10 : ProgressBarServiceBase
    {
        const string StatusBarToolTip = "Double click here to open the JustCode Errors window. Current progress: {0}.";

        /// <summary>
        /// Null whenever the strip is not shown. Show sets it and Hide clears it, and all other
        /// members are guarded by it.
        /// </summary>
        JustCodeStatusBar justCodeStatusBar;

        [ImportingConstructor]
        public ProgressBarService10(IApplicationService applicationService, ICodeMarkerService errorService, IExceptionReportingService exceptionReportingService, ITaskListService taskListService)
            : base(applicationService, errorService, exceptionReportingService, taskListService)
        {

        }


        /// <summary>
        /// Returns the screen position of the top-left corner of the panel that holds the strip. It
        /// returns (-1, -1) when the strip is absent or that panel is hidden.
        /// </summary>
        public override Point GetLocationRelativeToScreen()
        {
            if (justCodeStatusBar != null)
            {
                Panel panel = justCodeStatusBar.Parent as Panel;
                if (null != panel && panel.Visibility == Visibility.Visible)
                    return panel.PointToScreen(new Point(0, 0));
            }
            return new Point(-1, -1); ;
        }

        public override void ShowBusyIndicator(bool value)
        {
            if (justCodeStatusBar != null)
                justCodeStatusBar.IsBusy = value;
        }

        public override void SetEngineActivity(string value)
        {
            if (justCodeStatusBar != null)
                justCodeStatusBar.BusyTooltip = value;
        }

        /// <summary>
        /// Repeated calls do nothing while the strip exists. The exception flag is set right after
        /// creation, so exceptions reported earlier show at once.
        /// </summary>
        public override void Show()
        {
            if (justCodeStatusBar == null)
            {
                ShowProgressBar();
                CheckForPendingExceptions();
            }
        }

        /// <summary>
        /// Detaches the strip from its panel before dropping the reference, so a later Show builds
        /// and inserts a new one.
        /// </summary>
        public override void Hide()
        {
            if (justCodeStatusBar != null)
            {
                Panel panel = justCodeStatusBar.Parent as Panel;
                if (panel != null)
                    panel.Children.Remove(justCodeStatusBar);
                justCodeStatusBar = null;
            }
        }

        /// <summary>
        /// Mirrors whether the reporting service holds any pending exceptions. It does nothing
        /// while the strip is absent.
        /// </summary>
        protected override void CheckForPendingExceptions()
        {
            if (justCodeStatusBar != null)
            {
                bool hasExceptions = ExceptionReportingService.PendingExceptions.Count > 0;
                justCodeStatusBar.HasExceptions = hasExceptions;
            }
        }

        protected override void SetProgress(string text, bool showBar, int progress, int total, bool errors)
        {
            // Turns the counts into a ratio, so progress 3 of total 4 gives 0.75. When showBar is
            // false the ratio is 0.
            float floatProgress = showBar ? ((float)progress / (float)total) : 0.0f;
            SetProgressToStatusBar(text, floatProgress, errors);
        }

        protected override void SetProgressComplete(string text, bool errors)
        {
            SetProgressToStatusBar(text, 0.0f, errors);
        }

        void SetProgressToStatusBar(string text, float progress, bool errors)
        {
            if (justCodeStatusBar != null)
                UIThreadHelper.BeginInvoke((Action)delegate
                {
                    if (justCodeStatusBar != null)
                    {
                        justCodeStatusBar.Message = text;
                        justCodeStatusBar.Progress = (double)progress;
                        justCodeStatusBar.HasErrors = errors;

                        // The error state chooses between the two fixed bar end colors. The
                        // non-error value matches the one set in ShowProgressBar.
                        if (errors)
                            justCodeStatusBar.ProgressEndColor = Color.FromArgb(255, 245, 76, 76);
                        else
                            justCodeStatusBar.ProgressEndColor = Color.FromArgb(255, 125, 217, 86);

                        // A ratio of 0, as sent by SetProgressComplete, shows "Finished". Any
                        // other ratio is cut down to a whole percent, so 0.756 shows "75%".
                        if (progress == 0)
                            justCodeStatusBar.StatusToolTip = string.Format(StatusBarToolTip, "Finished");
                        else
                            justCodeStatusBar.StatusToolTip = string.Format(StatusBarToolTip, ((int)(progress * 100)).ToString() + "%");
                    }
                });
        }

        void ShowProgressBar()
        {
            // Stays null if the theme lookup throws, so the strip keeps its own default text and
            // indicator colors.
            Color? color = null;
            try
            {
                IVsUIShell2 shell = ApplicationService.GetVSService<IVsUIShell2, SVsUIShell>();
                uint colorWin32; // need the COLORREF, hence the uint. not really a Win32 color.
                shell.GetVSSysColorEx(-457, out colorWin32);

                ColorC colorDrawing = System.Drawing.ColorTranslator.FromWin32((int)colorWin32);
                color = Color.FromArgb(colorDrawing.A, colorDrawing.R, colorDrawing.G, colorDrawing.B);
            }
            catch (Exception ex) //in case of error just ignore this and use default color.
            {
                Logger.LogException(ex);
            }

            HwndSource hs = HwndSource.FromHwnd(ApplicationService.GetMainWindowHandle());

            // The first ResizeGrip in breadth-first order is the one nearest the root.
            // FirstOrDefault stops the lazy walk as soon as it is found.
            ResizeGrip resizeGrip = GetDescendantsBreathFirst(hs.RootVisual).OfType<ResizeGrip>().FirstOrDefault();

            this.justCodeStatusBar = new JustCodeStatusBar();
            this.justCodeStatusBar.ProgressBarService = this;

            this.justCodeStatusBar.Width = 180;
            if (color.HasValue)
                this.justCodeStatusBar.TextColor = color.Value;
            this.justCodeStatusBar.ProgressStartColor = Colors.Transparent;
            this.justCodeStatusBar.ProgressEndColor = Color.FromArgb(255, 125, 217, 86);

            if (resizeGrip != null)
            {
                Panel grid = (Panel)resizeGrip.Parent;
                // The grip's panel already holds at least the grip, so index 1 is always valid and
                // makes the strip the panel's second child.
                grid.Children.Insert(1, this.justCodeStatusBar);
            }
            else
                Logger.LogError("Could not find resize grip in the ProgressBarService10");

            if (color.HasValue)
                this.justCodeStatusBar.BusyIndicatorColor = color.Value;
        }

        /// <summary>
        /// Lazily yields the root first and then each level of the visual tree in child order,
        /// using a queue. A null root yields nothing.
        /// </summary>
        public static IEnumerable<DependencyObject> GetDescendantsBreathFirst(DependencyObject root)
        {
            if (root == null)
            {
                yield break;
            }

            Queue<DependencyObject> queue = new Queue<DependencyObject>();
            queue.Enqueue(root);

            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                yield return current;

                int count = VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(current, i);
                    if (child != null)
                    {
                        queue.Enqueue(child);
                    }
                }
            }
        }
    }
}
