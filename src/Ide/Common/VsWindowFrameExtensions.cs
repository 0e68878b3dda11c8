using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Telerik.JustCode.Common
{
    /// <summary>
    /// The IDE window frame of an editor view, and what the frame tells of its document.
    /// </summary>
    public static class VsWindowFrameExtensions
    {
        /// <summary>
        /// The window frame that holds the editor view (the frame is a service of the view's site); null when the view
        /// is not sited in one.
        /// </summary>
        public static IVsWindowFrame GetWindowFrame(this IVsTextView textView)
        {
            var objectWithSite = textView as IObjectWithSite;
            if (objectWithSite == null)
            {
                return null;
            }

            Guid serviceProviderId = typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider).GUID;
            IntPtr site;
            objectWithSite.GetSite(ref serviceProviderId, out site);
            if (site == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                var serviceProvider = new ServiceProvider((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)Marshal.GetObjectForIUnknown(site));
                return serviceProvider.GetService(typeof(SVsWindowFrame)) as IVsWindowFrame;
            }
            finally
            {
                Marshal.Release(site);
            }
        }

        /// <summary>
        /// The hierarchy (project) of the frame's document, or null.
        /// </summary>
        public static IVsHierarchy GetIVsHierarchy(this IVsWindowFrame frame)
        {
            object hierarchy;
            frame.GetProperty((int)__VSFPROPID.VSFPROPID_Hierarchy, out hierarchy);
            return hierarchy as IVsHierarchy;
        }

        /// <summary>
        /// The full name of the frame's document, or null.
        /// </summary>
        public static string GetPropertyFileName(this IVsWindowFrame frame)
        {
            object fileName;
            frame.GetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, out fileName);
            return fileName as string;
        }
    }
}
