/*
 * Builds one shared WPF resource dictionary from Common.xaml in the theme assembly and fills it
 * with frozen solid brushes under fixed colour keys. The static constructor loads the XAML first
 * and then runs UpdateColors, so the brushes set in code replace any entries in the file with the
 * same name. Each instance merges that single shared dictionary instead of holding its own copy,
 * so every view using this type resolves the same brush objects.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Telerik.JustCode.UserInterface.Theme
{
    public class GettingStardedWizardResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Created once per AppDomain and shared by all instances; UpdateColors writes into it
        /// directly, so a change is seen through every instance.
        /// </summary>
        private static readonly ResourceDictionary commonResourceDictionary;

        static GettingStardedWizardResourceDictionary()
        {
            commonResourceDictionary = new ResourceDictionary { Source = Global.MakePackUri("Themes/Common.xaml") };
            UpdateColors();
        }

        public GettingStardedWizardResourceDictionary()
        {
            MergedDictionaries.Add(commonResourceDictionary);
        }

        /// <summary>
        /// Unlike JustCodeCommonResourceDictionary.UpdateColors, these brushes come from fixed ARGB
        /// hex strings rather than ThemeColors.PaletteInstance, so calling this again writes the
        /// same colours back. Each call creates new brush objects.
        /// </summary>
        public static void UpdateColors()
        {
            commonResourceDictionary["MarkerBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FFF1F1F1"));
            commonResourceDictionary["BasicBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FF3F3F46"));
            commonResourceDictionary["MainBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FF2D2D30"));
            commonResourceDictionary["AccentBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FF3399FF"));
            commonResourceDictionary["StrongBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FF999999"));
            commonResourceDictionary["AlternativeBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FF252526"));
            commonResourceDictionary["ValidationBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FFF1F1F1"));
            commonResourceDictionary["SelectionForegroundBrush"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
            commonResourceDictionary["HeaderTitleForeground"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FFF1F1F1"));
            commonResourceDictionary["TextForeground"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FFF1F1F1"));
            commonResourceDictionary["WindowBackground"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FFF1F1F1"));
            commonResourceDictionary["PrimaryBackground"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FF2D2D30"));
            commonResourceDictionary["SecondaryBackground"] = CreateFrozenSolidBrush((Color)ColorConverter.ConvertFromString("#FF252526"));
        }

        /// <summary>
        /// Freezing makes the brush immutable, so one object can be shared by every consumer of the
        /// dictionary and read from any thread.
        /// </summary>
        private static SolidColorBrush CreateFrozenSolidBrush(Color color)
        {
            SolidColorBrush result = new SolidColorBrush(color);
            result.Freeze();
            return result;
        }
    }
}
