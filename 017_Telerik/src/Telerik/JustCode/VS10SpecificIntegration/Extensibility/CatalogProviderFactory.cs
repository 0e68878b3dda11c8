using System.ComponentModel.Composition;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10SpecificIntegration.Extensibility
{
    /// <summary>
    /// The CatalogProviderFactory implementation.
    /// </summary>
    [Export(typeof(ICatalogProviderFactory))]
    internal sealed class CatalogProviderFactory : ICatalogProviderFactory
    {
        /// <summary>
        /// Creates a new ICatalogProvider instance using the specified host.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <returns>New CatalogProvider instance.</returns>
        public ICatalogProvider Create(ComponentModelHost host)
        {
            return new CatalogProvider(host);
        }
    }
}
