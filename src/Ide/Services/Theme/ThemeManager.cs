/*
 * Relays the IDE's theme-changed notification as ColorsChanged, and redraws bitmaps against the
 * current tool window background colour. One instance serves all three theme interfaces, so
 * ImageThemingUtilities and ColorsProvider both return the object itself. Image theming is
 * reported as always supported.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.VisualStudio.PlatformUI;
using VsImageThemingUtilities = Microsoft.VisualStudio.PlatformUI.ImageThemingUtilities;

namespace Telerik.JustCode.Services.Theme
{
    /// <summary>
    /// The IDE's colour theme over the IDE SDK: the theme-changed event of the IDE, and images themed
    /// for the background colour of the tool windows.
    /// </summary>
    [Export(typeof(IThemeManager))]
    public class ThemeManager : IThemeManager, IImageThemingUtilities, IColorsProvider
    {
        public ThemeManager()
        {
            VSColorTheme.ThemeChanged += this.ThemeChanged;
        }

        public event EventHandler ColorsChanged;

        public IImageThemingUtilities ImageThemingUtilities
        {
            get { return this; }
        }

        public IColorsProvider ColorsProvider
        {
            get { return this; }
        }

        public bool SupportImageTheming
        {
            get { return true; }
        }

        public ImageSource GetInvertedImageSource(ImageSource source)
        {
            // Only bitmap sources can be themed, so any other image source gives null.
            var bitmap = source as BitmapSource;
            if (bitmap == null)
            {
                return null;
            }

            // The IDE returns a System.Drawing colour, so its four channels are copied into a WPF
            // colour before theming.
            System.Drawing.Color background = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey);
            return VsImageThemingUtilities.GetOrCreateThemedBitmapSource(bitmap, Color.FromArgb(background.A, background.R, background.G, background.B), true, Colors.Transparent);
        }

        private void ThemeChanged(ThemeChangedEventArgs e)
        {
            // Copying the delegate first means a handler removed on another thread cannot leave a
            // null to invoke.
            var handler = this.ColorsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
