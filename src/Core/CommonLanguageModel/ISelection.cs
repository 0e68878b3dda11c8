namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// One thing the user had selected when a command ran (editor text, solution explorer items...).
    /// </summary>
    public interface ISelection
    {
    }
}
