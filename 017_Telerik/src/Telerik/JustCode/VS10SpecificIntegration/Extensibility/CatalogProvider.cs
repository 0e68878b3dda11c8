using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.ExtensibilityHosting;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10SpecificIntegration.Extensibility
{
    /// <summary>
    /// VsCatalogProvider implementation.
    /// </summary>
    internal sealed class CatalogProvider : ICatalogProvider
    {
        private readonly VsCatalogProvider catalogProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogProvider"/> class.
        /// </summary>
        /// <param name="componentModelHost">The component model host.</param>
        public CatalogProvider(ComponentModelHost componentModelHost)
        {
            catalogProvider = new VsCatalogProvider(new ComponentModelHostAdapter(componentModelHost));
        }

        /// <summary>
        /// Updates the catalog cache.
        /// </summary>
        /// <returns><c>True</c> if the cache was updated, otherwise <c>false</c>.</returns>
        public bool UpdateCache()
        {
            return this.catalogProvider.IsCacheDirty && this.catalogProvider.UpdateCache();
        }

        /// <summary>
        /// Gets a catalog.
        /// </summary>
        /// <param name="catalogName">Name of the catalog.</param>
        /// <returns>The component catalog.</returns>
        public ComposablePartCatalog GetCatalog(string catalogName)
        {
            return this.catalogProvider.GetCatalog(catalogName);
        }
    }
}
