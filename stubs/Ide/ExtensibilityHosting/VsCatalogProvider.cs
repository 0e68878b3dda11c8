// Stand-in for the IDE 2010 catalog-cache API (Microsoft.VisualStudio.ExtensibilityHosting), which the IDE SDK
// 17.x no longer ships. It composes the host's component assemblies into one catalog, kept in memory (the stand-in
// writes nothing to the cache folder), and reports an assembly that cannot be read to the host.
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

namespace Microsoft.VisualStudio.ExtensibilityHosting
{
    public class VsCatalogProvider
    {
        private readonly VsComponentModelHostBase host;
        private AggregateCatalog catalog;

        public VsCatalogProvider(VsComponentModelHostBase host)
        {
            this.host = host;
        }

        /// <summary>
        /// True until the catalog has been built.
        /// </summary>
        public bool IsCacheDirty
        {
            get { return this.catalog == null; }
        }

        public bool UpdateCache()
        {
            var built = new AggregateCatalog();
            foreach (string assembly in this.host.ComponentAssemblies)
            {
                try
                {
                    built.Catalogs.Add(new AssemblyCatalog(assembly));
                }
                catch (Exception ex)
                {
                    this.host.ReportIssue(VsComponentModelHostBaseIssueType.CatalogCacheError, ex.Message, assembly);
                }
            }

            this.catalog = built;
            return true;
        }

        /// <summary>
        /// The catalog of the component assemblies (built first when it is not yet); every name gets the same one.
        /// </summary>
        public ComposablePartCatalog GetCatalog(string catalogName)
        {
            if (this.IsCacheDirty)
            {
                this.UpdateCache();
            }

            return this.catalog;
        }
    }
}
