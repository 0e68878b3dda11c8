using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    public partial class FileSpace
    {
        /// <summary>
        /// The build options of the assembly (project) the file is compiled into, such as
        /// "SilverlightProject"; the engine reads no project files, so there are none.
        /// </summary>
        public ICollection<string> GetOptionsForAssembly(FileEntry file)
        {
            return new List<string>();
        }
    }
}
