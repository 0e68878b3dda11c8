using System.Drawing;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// One of the package's tool windows: its caption, icon and content, shown on demand.
    /// </summary>
    public interface IToolWindow
    {
        string Caption { get; set; }

        Image Icon { get; set; }

        object Content { get; set; }

        bool Visible { get; }

        void Show();
    }
}
