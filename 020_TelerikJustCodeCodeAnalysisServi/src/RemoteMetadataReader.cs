/*
 * An IMetadataReader that forwards each metadata-signature request to the RemoteEngine given at
 * construction and returns the engine's result unchanged.
 */
using Telerik.JustCode.Engine;

namespace Telerik.JustCode.CodeAnalysisService.Client
{
    internal class RemoteMetadataReader : IMetadataReader
    {
        private RemoteEngine remoteEngine;

        public RemoteMetadataReader(RemoteEngine remoteEngine)
        {
            this.remoteEngine = remoteEngine;
        }

        public string GetMetadataSignatureFileContent(string dllpath, string entrypath)
        {
            return remoteEngine.GetMetadataSignatureFileContent(dllpath, entrypath);
        }
    }
}
