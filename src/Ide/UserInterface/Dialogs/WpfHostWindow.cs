using System;
using System.Windows;
using System.Windows.Interop;

namespace Telerik.JustCode.UserInterface.Dialogs
{
    /// <summary>
    /// A WPF window that shows a new view of type T and is owned by a native window, usually the
    /// IDE's main window, so that it opens over it and closes with it. The window takes the size of
    /// its view.
    /// </summary>
    public class WpfHostWindow<T> : Window where T : FrameworkElement, new()
    {
        public WpfHostWindow(IntPtr ownerWindowHandle)
        {
            new WindowInteropHelper(this).Owner = ownerWindowHandle;
            this.View = new T();
            this.Content = this.View;
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        public T View { get; private set; }
    }
}
