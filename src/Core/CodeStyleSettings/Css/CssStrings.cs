/*
 * Reads the CssStrings resources embedded in this assembly through one ResourceManager, built on
 * the first read of ResourceManager and returned as is afterwards.
 */
using System.Resources;

namespace Telerik.JustCode.CodeStyleSettings.Css
{
    /// <summary>
    /// The preview texts of the Css code style options (CssStrings.resx).
    /// </summary>
    internal class CssStrings
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's full name, or lookups fail.
                    resourceMan = new ResourceManager("Telerik.JustCode.CodeStyleSettings.Css.CssStrings", typeof(CssStrings).Assembly);
                }

                return resourceMan;
            }
        }
    }
}
