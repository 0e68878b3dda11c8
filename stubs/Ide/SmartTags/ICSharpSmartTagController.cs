// Stand-in for the C# language service's smart-tag controller
// (Microsoft.VisualStudio.CSharp.Services.Language.Features.SmartTags), which the IDE SDK 17.x does not ship.
// The IDE implements it; declared here with the members the parts call.
using Microsoft.VisualStudio.TextManager.Interop;

namespace Microsoft.VisualStudio.CSharp.Services.Language.Features.SmartTags
{
    public interface ICSharpSmartTagController
    {
        bool TryShowSmartTag(IVsSmartTagData vsSmartTagData);

        void DismissSmartTag(IVsSmartTagData vsSmartTagData);

        void Shutdown();
    }
}
