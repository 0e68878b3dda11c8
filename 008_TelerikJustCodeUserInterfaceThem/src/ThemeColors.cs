/*
 * Exposes the shared ThemePalette and the calling thread's HighlightingPalette both as static
 * accessors and as instance properties that return the same objects. Code holding a ThemeColors
 * object, such as a binding source, therefore reaches the same palettes.
 */
namespace Telerik.JustCode.UserInterface.Theme
{
    public class ThemeColors
    {  
         public static ThemePalette PaletteInstance
        {
            get 
            { 
                return ThemePalette.Instance; 
            }
        }

        public ThemePalette Palette 
        {
            get 
            {
                return PaletteInstance; 
            }
        }

        public static HighlightingPalette HighlightingPaletteInstance
        {
            get
            {
                return UserInterface.Theme.HighlightingPalette.Instance;
            }
        }

        public HighlightingPalette HighlightingPalette
        {
            get
            {
                return HighlightingPaletteInstance;
            }
        }
    }
}
