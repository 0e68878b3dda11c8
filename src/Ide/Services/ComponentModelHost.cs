using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// What a catalog provider composes: the component assemblies and the folder of its catalog cache.
    /// </summary>
    public class ComponentModelHost
    {
        public ComponentModelHost(IEnumerable<string> componentAssemblies, string catalogCacheFolder)
        {
            this.ComponentAssemblies = componentAssemblies;
            this.CatalogCacheFolder = catalogCacheFolder;
        }

        public IEnumerable<string> ComponentAssemblies { get; private set; }

        public string CatalogCacheFolder { get; private set; }
    }
}
