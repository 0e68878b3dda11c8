/*
 * Lists enabled Visual Studio extensions through the shell's extension manager service, exported
 * via MEF as JustCode's VsExtensionManager. The service is looked up from the global service
 * provider on first use and cached. Both queries return an empty list when the service is
 * unavailable. Any exception is logged silently, and the list is returned as it stands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.ExtensionManager;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS11SpecificIntegration
{
    [Export(typeof(Telerik.JustCode.Services.VsExtensionManager))]
    public class Vs11ExtensionManager : Telerik.JustCode.Services.VsExtensionManager
    {
        private IVsExtensionManager vsExtensionManager;
        private IVsExtensionManager VsExtensionManager
        {
            get
            {
                // While the lookup yields null, it is retried on every access instead of being
                // cached.
                if (vsExtensionManager == null)
                {
                    vsExtensionManager = ServiceProvider.GlobalProvider.GetService(typeof(SVsExtensionManager)) as IVsExtensionManager;
                }

                return vsExtensionManager;
            }
        }

        protected override IEnumerable<string> GetExtensions()
        {
            var result = new List<string>();

            try
            {
                if (this.VsExtensionManager != null)
                {
                    var enabledExtensions = this.VsExtensionManager.GetEnabledExtensions();
                    if (enabledExtensions == null)
                    {
                        return result;
                    }

                    // Only extensions with a non-null InstalledOn value count as installed. Their
                    // header names are returned.
                    var installed = enabledExtensions.Where(e => e.InstalledOn != null);

                    if (installed == null)
                    {
                        return result;
                    }

                    result.AddRange(installed.Select(s => s.Header.Name));
                }
            }
            catch (Exception e)
            {
                Logger.LogSilently(e);
            }

            return result;
        }

        protected override IEnumerable<string> GetExtensions(string contentTypeName)
        {
            var result = new List<string>();

            try
            {
                if (this.VsExtensionManager != null)
                {
                    // Returns the content locations the extension manager reports for the given
                    // content type name.
                    result.AddRange(this.VsExtensionManager.GetEnabledExtensionContentLocations(contentTypeName));
                }
            }
            catch (Exception e)
            {
                Logger.LogSilently(e);
            }

            return result;
        }
    }
}
