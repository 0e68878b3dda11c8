namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A file path as the service contract's files import it; they name the type and use no member of it.
    /// </summary>
    public interface IFilePath
    {
    }
}
