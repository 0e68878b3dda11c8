namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// An entry of the code completion list that the add-in shows in the editor.
    /// </summary>
    public interface ICodeCompletionMenuEntry
    {
        string Text { get; }

        string ReplacementText { get; }

        string Description { get; }

        /// <summary>
        /// The pack URI of the entry's icon.
        /// </summary>
        string IconResourcePath { get; }
    }
}
