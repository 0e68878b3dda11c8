/*
 * Stand-in for the modern theme palette of the maker's WPF control suite, which is not available
 * here. It holds the theme colours that the suite's controls draw with; the product sets them from
 * its own theme palette.
 */
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class ModernPalette
    {
        private static readonly ModernPalette palette = new ModernPalette();

        public static ModernPalette Palette
        {
            get { return palette; }
        }

        public Color BasicColor { get; set; }

        public Color MainColor { get; set; }

        public Color MarkerColor { get; set; }

        public Color AccentColor { get; set; }

        public Color StrongColor { get; set; }

        public Color ValidationColor { get; set; }

        public Color AlternativeColor { get; set; }

        public Color SelectionForegroundColor { get; set; }
    }
}
