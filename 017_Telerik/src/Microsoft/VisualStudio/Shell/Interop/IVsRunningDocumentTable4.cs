using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Shell.Interop
{
    /// <summary>
    /// Enables enhanced queries on the Running Document Table (RDT).
    /// </summary>
    [ComImport, TypeIdentifier, Guid("86A4DA78-D580-4AE4-A1BE-F805BC663E04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVsRunningDocumentTable4 : IVsRunningDocumentTable3
    {
        /// <summary>
        /// Determines whether the specified moniker is valid.
        /// </summary>
        /// <param name="moniker">The moniker.</param>
        /// <returns><c>True</c> if the specified moniker is valid, otherwise <c>false</c>.</returns>
        bool IsMonikerValid([In, MarshalAs(UnmanagedType.LPWStr)] string moniker);

        /// <summary>
        /// Determines whether the specified document cookie is valid.
        /// </summary>
        /// <param name="cookie">Cookie.</param>
        /// <returns><c>True</c> if the specified document cookie is valid, otherwise <c>false</c>.</returns>
        bool IsCookieValid([In] uint cookie);

        /// <summary>
        /// Retrieves the cookie of the document that is identified by the specified moniker,
        /// which is typically the file name.
        /// </summary>
        /// <param name="moniker">The moniker.</param>
        uint GetDocumentCookie([In, MarshalAs(UnmanagedType.LPWStr)] string moniker);

        /// <summary>
        /// Determines the _VSREDTFLAGS that describe the document.
        /// </summary>
        /// <param name="cookie">The cookie.</param>
        /// <returns>It indicates the document flags.</returns>
        /// <exception cref="ArgumentException">Amibuous cookie.</exception>
        uint GetDocumentFlags([In] uint cookie);

        /// <summary>
        /// Retrieves a specified document's data object from the Running Document Table (RDT).
        /// </summary>
        /// <param name="cookie">The cookie.</param>
        /// <returns>The <see cref="T:System.Object" /> associated with the document.</returns>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetDocumentData([In] uint cookie);
    }
}
