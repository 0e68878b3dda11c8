using System;
using System.Collections.Generic;
using EnvDTE;
using Microsoft.VisualStudio.PlatformUI;
using Telerik.JustCode.Services.Theme;
using Color = System.Windows.Media.Color;
using ThemeResourceKey = Microsoft.VisualStudio.Shell.ThemeResourceKey;

namespace Telerik.JustCode.UserInterface.Theme
{
    /// <summary>
    /// Keeps the theme's common resources with the IDE's colour theme. It merges the common resource
    /// dictionary into the resources of the IDE's application, where the resource lookups of the views
    /// end. At start and on each change of the IDE's theme it sets the theme palette from the IDE's
    /// environment colours and the highlighting palette from the text editor's colours, then has the
    /// dictionary update its brushes. An editor colour the IDE does not name keeps the palette's colour.
    /// </summary>
    public class ThemeColorsUpdater
    {
        private static readonly KeyValuePair<string, Action<HighlightingPalette, Color>>[] foregrounds =
        {
            Item("Plain Text", (palette, color) => palette.PlainTextForeground = color),
            Item("Keyword", (palette, color) => palette.KeywordForeground = color),
            Item("Identifier", (palette, color) => palette.IdentifierForeground = color),
            Item("Identifier", (palette, color) => palette.NamespaceIdentifierForeground = color),
            Item("User Types", (palette, color) => palette.TypeIdentifierForeground = color),
            Item("User Types(Delegates)", (palette, color) => palette.DelegateIdentifierForeground = color),
            Item("Operator", (palette, color) => palette.OperatorForeground = color),
            Item("Operator", (palette, color) => palette.SeparatorForeground = color),
            Item("Number", (palette, color) => palette.LiteralForeground = color),
            Item("Preprocessor Keyword", (palette, color) => palette.PreprocessorForeground = color),
            Item("Comment", (palette, color) => palette.CommentForeground = color),
            Item("XML Doc Comment", (palette, color) => palette.DocCommentForeground = color),
            Item("String", (palette, color) => palette.StringForeground = color),
        };

        private static readonly KeyValuePair<string, Action<HighlightingPalette, Color>>[] backgrounds =
        {
            Item("Plain Text", (palette, color) => palette.PlainTextBackground = color),
            Item("Selected Text", (palette, color) => palette.SelectedTextBackground = color),
            Item("Inactive Selected Text", (palette, color) => palette.InactiveSelectedTextBackground = color),
        };

        private readonly DTE applicationObject;

        public ThemeColorsUpdater(IThemeManager themeManager, DTE applicationObject)
        {
            this.applicationObject = applicationObject;
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new JustCodeCommonResourceDictionary());
            }

            this.UpdateColors();
            themeManager.ColorsProvider.ColorsChanged += (sender, e) => this.UpdateColors();
        }

        private static KeyValuePair<string, Action<HighlightingPalette, Color>> Item(string name, Action<HighlightingPalette, Color> set)
        {
            return new KeyValuePair<string, Action<HighlightingPalette, Color>>(name, set);
        }

        private static Color Themed(ThemeResourceKey key)
        {
            System.Drawing.Color color = VSColorTheme.GetThemedColor(key);
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// The colour of an OLE colour value (0x00BBGGRR), as the IDE's fonts-and-colors items give it.
        /// </summary>
        private static Color FromOle(uint value)
        {
            return Color.FromRgb((byte)value, (byte)(value >> 8), (byte)(value >> 16));
        }

        private void UpdateColors()
        {
            ThemePalette palette = ThemeColors.PaletteInstance;
            palette.MainColor = Themed(EnvironmentColors.EnvironmentBackgroundColorKey);
            palette.AlternativeColor = Themed(EnvironmentColors.ToolWindowBackgroundColorKey);
            palette.PrimaryBackgroundColor = Themed(EnvironmentColors.EnvironmentBackgroundColorKey);
            palette.SecondaryBackgroundColor = Themed(EnvironmentColors.ToolWindowBackgroundColorKey);
            palette.MarkerColor = Themed(EnvironmentColors.ToolWindowTextColorKey);
            palette.BasicColor = Themed(EnvironmentColors.ToolWindowBorderColorKey);
            palette.AccentColor = Themed(EnvironmentColors.SystemHighlightColorKey);
            palette.SelectionForegroundColor = Themed(EnvironmentColors.SystemHighlightTextColorKey);
            palette.StrongColor = Themed(EnvironmentColors.SystemGrayTextColorKey);
            palette.SecondaryForegroundColor = Themed(EnvironmentColors.SystemGrayTextColorKey);
            palette.ValidationColor = Themed(EnvironmentColors.ToolWindowValidationErrorTextColorKey);

            var items = (FontsAndColorsItems)this.applicationObject.get_Properties("FontsAndColors", "TextEditor").Item("FontsAndColorsItems").Object;
            SetEditorColors(items, foregrounds, item => item.Foreground);
            SetEditorColors(items, backgrounds, item => item.Background);

            JustCodeCommonResourceDictionary.UpdateColors();
            JustCodeCommonResourceDictionary.UpdateHighlightingColors();
        }

        private static void SetEditorColors(FontsAndColorsItems items, IEnumerable<KeyValuePair<string, Action<HighlightingPalette, Color>>> colors, Func<ColorableItems, uint> read)
        {
            foreach (KeyValuePair<string, Action<HighlightingPalette, Color>> color in colors)
            {
                try
                {
                    color.Value(ThemeColors.HighlightingPaletteInstance, FromOle(read(items.Item(color.Key))));
                }
                catch (ArgumentException)
                {
                    // The IDE's text editor has no item of that name.
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // The IDE's text editor has no item of that name.
                }
            }
        }
    }
}
