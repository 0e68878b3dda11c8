namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A project's reference to an assembly: its name, version and public key token (from its strong name),
    /// its file and how the project uses it.
    /// </summary>
    public class SolutionDLLReference
    {
        readonly string version;
        readonly string publicKeyToken;
        readonly string fullPath;
        readonly string alias;
        readonly bool embedInteropTypes;
        readonly bool isCopyLocal;
        readonly bool isGac;
        readonly bool isSystem;
        readonly bool isImplicit;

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
