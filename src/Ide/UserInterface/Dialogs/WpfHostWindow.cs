using System;
using System.Windows;
using System.Windows.Interop;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Dialogs
{
    /// <summary>
    /// A WPF window that shows a new view of type T and is owned by a native window, usually the
    /// IDE's main window, so that it opens over it and closes with it. The window takes the size of
    /// its view. A hosted view knows its window; WindowResult is the answer the view leaves.
    /// </summary>
    public class WpfHostWindow<T> : Window, IWindow where T : FrameworkElement, new()
    {
        public WpfHostWindow(IntPtr ownerWindowHandle)
        {
            new WindowInteropHelper(this).Owner = ownerWindowHandle;
            this.WindowOwner = ownerWindowHandle;
            this.View = new T();
            this.Content = this.View;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            var hostedView = this.View as IHostedView;
            if (hostedView != null)
            {
                hostedView.Window = this;
            }
        }

        public T View { get; private set; }

        public IntPtr WindowOwner { get; private set; }

        public bool? WindowResult { get; set; }

        /// <summary>
        /// A window with a single border that the user cannot resize, centred on its owner.
        /// </summary>
        public static WpfHostWindow<T> CreateSingleBorderNoResizeWindow(IntPtr ownerWindowHandle)
        {
            return new WpfHostWindow<T>(ownerWindowHandle)
            {
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
        }

        /// <summary>
        /// Shows the window modally and runs the action once it is shown.
        /// </summary>
        public bool? ShowDialogWithAction(Action action)
        {
            EventHandler onRendered = null;
            onRendered = (sender, e) =>
            {
                this.ContentRendered -= onRendered;
                action();
            };
            this.ContentRendered += onRendered;
            return this.ShowDialog();
        }
    }
}
