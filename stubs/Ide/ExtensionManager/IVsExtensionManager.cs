// Stand-in for the IDE's extension manager API (Microsoft.VisualStudio.ExtensionManager), which the IDE SDK
// 17.x no longer ships. The IDE implements it; declared here with the members the parts call.
using System.Collections.Generic;

namespace Microsoft.VisualStudio.ExtensionManager
{
    public interface IVsExtensionManager
    {
        IEnumerable<IInstalledExtension> GetEnabledExtensions();

        IEnumerable<string> GetEnabledExtensionContentLocations(string contentTypeName);
    }
}
