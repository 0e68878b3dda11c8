// Stand-in for the IDE's extension manager API (Microsoft.VisualStudio.ExtensionManager): an installed extension,
// with the members the parts call.
using System;

namespace Microsoft.VisualStudio.ExtensionManager
{
    public interface IInstalledExtension
    {
        /// <summary>
        /// When it was installed; null for an extension that comes with the IDE.
        /// </summary>
        DateTimeOffset? InstalledOn { get; }

        IExtensionHeader Header { get; }
    }
}
