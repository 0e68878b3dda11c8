// Stand-in for the IDE's extension manager API (Microsoft.VisualStudio.ExtensionManager): an extension's manifest
// header, with the members the parts call.
namespace Microsoft.VisualStudio.ExtensionManager
{
    public interface IExtensionHeader
    {
        string Name { get; }
    }
}
