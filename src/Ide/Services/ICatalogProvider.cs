using System.ComponentModel.Composition.Primitives;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The catalogs of a component model host, kept in a cache.
    /// </summary>
    public interface ICatalogProvider
    {
        /// <summary>
        /// Rebuilds the cache when it is out of date; true when it did.
        /// </summary>
        bool UpdateCache();

        ComposablePartCatalog GetCatalog(string catalogName);
    }
}
