/*
 * Reads the JavaScriptStrings resources embedded in this assembly through one ResourceManager,
 * built on the first read of ResourceManager and returned as is afterwards.
 */
using System.Resources;

namespace Telerik.JustCode.CodeStyleSettings.JavaScript
{
    /// <summary>
    /// The preview texts of the JavaScript code style options (JavaScriptStrings.resx).
    /// </summary>
    internal class JavaScriptStrings
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's full name, or lookups fail.
                    resourceMan = new ResourceManager("Telerik.JustCode.CodeStyleSettings.JavaScript.JavaScriptStrings", typeof(JavaScriptStrings).Assembly);
                }

                return resourceMan;
            }
        }
    }
}
