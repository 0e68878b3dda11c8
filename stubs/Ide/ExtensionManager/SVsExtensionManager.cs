// Stand-in for the IDE's extension manager API (Microsoft.VisualStudio.ExtensionManager): the service type under
// which the IDE's service provider hands out IVsExtensionManager.
namespace Microsoft.VisualStudio.ExtensionManager
{
    public interface SVsExtensionManager
    {
    }
}
