/*
 * Finds, wraps and shows the package's tool windows, and reports whether one is visible.
 * GetToolWindow asks the package for instance 0 of the pane type, creating it if needed. It wraps
 * the pane so callers set its caption and content and show it through its frame.
 * GetLastVisibleState asks the IDE shell for the frame only, so it creates no pane.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The package's tool windows over the IDE SDK: the package finds or creates the pane, whose frame
    /// shows it.
    /// </summary>
    [Export(typeof(IToolWindowService))]
    public class ToolWindowService : IToolWindowService
    {
        private readonly Package package;

        [ImportingConstructor]
        public ToolWindowService(Package package)
        {
            this.package = package;
        }

        public IToolWindow GetToolWindow(ToolWindowInfo info)
        {
            ToolWindowPane pane = this.package.FindToolWindow(info.PaneType, 0, true);
            // Null when the package gives no pane or the pane has no frame yet, because the
            // wrapper needs the frame for Visible and Show.
            return pane != null && pane.Frame != null ? new ToolWindow(pane) : null;
        }

        public bool GetLastVisibleState(Guid toolWindowId)
        {
            var shell = (IVsUIShell)Package.GetGlobalService(typeof(SVsUIShell));
            IVsWindowFrame frame;
            Guid id = toolWindowId;
            // False when the shell service is unavailable, no frame exists for the id, or the
            // frame is hidden.
            return shell != null && shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fFrameOnly, ref id, out frame) == VSConstants.S_OK
                && frame != null && frame.IsVisible() == VSConstants.S_OK;
        }

        class ToolWindow : IToolWindow
        {
            private readonly ToolWindowPane pane;

            public ToolWindow(ToolWindowPane pane)
            {
                this.pane = pane;
            }

            public string Caption
            {
                get { return this.pane.Caption; }
                set { this.pane.Caption = value; }
            }

            /// <summary>
            /// Kept only in the wrapper; the pane never receives it.
            /// </summary>
            public Image Icon { get; set; }

            public object Content
            {
                get { return this.pane.Content; }
                set { this.pane.Content = value; }
            }

            public bool Visible
            {
                // Only S_OK counts as visible; any other result, including other success codes,
                // reads as hidden.
                get { return ((IVsWindowFrame)this.pane.Frame).IsVisible() == VSConstants.S_OK; }
            }

            public void Show()
            {
                // A failing HRESULT from the frame becomes an exception instead of being ignored.
                ErrorHandler.ThrowOnFailure(((IVsWindowFrame)this.pane.Frame).Show());
            }
        }
    }
}
