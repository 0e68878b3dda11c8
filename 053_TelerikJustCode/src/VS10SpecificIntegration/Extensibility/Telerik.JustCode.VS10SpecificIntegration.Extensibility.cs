/*
 * Lets JustCode's catalog-provider interface run on Visual Studio's VsCatalogProvider. A
 * MEF-exported factory builds one CatalogProvider per JustCode host. That provider gives the
 * host's component assembly list and catalog cache folder to the Visual Studio provider through
 * ComponentModelHostAdapter. The adapter also filters the issues the Visual Studio provider
 * reports and logs only a narrow set of errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Microsoft.VisualStudio.ExtensibilityHosting;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10SpecificIntegration.Extensibility
{
    using Telerik.JustCode.Services;

    internal sealed class CatalogProvider : ICatalogProvider
    {
        private readonly VsCatalogProvider catalogProvider;

        public CatalogProvider(Telerik.JustCode.Services.ComponentModelHost componentModelHost)
        {
            catalogProvider = new VsCatalogProvider(new ComponentModelHostAdapter(componentModelHost));
        }

        public bool UpdateCache()
        {
            // The cache is rebuilt only when the Visual Studio provider reports it dirty. A clean
            // cache returns false without calling UpdateCache.
            return catalogProvider.IsCacheDirty && catalogProvider.UpdateCache();
        }

        public ComposablePartCatalog GetCatalog(string catalogName)
        {
            return catalogProvider.GetCatalog(catalogName);
        }
    }

    [Export(typeof(ICatalogProviderFactory))]
    internal sealed class CatalogProviderFactory : ICatalogProviderFactory
    {
        public ICatalogProvider Create(Telerik.JustCode.Services.ComponentModelHost host)
        {
            return new CatalogProvider(host);
        }
    }

    internal class ComponentModelHostAdapter : VsComponentModelHostBase
    {
        private readonly ComponentModelHost host;

        public ComponentModelHostAdapter(ComponentModelHost host)
        {
            this.host = host;
        }

        public override IEnumerable<string> ComponentAssemblies
        {
            get { return this.host.ComponentAssemblies; }
        }

        public override string CatalogCacheFolder
        {
            get { return this.host.CatalogCacheFolder; }
        }

        public override void ReportIssue(VsComponentModelHostBaseIssueType type, string description, string path)
        {
            // Warnings and any other non-error issue types are dropped silently.
            if (type == VsComponentModelHostBaseIssueType.Error)
            {
                if (ShouldLogError(description))
                {
                    Logger.LogError("Reported issue from ComponentModelHostAdapter. Description: {0}. Path: {1}", description, path);
                }
            }
        }

        /// <summary>
        /// Returns true only when the description does not start with the file-access text and
        /// contains the default cache path, compared case-insensitively. For example, a locked-file
        /// message that names that cache path still returns false.
        /// </summary>
        private bool ShouldLogError(string description)
        {
            if (description.StartsWith("The process cannot access the file"))
            {
                return false;
            }

            // Errors that name any other path are not logged.
            if (description.IndexOf(@"mefcache\10.0\Microsoft.VisualStudio.Default.cache", StringComparison.OrdinalIgnoreCase) == -1)
            {
                return false;
            }

            return true;
        }
    }
}
