/*
 * Lists the keys that can trigger a code template's acronym expansion.
 */
namespace Telerik.JustCode.CodeTemplates.Options
{
    public enum TemplateExpansionShortcut
    {
        Space,
        ShiftSpace,
        Tab
    }
}
