// Stand-in for the IDE 2010 catalog-cache API (Microsoft.VisualStudio.ExtensibilityHosting), which the IDE SDK
// 17.x no longer ships: the kinds of issue a catalog provider reports to its host.
namespace Microsoft.VisualStudio.ExtensibilityHosting
{
    public enum VsComponentModelHostBaseIssueType
    {
        Error,
        CatalogCacheError
    }
}
