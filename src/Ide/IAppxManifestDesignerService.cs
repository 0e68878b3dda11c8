namespace Telerik.JustCode
{
    /// <summary>
    /// Reads a Windows Store project's application manifest through the IDE's manifest designer.
    /// In this namespace rather than Services: 052 names the IDE SDK's interop interface of the same
    /// name beside Telerik.JustCode.Services.
    /// </summary>
    public interface IAppxManifestDesignerService
    {
        /// <summary>
        /// The full path of the start page the manifest of the project names, or empty.
        /// </summary>
        string GetProjectStartPagePath(string projectFullName);
    }
}
