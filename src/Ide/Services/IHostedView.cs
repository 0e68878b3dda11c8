using System.Windows;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A view shown in a host window: the window it is in, its default size and the element that takes the focus.
    /// </summary>
    public interface IHostedView
    {
        IWindow Window { get; set; }

        System.Drawing.Size DefaultSize { get; }

        UIElement FocusedElement { get; }
    }
}
