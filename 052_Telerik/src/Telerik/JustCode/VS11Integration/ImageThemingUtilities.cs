/*
 * Exposes the Visual Studio platform's image theming as a shared MEF service. SupportImageTheming
 * always reports true, and GetOrCreateThemedBitmapSource passes its arguments unchanged to
 * Microsoft.VisualStudio.PlatformUI.ImageThemingUtilities and returns its result.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.JustCode.Services.Theme;
using IImageThemingUtilities = Telerik.JustCode.Services.Theme.IImageThemingUtilities;

namespace Telerik.JustCode.VS11Integration
{
    [Export(typeof (IImageThemingUtilities))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [PartMetadata("JustCodeCreationTimeMetadata", 1)]
    public class ImageThemingUtilities : IImageThemingUtilities
    {
        public bool SupportImageTheming
        {
            get { return true; }
        }

        public BitmapSource GetOrCreateThemedBitmapSource(BitmapSource inputImage, Color backgroundColor, bool isEnabled, Color grayscaleBiasColor)
        {
            return Microsoft.VisualStudio.PlatformUI.ImageThemingUtilities.GetOrCreateThemedBitmapSource(inputImage, backgroundColor, isEnabled, grayscaleBiasColor);
        }
    }
}
