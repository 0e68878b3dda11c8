using System.Drawing;
using System.IO;

namespace Telerik.JustCode.UserInterface.Icons
{
    /// <summary>
    /// The commands' icons, embedded in this assembly under Icons/.
    /// </summary>
    public static class JustCodeIcons
    {
        /// <summary>
        /// The icon of that file name, or null when the assembly holds none.
        /// </summary>
        public static Image LoadIcon(string fileName)
        {
            Stream stream = typeof(JustCodeIcons).Assembly.GetManifestResourceStream("Icons/" + fileName);
            return stream != null ? Image.FromStream(stream) : null;
        }
    }
}
