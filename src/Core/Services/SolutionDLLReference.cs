namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A project's reference to an assembly: its name, version and public key token (from its strong name),
    /// its file and how the project uses it.
    /// </summary>
    public class SolutionDLLReference
    {
        private readonly string version;
        private readonly string publicKeyToken;
        private readonly string fullPath;
        private readonly string alias;
        private readonly bool embedInteropTypes;
        private readonly bool isCopyLocal;
        private readonly bool isGac;
        private readonly bool isSystem;
        private readonly bool isImplicit;

        public SolutionDLLReference(string name, string version, string publicKeyToken, string fullPath, string alias,
            bool embedInteropTypes, bool isCopyLocal, bool isGac, bool isSystem, bool isImplicit)
        {
            this.Name = name;
            this.version = version;
            this.publicKeyToken = publicKeyToken;
            this.fullPath = fullPath;
            this.alias = alias;
            this.embedInteropTypes = embedInteropTypes;
            this.isCopyLocal = isCopyLocal;
            this.isGac = isGac;
            this.isSystem = isSystem;
            this.isImplicit = isImplicit;
        }

        public string Name { get; private set; }
    }
}
