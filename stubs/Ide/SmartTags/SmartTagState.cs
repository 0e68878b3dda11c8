// Stand-in for the IDE editor's smart-tag API (Microsoft.VisualStudio.Language.Intellisense): how a smart tag opens.
namespace Microsoft.VisualStudio.Language.Intellisense
{
    public enum SmartTagState
    {
        Collapsed,
        Expanded
    }
}
