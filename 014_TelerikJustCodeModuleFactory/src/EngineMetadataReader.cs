/*
 * Returns the signature file content for an entry in a DLL by passing both paths to the shared
 * MetadataToCSConverter instance.
 */
using Telerik.JustCode.LanguageFrontend.Dotnet.Pereader;

namespace Telerik.JustCode.ModuleFactory
{
    public class EngineMetadataReader : Telerik.JustCode.Engine.IMetadataReader
    {
        public string GetMetadataSignatureFileContent(string dllpath, string entrypath)
        {
           return MetadataToCSConverter.GetInstance().GetSignatureFileContent(dllpath, entrypath);
        }
    }
}
