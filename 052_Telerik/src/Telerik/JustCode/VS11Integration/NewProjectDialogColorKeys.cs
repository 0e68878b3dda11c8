/*
 * Supplies theme resource keys for colors of the shell's new project dialog, each created on first
 * access and cached in a static field. All keys share one color category Guid and differ by entry
 * name and key type. One entry can therefore yield two keys, as Content gives both ContentColor
 * (background) and ContentTextColor (foreground).
 */
using System;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.VS11Integration
{
    internal static class NewProjectDialogColorKeys
    {
        /// <summary>
        /// Category Guid passed as the first argument of every key this class creates.
        /// </summary>
        private readonly static Guid newProjectDialogColorsGuid = new Guid("c36c426e-31c9-4048-84cf-31c111d65ec0");

        /// <summary>
        /// Each backing field stays null until its property is first read; the property then stores
        /// the new key, so later reads return the same instance.
        /// </summary>
        private static ThemeResourceKey backgroundColor;

        private static ThemeResourceKey contentColor;

        private static ThemeResourceKey wonderbarTreeInactiveSelected;

        private static ThemeResourceKey contentTextColor;

        private static ThemeResourceKey contentSelectedColor;

        private static ThemeResourceKey contentSelectedTextColor;

        private static ThemeResourceKey checkBoxTextColor;

        private static ThemeResourceKey detailsTextColor;

        internal static ThemeResourceKey BackgroundColor
        {
            get
            {
                if (backgroundColor == null)
                {
                    // Background entry read as a background color; VS11ColorsProvider tries it
                    // first for MainColor and PrimaryBackgroundColor.
                    backgroundColor = new ThemeResourceKey(newProjectDialogColorsGuid, "Background", ThemeResourceKeyType.BackgroundColor);
                }
                return backgroundColor;
            }
        }

        internal static ThemeResourceKey DetailsTextColor
        {
            get
            {
                if (detailsTextColor == null)
                {
                    // Details entry as a foreground key; ValidationColor tries it first.
                    detailsTextColor = new ThemeResourceKey(newProjectDialogColorsGuid, "Details", ThemeResourceKeyType.ForegroundColor); 
                }
                return detailsTextColor;
            }
        }

        internal static ThemeResourceKey CheckBoxTextColor
        {
            get
            {
                if (checkBoxTextColor == null)
                {
                    // CheckBox entry as a foreground key; StrongColor tries it first.
                    checkBoxTextColor = new ThemeResourceKey(newProjectDialogColorsGuid, "CheckBox", ThemeResourceKeyType.ForegroundColor);
                }
                return checkBoxTextColor;
            }
        }

        internal static ThemeResourceKey ContentSelectedColor
        {
            get
            {
                if (contentSelectedColor == null)
                {
                    contentSelectedColor = new ThemeResourceKey(newProjectDialogColorsGuid, "ContentSelected", ThemeResourceKeyType.BackgroundColor);
                }
                return contentSelectedColor;
            }
        }

        internal static ThemeResourceKey ContentSelectedTextColor
        {
            get
            {
                if (contentSelectedTextColor == null)
                {
                    // Same ContentSelected entry as ContentSelectedColor (tried first by
                    // AccentColor), but as a foreground key, so the two are distinct keys.
                    contentSelectedTextColor = new ThemeResourceKey(newProjectDialogColorsGuid, "ContentSelected", ThemeResourceKeyType.ForegroundColor);
                }
                return contentSelectedTextColor;
            }
        }

        internal static ThemeResourceKey ContentTextColor
        {
            get
            {
                if (contentTextColor == null)
                {
                    // Content entry as a foreground key, tried first by MarkerColor.
                    contentTextColor = new ThemeResourceKey(newProjectDialogColorsGuid, "Content", ThemeResourceKeyType.ForegroundColor);
                }
                return contentTextColor;
            }
        }

        internal static ThemeResourceKey WonderbarTreeInactiveSelectedColor
        {
            get
            {
                if (wonderbarTreeInactiveSelected == null)
                {
                    // Entry that BasicColor in VS11ColorsProvider tries as its first choice.
                    wonderbarTreeInactiveSelected = new ThemeResourceKey(newProjectDialogColorsGuid, "WonderbarTreeInactiveSelected", ThemeResourceKeyType.BackgroundColor);
                }
                return wonderbarTreeInactiveSelected;
            }
        }

        internal static ThemeResourceKey ContentColor
        {
            get
            {
                if (contentColor == null)
                {
                    // Content entry as a background key; both SecondaryBackgroundColor and
                    // AlternativeColor start from it.
                    contentColor = new ThemeResourceKey(newProjectDialogColorsGuid, "Content", ThemeResourceKeyType.BackgroundColor);
                }
                return contentColor;
            }
        }
    }
}
