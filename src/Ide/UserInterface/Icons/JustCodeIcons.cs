using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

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
    
        public static ImageSource ProjectImageSource
        {
            get { return LoadImageSource("project.png"); }
        }

        public static ImageSource FolderImageSource
        {
            get { return LoadImageSource("folder.png"); }
        }

        public static ImageSource RefreshImageSource
        {
            get { return LoadImageSource("refresh.png"); }
        }

        public static ImageSource FindUsagesAllImageSource
        {
            get { return LoadImageSource("findUsagesAll.png"); }
        }

        public static ImageSource FindUsagesInImageSource
        {
            get { return LoadImageSource("findUsagesIn.png"); }
        }

        public static ImageSource FindUsagesOutImageSource
        {
            get { return LoadImageSource("findUsagesOut.png"); }
        }

        /// <summary>
        /// The icon of a code entity by its file name, such as "Entity-Method-Private.png".
        /// </summary>
        public static ImageSource GetEntityImageSource(string iconName)
        {
            return LoadImageSource(iconName);
        }

        public static ImageSource ExpandAllImageSource
        {
            get { return LoadImageSource("expand.png"); }
        }

        public static ImageSource CollapseAllImageSource
        {
            get { return LoadImageSource("collapse.png"); }
        }

        /// <summary>
        /// The image of that file name for WPF views, or null when the assembly holds none.
        /// </summary>
        private static ImageSource LoadImageSource(string fileName)
        {
            Stream stream = typeof(JustCodeIcons).Assembly.GetManifestResourceStream("Icons/" + fileName);
            return stream != null ? BitmapFrame.Create(stream) : null;
        }
    }
}
