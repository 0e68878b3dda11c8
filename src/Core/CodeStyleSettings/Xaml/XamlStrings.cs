/*
 * Lazily builds one ResourceManager over the embedded XamlStrings resources and reuses it
 * afterward. It feeds the previews of both the XAML and the XML settings pages.
 */
using System.Resources;

namespace Telerik.JustCode.CodeStyleSettings.Xaml
{
    /// <summary>
    /// The preview texts of the Xaml code style options (XamlStrings.resx).
    /// </summary>
    internal class XamlStrings
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The name must match the embedded resource's full name; a mismatch only fails
                    // when a string is looked up.
                    resourceMan = new ResourceManager("Telerik.JustCode.CodeStyleSettings.Xaml.XamlStrings", typeof(XamlStrings).Assembly);
                }

                return resourceMan;
            }
        }
    }
}
