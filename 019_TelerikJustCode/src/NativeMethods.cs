/*
 * Reads and writes the native OLECMDTEXT structure that the shell passes to
 * IOleCommandTarget.QueryStatus as a raw IntPtr. GetFlags marshals a copy of the header to learn
 * whether a name or a status text is wanted. GetText and SetText find the inline rgwz character
 * array by its field offset and copy UTF-16 characters straight to or from unmanaged memory.
 * cwActual counts the terminating null, so GetText drops one character and SetText adds one.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using Microsoft.VisualStudio.OLE.Interop;
using OLECMDTEXT_Native = Microsoft.VisualStudio.OLE.Interop.OLECMDTEXT;

namespace Telerik.JustCode
{
    /// <summary>
    /// Wrappers around native methods
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Helpers for reading and writing the native OLECMDTEXT structure
        /// </summary>
        public static class OLECMDTEXT
        {
            /// <summary>
            /// The values must match the bits the shell writes into cmdtextf, because GetFlags
            /// masks cmdtextf with them directly.
            /// </summary>
            public enum OLECMDTEXTF
            {
                OLECMDTEXTF_NONE = 0,
                OLECMDTEXTF_NAME = 1,
                OLECMDTEXTF_STATUS = 2,
            }

            /// <summary>
            /// Marshal the native structure into we can deal with its unmanaged-ness in a type-safe
            /// manner and without a lot of pointer math
            /// </summary>
            /// <param name="pCmdTextInt">Unmanaged data obtained from OLECMD.cmdtextf</param>
            /// <returns>Flags indicating which member of the union has been populated</returns>
            public static OLECMDTEXTF GetFlags(IntPtr pCmdTextInt)
            {
                // Only cmdtextf is read from this managed copy; the text is never read from it.
                OLECMDTEXT_Native cmdtext = (OLECMDTEXT_Native)Marshal.PtrToStructure(pCmdTextInt, typeof(OLECMDTEXT_Native));

                // NAME is tested first, so it wins if both bits are set; cmdtextf 3 returns
                // OLECMDTEXTF_NAME.
                if ((cmdtext.cmdtextf & (uint)OLECMDTEXTF.OLECMDTEXTF_NAME) != 0)
                {
                    return OLECMDTEXTF.OLECMDTEXTF_NAME;
                }
                else if ((cmdtext.cmdtextf & (uint)OLECMDTEXTF.OLECMDTEXTF_STATUS) != 0)
                {
                    return OLECMDTEXTF.OLECMDTEXTF_STATUS;
                }

                return OLECMDTEXTF.OLECMDTEXTF_NONE;
            }

            /// <summary>
            /// Gets the "name" member of the union in the OLECMDTEXT structure
            /// </summary>
            /// <param name="pCmdTextInt">Unmanaged data obtained from OLECMD.cmdtextf</param>
            /// <returns>The name of the command, i.e. "Save" or "File.Save"</returns>
            public static string GetText(IntPtr pCmdTextInt)
            {
                OLECMDTEXT_Native cmdtext = (OLECMDTEXT_Native)Marshal.PtrToStructure(pCmdTextInt, typeof(OLECMDTEXT_Native));
                // rgwz is an inline array that holds more than the marshalled copy does, so its
                // characters are read at this offset from the original pointer, not from cmdtext.
                IntPtr offset = (IntPtr) Marshal.OffsetOf(typeof(OLECMDTEXT_Native), "rgwz");

                // Without this check, a cwActual of zero would make the array length below
                // negative.
                if (cmdtext.cwActual == 0)
                {
                    return string.Empty;
                }

                // cwActual includes the terminating null, so a cwActual of 5 copies 4 characters.
                char[] buffer = new char[cmdtext.cwActual - 1];
                Marshal.Copy((IntPtr)((long)pCmdTextInt + (long)offset), buffer, 0, buffer.Length);

                StringBuilder text = new StringBuilder(buffer.Length);
                text.Append(buffer);

                return text.ToString();
            }

            /// <summary>
            /// Sets the "name" member of the union in the OLECMDTEXT structure
            /// </summary>
            /// <param name="pCmdTextInt">Unmanaged data obtained from OLECMD.cmdtextf</param>
            /// <param name="text">Text to set</param>
            public static void SetText(IntPtr pCmdTextInt, string text)
            {
                OLECMDTEXT_Native cmdtext = (OLECMDTEXT_Native)Marshal.PtrToStructure(pCmdTextInt, typeof(OLECMDTEXT_Native));
                char[] chars = text.ToCharArray();
                IntPtr offset = (IntPtr) Marshal.OffsetOf(typeof(OLECMDTEXT_Native), "rgwz");
                IntPtr cwActualOffset = (IntPtr) Marshal.OffsetOf(typeof(OLECMDTEXT_Native), "cwActual");

                // One slot of cwBuf is kept for the null. With cwBuf 10, "File.Save" (9
                // characters) fits whole, while "Edit.FindAll" (12) is cut to its first 9.
                int copyLength = Math.Min((int)cmdtext.cwBuf - 1, chars.Length);

                Marshal.Copy(chars, 0, (IntPtr)((long)pCmdTextInt + (long)offset), copyLength);
                // Characters are 2 bytes each, so the terminator goes copyLength * 2 bytes past
                // the start of rgwz.
                Marshal.WriteInt16((IntPtr)((long)pCmdTextInt + (long)offset + copyLength * 2), (Int16)0);
                // cwActual is set to count the terminator, giving 10 for a 9-character copy, which
                // matches what GetText expects.
                Marshal.WriteInt32((IntPtr)((long)pCmdTextInt + (long)cwActualOffset), copyLength + 1);
            }
        }
    }
}
