/*
 * Provides UI colors from the current Visual Studio theme and tells listeners when the theme
 * changes. Each color property tries a themed key first, usually from the new project dialog
 * category, then an environment color key, then a fixed color, and takes the first that
 * TryGetColor yields as non-null. Values are looked up on every read rather than stored, so a read
 * after ColorsChanged reflects the new theme. The constructor hooks the static
 * VSColorTheme.ThemeChanged event, which is forwarded as ColorsChanged.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.VisualStudio.PlatformUI;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services.Theme;

namespace Telerik.JustCode.VS11Integration
{
    [Export(typeof(IColorsProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [PartMetadata("JustCodeCreationTimeMetadata", 1)]
    public partial class VS11ColorsProvider : IColorsProvider
    {
        /// <summary>
        /// Raised after the shell's theme changes; the ThemeChangedEventArgs are passed on as the
        /// event args.
        /// </summary>
        public event EventHandler ColorsChanged;

        private readonly Microsoft.VisualStudio.Shell.Interop.IVsUIShell5 shell =
            Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsUIShell)) as
            Microsoft.VisualStudio.Shell.Interop.IVsUIShell5;

        #region .ctor

        public VS11ColorsProvider()
        {
            // Subscribes to a static event; as a Shared part there is one provider per container,
            // so one handler is added per container.
            VSColorTheme.ThemeChanged += this.VSColorThemeThemeChanged;
        }

        #endregion

        #region Colors

        public Color BasicColor
        {
            get
            {
                // If the dialog key yields null, the environment accent border key is tried. If
                // that is also null, the fixed literal is parsed with ColorConverter and cast to
                // Color.
                Color color = TryGetColor(NewProjectDialogColorKeys.WonderbarTreeInactiveSelectedColor) ?? TryGetColor(EnvironmentColors.AccentBorderColorKey) ?? (Color)ColorConverter.ConvertFromString("#FFCCCEDB");

                return color;
            }
        }

        public Color MainColor
        {
            get
            {
                // MainColor and PrimaryBackgroundColor try the same two keys and differ only in
                // the final fallback.
                Color color = TryGetColor(NewProjectDialogColorKeys.BackgroundColor) ?? TryGetColor(EnvironmentColors.EnvironmentBackgroundColorKey) ?? (Color)ColorConverter.ConvertFromString("#FFEFEFF2");

                return color;
            }
        }

        public Color MarkerColor
        {
            get
            {
                Color color = TryGetColor(NewProjectDialogColorKeys.ContentTextColor) ?? TryGetColor(EnvironmentColors.ToolWindowButtonInactiveGlyphColorKey) ?? (Color)ColorConverter.ConvertFromString("#FF1E1E1E");

                return color;
            }
        }

        public Color AccentColor
        {
            get
            {
                Color color = TryGetColor(NewProjectDialogColorKeys.ContentSelectedColor) ?? TryGetColor(EnvironmentColors.NewProjectItemSelectedColorKey) ?? (Color)ColorConverter.ConvertFromString("#FF3399FF");

                return color;
            }
        }

        public Color StrongColor
        {
            get
            {
                Color color = TryGetColor(NewProjectDialogColorKeys.CheckBoxTextColor) ?? TryGetColor(EnvironmentColors.ToolWindowButtonHoverInactiveGlyphColorKey) ?? (Color)ColorConverter.ConvertFromString("#FF717171");

                return color;
            }
        }

        public Color ValidationColor
        {
            get
            {
                Color color = TryGetColor(NewProjectDialogColorKeys.DetailsTextColor) ?? TryGetColor(EnvironmentColors.MainWindowActiveIconBuildingColorKey) ?? (Color)ColorConverter.ConvertFromString("#FFFF0000") ;

                return color;
            }
        }

        public Color PrimaryBackgroundColor
        {
            get
            {
                Color color = TryGetColor(NewProjectDialogColorKeys.BackgroundColor) ?? TryGetColor(EnvironmentColors.EnvironmentBackgroundColorKey) ?? System.Windows.Media.Colors.DarkGray;

                return color;
            }
        }

        public Color SecondaryBackgroundColor
        {
            get
            {
                // Same keys as AlternativeColor; only the fallback differs.
                Color color = TryGetColor(NewProjectDialogColorKeys.ContentColor) ?? TryGetColor(EnvironmentColors.NewProjectBackgroundColorKey) ?? System.Windows.Media.Colors.Gray;

                return color;
            }
        }

        public Color AlternativeColor
        {
            get
            {
                Color color = TryGetColor(NewProjectDialogColorKeys.ContentColor) ?? TryGetColor(EnvironmentColors.NewProjectBackgroundColorKey) ?? (Color)ColorConverter.ConvertFromString("#FFF6F6F6");

                return color;
            }
        }

        public Color SelectionForegroundColor
        {
            get
            {
                Color color = TryGetColor(NewProjectDialogColorKeys.ContentSelectedTextColor) ?? TryGetColor(EnvironmentColors.FileTabSelectedTextColorKey) ?? System.Windows.Media.Colors.White;

                return color;
            }
        }

        public Color SecondaryForegroundColor
        {
            get
            {
                // Has no environment key step: a null from the search control key goes straight to
                // the literal.
                Color color = TryGetColor(SearchControlColorKeys.FiltersForeground) ?? (Color)ColorConverter.ConvertFromString("#FF0E70C0");
                    
                return color;
            }
        }

        #endregion

        #region Private mothods
        
        private void VSColorThemeThemeChanged(ThemeChangedEventArgs e)
        {
            // With no subscribers the theme change is ignored.
            if (this.ColorsChanged != null)
            {
                try
                {
                    this.ColorsChanged(this, e);
                }
                catch(Exception ex)
                {
                    // Exceptions from subscribers are logged and not rethrown, so a failing
                    // listener doesn't propagate into the theme change notification.
                    Logger.LogException(ex);
                }
            }
        }

        #endregion
    }
}
