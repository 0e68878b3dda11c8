namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// An entry of the template completion list that the add-in shows in the editor.
    /// </summary>
    public interface ITemplateCompletionMenuEntry
    {
        string Text { get; }

        string Description { get; }
    }
}
