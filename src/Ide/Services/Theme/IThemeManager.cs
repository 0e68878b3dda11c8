using System.Windows.Media;

namespace Telerik.JustCode.Services.Theme
{
    /// <summary>
    /// The IDE's colour theme as the tool windows see it: whether images follow the theme, when the
    /// colours change, and an image redrawn for a dark background.
    /// </summary>
    public interface IThemeManager
    {
        IImageThemingUtilities ImageThemingUtilities { get; }

        IColorsProvider ColorsProvider { get; }

        /// <summary>
        /// The image redrawn for the theme's background, or null when it needs no change.
        /// </summary>
        ImageSource GetInvertedImageSource(ImageSource source);
    }
}
