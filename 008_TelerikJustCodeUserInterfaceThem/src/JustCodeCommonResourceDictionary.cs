/*
 * Publishes the theme's colours as frozen WPF brushes in one shared resource dictionary that every
 * instance merges in. The static constructor loads Common.xaml from the theme assembly and then
 * runs UpdateColors, which reads ThemeColors.PaletteInstance. UpdateHighlightingColors separately
 * reads the calling thread's HighlightingPalette and writes one brush per highlighting key.
 * Because the dictionary is shared, either update replaces entries seen through every instance, so
 * palette values are set first and the matching update is called afterwards.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Telerik.JustCode.UserInterface.Theme
{
    public class JustCodeCommonResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// One dictionary per AppDomain; the update methods replace its entries in place.
        /// </summary>
        private static readonly ResourceDictionary commonResourceDictionary;

        static JustCodeCommonResourceDictionary()
        {
            commonResourceDictionary = new ResourceDictionary { Source = Global.MakePackUri("Themes/Common.xaml") };
            // Runs after Source is set, so the code-set brushes overwrite any keys of the same
            // name loaded from Common.xaml. Only UpdateColors runs here; the highlighting keys are
            // written only when UpdateHighlightingColors is called.
            UpdateColors();
        }

        public JustCodeCommonResourceDictionary()
        {
            // Merging the shared dictionary, rather than copying it, means later updates show up
            // through every instance.
            MergedDictionaries.Add(commonResourceDictionary);
        }

        /// <summary>
        /// Several keys share one palette colour: HeaderTitleForeground and TextForeground both use
        /// MarkerColor, and WindowBackground uses MainColor. Changing one palette colour therefore
        /// changes all of those keys on the next call. Each call creates new brush objects.
        /// </summary>
        public static void UpdateColors()
        {
            commonResourceDictionary["MarkerBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.MarkerColor);
            commonResourceDictionary["BasicBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.BasicColor);
            commonResourceDictionary["MainBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.MainColor);
            commonResourceDictionary["AccentBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.AccentColor);
            commonResourceDictionary["StrongBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.StrongColor);
            commonResourceDictionary["AlternativeBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.AlternativeColor);
            commonResourceDictionary["ValidationBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.ValidationColor);
            commonResourceDictionary["SelectionForegroundBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.SelectionForegroundColor);
            commonResourceDictionary["HeaderTitleForeground"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.MarkerColor);
            commonResourceDictionary["TextForeground"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.MarkerColor);
            commonResourceDictionary["SecondaryTextForeground"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.SecondaryForegroundColor);
            commonResourceDictionary["WindowBackground"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.MainColor);
            commonResourceDictionary["PrimaryBackground"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.PrimaryBackgroundColor);
            commonResourceDictionary["SecondaryBackground"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.SecondaryBackgroundColor);
            // The 0.5 opacity multiplies BasicColor's own alpha. An opaque BasicColor draws at
            // half strength, and one with alpha 128 draws at about a quarter.
            commonResourceDictionary["SemiTransparentBasicBrush"] = CreateFrozenSolidBrush(ThemeColors.PaletteInstance.BasicColor, 0.5);
        }

        /// <summary>
        /// Reads HighlightingPaletteInstance, which is per thread, so the brushes reflect the
        /// palette of whichever thread calls this. HasChanges is neither read nor cleared here.
        /// </summary>
        public static void UpdateHighlightingColors()
        {
            commonResourceDictionary[HighlightingPalette.SelectedTextBackgroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.SelectedTextBackground);
            commonResourceDictionary[HighlightingPalette.InactiveSelectedTextBackgroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.InactiveSelectedTextBackground);


            commonResourceDictionary[HighlightingPalette.CommentForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.CommentForeground);
            commonResourceDictionary[HighlightingPalette.DelegateIdentifierForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.DelegateIdentifierForeground);
            commonResourceDictionary[HighlightingPalette.DocCommentForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.DocCommentForeground);
            commonResourceDictionary[HighlightingPalette.IdentifierForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.IdentifierForeground);
            commonResourceDictionary[HighlightingPalette.KeywordForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.KeywordForeground);
            commonResourceDictionary[HighlightingPalette.LiteralForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.LiteralForeground);
            commonResourceDictionary[HighlightingPalette.NamespaceIdentifierForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.NamespaceIdentifierForeground);
            commonResourceDictionary[HighlightingPalette.NonUsageResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.NonUsage);
            commonResourceDictionary[HighlightingPalette.OperatorForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.OperatorForeground);
            commonResourceDictionary[HighlightingPalette.PlainTextForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.PlainTextForeground);            
            commonResourceDictionary[HighlightingPalette.PreprocessorForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.PreprocessorForeground);            
            commonResourceDictionary[HighlightingPalette.ReadUsageResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.ReadUsage);            
            commonResourceDictionary[HighlightingPalette.StringForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.StringForeground);
            commonResourceDictionary[HighlightingPalette.ScriptForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.ScriptForeground);
            commonResourceDictionary[HighlightingPalette.SeparatorForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.SeparatorForeground);
            commonResourceDictionary[HighlightingPalette.TypeIdentifierForegroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.TypeIdentifierForeground);            
            commonResourceDictionary[HighlightingPalette.WriteUsageResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.WriteUsage);
            commonResourceDictionary[HighlightingPalette.PlainTextBackgroundResourceName] = CreateFrozenSolidBrush(ThemeColors.HighlightingPaletteInstance.PlainTextBackground);
            // A horizontal gradient in relative box coordinates, from ReadUsage at x=0.4 to
            // WriteUsage at x=0.6. With the default pad spread, a marker 100 pixels wide is pure
            // read colour from 0 to 40, blends from 40 to 60, and is pure write colour from 60 to
            // 100.
            commonResourceDictionary[HighlightingPalette.ReadWriteUsageResourceName] = CreateFrozenLinearGradientBrush(ThemeColors.HighlightingPaletteInstance.ReadUsage, ThemeColors.HighlightingPaletteInstance.WriteUsage, new Point(0.4, 0.5), new Point(0.6, 0.5));
        }

        /// <summary>
        /// A frozen brush cannot be changed, so a new colour means replacing the dictionary entry,
        /// which is what the update methods do.
        /// </summary>
        private static SolidColorBrush CreateFrozenSolidBrush(Color color)
        {
            SolidColorBrush result = new SolidColorBrush(color);
            result.Freeze();
            return result;
        }

        /// <summary>
        /// Opacity has to be set before Freeze, because a frozen brush can no longer be modified.
        /// </summary>
        private static SolidColorBrush CreateFrozenSolidBrush(Color color, double opacity)
        {
            SolidColorBrush result = new SolidColorBrush(color);
            result.Opacity = opacity;
            result.Freeze();
            return result;
        }


        private static LinearGradientBrush CreateFrozenLinearGradientBrush(Color startColor, Color endColor, Point startPoint, Point endPoint)
        {
            LinearGradientBrush result = new LinearGradientBrush(startColor, endColor, startPoint, endPoint);
            result.Freeze();
            return result;
        }
    }
}
