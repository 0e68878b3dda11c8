using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The selection of an editor: its span (1-based lines and columns; empty for the caret), whether it is a
    /// box selection and whether the caret stands in virtual space after the end of its line.
    /// </summary>
    public class CurrentFileSelection
    {
        public CurrentFileSelection(CodeSpan currentSelection, bool isInBoxMode, bool isInVirtualSpace)
        {
            this.CurrentSelection = currentSelection;
            this.IsInBoxMode = isInBoxMode;
            this.IsInVirtualSpace = isInVirtualSpace;
        }

        public CodeSpan CurrentSelection { get; private set; }

        public bool IsInBoxMode { get; private set; }

        public bool IsInVirtualSpace { get; private set; }
    }
}
