/*
 * Declares COM interop contracts and a document-state enum for the Visual Studio shell. Shell
 * service objects can be cast to these interfaces and called through COM. Each interface matches
 * its COM counterpart by Guid, and the MarshalAs and In/Out attributes set how strings, interfaces
 * and results cross the boundary.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.VisualStudio.Shell.Interop
{
    [ComImport]
    [Guid("E6A63A28-154C-42CB-A6E7-9252C2E6D943")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVsUIShellOpenDocument3
    {
        /// <summary>
        /// Without PreserveSig, a failing HRESULT is raised as an exception and the returned uint
        /// is the method's result value.
        /// </summary>
        uint GetProvisionalViewingStatusForFile([In, MarshalAs(UnmanagedType.LPWStr)] string filename, [In, MarshalAs(UnmanagedType.Interface)] IVsHierarchy hierarchy, [In] uint itemid, [In] ref Guid logicalView);
    }
}

namespace Microsoft.VisualStudio.Shell.Interop
{
    public enum __VSNEWDOCUMENTSTATE
    {
        NDS_Unspecified = 0,
        NDS_Provisional = 1,
        NDS_Permanent = 2,
        NDS_StateMask = 0xff,
        NDS_OnlyFastViews = 1073741824,
        NDS_NoActivate = -2147483648,
    }
}

namespace Microsoft.VisualStudio.Shell.Interop
{
    [Guid("11D31BA1-480F-435F-B711-8F192A1C226E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAppxManifestDesignerService
    {
        /// <summary>
        /// PreserveSig keeps the raw HRESULT as the int return, so callers compare it with S_OK
        /// instead of catching exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OpenAppxManifestDocument([In, MarshalAs(UnmanagedType.IUnknown)] object project, [Out, MarshalAs(UnmanagedType.Interface)] out IVsDocumentLockHolder documentHandle, [Out, MarshalAs(UnmanagedType.Interface)] out Microsoft.VisualStudio.Shell.Interop.IAppxManifestDocument appxManifestDocument);
    }

    [ComImport, Guid("80CAD0DE-8ECC-48FC-B81E-D11B13AB9E8A")]
    public interface IAppxManifestDocument
    {
        string ApplicationStartPage
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
