using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Goto
{
    /// <summary>
    /// Opens a file in the editor and selects a span or an underlining of it, in the IDE's preview
    /// tab where asked and available.
    /// </summary>
    public interface IGotoManager
    {
        void Goto(FilePath filePath, CodeSpan codeSpan);

        void Goto(FilePath filePath, CodeSpan codeSpan, bool usePreviewTabIfAvailable);

        void Goto(FilePath filePath, EditorUnderlining underlining);

        void Goto(FilePath filePath, EditorUnderlining underlining, bool usePreviewTabIfAvailable);
    }
}
