using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's installed extensions, as each IDE version's extension manager lists them.
    /// </summary>
    public abstract class VsExtensionManager
    {
        /// <summary>
        /// The names of the enabled extensions.
        /// </summary>
        protected abstract IEnumerable<string> GetExtensions();

        /// <summary>
        /// The install locations of the enabled extensions' content of the type.
        /// </summary>
        protected abstract IEnumerable<string> GetExtensions(string contentTypeName);
    }
}
