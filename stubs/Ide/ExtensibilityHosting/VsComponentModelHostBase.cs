// Stand-in for the IDE 2010 catalog-cache API (Microsoft.VisualStudio.ExtensibilityHosting), which the IDE SDK
// 17.x no longer ships: the host whose component assemblies a catalog provider composes.
using System.Collections.Generic;

namespace Microsoft.VisualStudio.ExtensibilityHosting
{
    public abstract class VsComponentModelHostBase
    {
        public abstract IEnumerable<string> ComponentAssemblies { get; }

        public abstract string CatalogCacheFolder { get; }

        public abstract void ReportIssue(VsComponentModelHostBaseIssueType type, string description, string path);
    }
}
