/*
 * Lets a page supply its own title text and title brush.
 */
using System.Windows.Media;

namespace Telerik.JustCode.CloudSync.UI
{
    public interface ICustomTitlePage
    {
        Brush CustomTitleColor { get; }

        string CustomTitle { get; }
    }
}
