// Stand-in for the IDE editor's smart-tag API (Microsoft.VisualStudio.Language.Intellisense): a smart tag shown
// in an editor, with the members the parts call.
namespace Microsoft.VisualStudio.Language.Intellisense
{
    public interface ISmartTagSession
    {
        void Dismiss();
    }
}
