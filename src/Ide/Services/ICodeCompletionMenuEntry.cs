namespace Telerik.JustCode.Services
{
    /// <summary>
    /// An entry of the code completion list that the add-in shows in the editor.
    /// </summary>
    public interface ICodeCompletionMenuEntry
    {
    }
}
