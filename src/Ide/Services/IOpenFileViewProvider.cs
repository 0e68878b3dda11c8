using Microsoft.VisualStudio.TextManager.Interop;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Makes the open-file view of an editor view of an open file; the editor integration of the IDE version exports
    /// it.
    /// </summary>
    public interface IOpenFileViewProvider
    {
        IOpenFileView CreateOpenFileView(IOpenFile openFile, IVsTextView view, IApplicationService appSrv);
    }
}
