/*
 * Lazily builds one ResourceManager over the embedded VBStrings resources on first access and
 * hands back that same instance on every later access.
 */
using System.Resources;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
    /// <summary>
    /// The preview texts of the VB code style options (VBStrings.resx).
    /// </summary>
    internal class VBStrings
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
                    resourceMan = new ResourceManager("Telerik.JustCode.CodeStyleSettings.VB.VBStrings", typeof(VBStrings).Assembly);
                }

                return resourceMan;
            }
        }
    }
}
