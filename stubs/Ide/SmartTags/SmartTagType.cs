// Stand-in for the IDE editor's smart-tag API (Microsoft.VisualStudio.Language.Intellisense): the kinds of smart tag.
namespace Microsoft.VisualStudio.Language.Intellisense
{
    public enum SmartTagType
    {
        Factoid,
        Ephemeral
    }
}
