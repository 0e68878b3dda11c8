/*
 * Supplies one lazily created, cached theme resource key from a search control color category,
 * which VS11ColorsProvider uses for SecondaryForegroundColor.
 */
using System;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.VS11Integration
{
    internal static class SearchControlColorKeys
    {
        private readonly static Guid newProjectDialogColorsGuid = new Guid("f1095fad-881f-45f1-8580-589e10325eb8");

        private static ThemeResourceKey filtersForeground;

        internal static ThemeResourceKey FiltersForeground
        {
            get
            {
                if (filtersForeground == null)
                {
                    // Created on the first read only; later reads return the stored key.
                    filtersForeground = new ThemeResourceKey(newProjectDialogColorsGuid, "PopupButtonText", ThemeResourceKeyType.BackgroundColor);
                }

                return filtersForeground;
            }
        }
    }
}
