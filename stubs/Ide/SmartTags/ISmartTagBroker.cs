// Stand-in for the IDE editor's smart-tag API (Microsoft.VisualStudio.Language.Intellisense), which the IDE SDK
// 17.x no longer ships. The IDE implements the broker; declared here with the members the parts call.
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace Microsoft.VisualStudio.Language.Intellisense
{
    public interface ISmartTagBroker
    {
        ISmartTagSession CreateSmartTagSession(ITextView textView, SmartTagType type, ITrackingPoint triggerPoint, SmartTagState state);

        ReadOnlyCollection<ISmartTagSession> GetSessions(ITextView textView);

        bool IsSmartTagActive(ITextView textView);
    }
}
