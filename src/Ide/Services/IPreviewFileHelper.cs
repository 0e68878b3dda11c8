namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's preview tab, which shows a file without keeping it open.
    /// </summary>
    public interface IPreviewFileHelper
    {
        bool CanOpenInPreviewTab(string filePath);
    }
}
