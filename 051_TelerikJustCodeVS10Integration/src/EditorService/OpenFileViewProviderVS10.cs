/*
 * Exported through MEF as an open file view provider; each request wraps the given text view
 * adapter in a new OpenFileViewVS10.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.Services;
namespace Telerik.JustCode.VS10Integration.EditorService
{
    using System.ComponentModel.Composition;
    using Telerik.JustCode.Application.Services.EditorService;

    [Export(typeof(IOpenFileViewProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class OpenFileViewProviderVS10 : IOpenFileViewProvider
    {
        /// <summary>
        /// Implemented explicitly, so it is reached only through the interface, and nothing is
        /// cached.
        /// </summary>
        IOpenFileView IOpenFileViewProvider.CreateOpenFileView(IOpenFile openFile, IVsTextView view, IApplicationService appSrv)
        {
            return new OpenFileViewVS10(openFile, view, appSrv);
        }
    }
}
