using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The underlinings that one part of the user interface shows, per file.
    /// </summary>
    public class UnderliningGroup
    {
        public UnderliningGroup()
        {
            this.Underlinings = new Dictionary<FilePath, List<EditorUnderlining>>();
        }

        public Dictionary<FilePath, List<EditorUnderlining>> Underlinings { get; private set; }
    }
}
