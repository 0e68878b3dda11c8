/*
 * Lazily builds one ResourceManager over the embedded LessStrings resources on first access and
 * hands back that same instance on every later access.
 */
using System.Resources;

namespace Telerik.JustCode.CodeStyleSettings.Less
{
    /// <summary>
    /// The preview texts of the Less code style options (LessStrings.resx).
    /// </summary>
    internal class LessStrings
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's full name; the constructor
                    // does not check it, so a mismatch only throws when a string is looked up.
                    resourceMan = new ResourceManager("Telerik.JustCode.CodeStyleSettings.Less.LessStrings", typeof(LessStrings).Assembly);
                }

                return resourceMan;
            }
        }
    }
}
