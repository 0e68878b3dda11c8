namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Documents that the IDE restored with the solution but has not loaded yet.
    /// </summary>
    public interface IPendingInitializationFileManager
    {
        bool IsFilePendingInitialization(uint docCookie);

        bool IsFilePendingInitialization(string filePath);

        /// <summary>
        /// Has the IDE load the document; false when it cannot.
        /// </summary>
        bool InitializeFile(string filePath);
    }
}
