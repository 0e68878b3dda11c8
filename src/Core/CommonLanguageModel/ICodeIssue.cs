namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A code issue as the service contract imports it; it names the type and uses no member of it.
    /// </summary>
    public interface ICodeIssue
    {
    }
}
