/*
 * Two-value mode flag, where None is the zero default and RememberState is 1.
 */
namespace Telerik.JustCode.CloudSync.Options
{
    internal enum ImportExportViewMode
    {
        None = 0,
        RememberState = 1
    }
}
