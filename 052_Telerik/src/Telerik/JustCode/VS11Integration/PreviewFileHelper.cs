using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Obfusaction;

namespace Telerik.JustCode.VS11Integration
{
    [Export(typeof(IPreviewFileHelper))]
    [DoNotObfuscate]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    internal sealed class PreviewFileHelper : IPreviewFileHelper
    {
        /// <summary>
        /// The IVsUIShellOpenDocument 
        /// </summary>
        private readonly IVsUIShellOpenDocument3 uiShellOpenDoc;

        [ImportingConstructor]
        public PreviewFileHelper(IApplicationService applicationService)
        {
            ServiceProvider serviceProvider = new ServiceProvider((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)((IApplicationObjectProvider)applicationService).ApplicationObject);
            this.uiShellOpenDoc = serviceProvider.GetService(typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument3;            
        }

        #region IPreviewFileHelper Members

        /// <summary>
        /// Determines whether the specified file can be opened in the preview/provisional tab.
        /// </summary>
        /// <param name="filePath">The full path of the file.</param>
        /// <returns>
        ///   <c>True</c> if the specified file path can open in preview tab; otherwise, <c>false</c>.
        /// </returns>
        public bool CanOpenInPreviewTab(string filePath)
        {
            Guid view = Guid.Empty;
            return (0 != this.uiShellOpenDoc.GetProvisionalViewingStatusForFile(filePath, null, VSConstants.VSITEMID_NIL, ref view));
        }

        #endregion
    }
}
