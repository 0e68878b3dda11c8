namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Makes the catalog provider of an IDE version for a component model host.
    /// </summary>
    public interface ICatalogProviderFactory
    {
        ICatalogProvider Create(ComponentModelHost host);
    }
}
