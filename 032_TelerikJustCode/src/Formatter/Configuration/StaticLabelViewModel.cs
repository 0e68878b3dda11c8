/*
 * Non-option tree node that only carries a text brush, Black unless the caller sets another one.
 */
using System.Windows.Media;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class StaticLabelViewModel : NodeViewModel
    {
        public Brush Foreground { get; set; }

        public StaticLabelViewModel()
        {
            Foreground = Brushes.Black;
        }
    }
}
