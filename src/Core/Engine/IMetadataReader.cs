namespace Telerik.JustCode.Engine
{
    /// <summary>
    /// Reads the declarations of an entry of a compiled assembly as source text.
    /// </summary>
    public interface IMetadataReader
    {
        string GetMetadataSignatureFileContent(string dllpath, string entrypath);
    }
}
