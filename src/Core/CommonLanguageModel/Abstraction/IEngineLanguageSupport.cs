namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The file languages of the engine, found by the file they own or by their name.
    /// </summary>
    public interface IEngineLanguageSupport
    {
        IFileLanguage GetFileLanguage(FilePath filePath);

        IFileLanguage GetFileLanguageByName(string name);
    }
}
