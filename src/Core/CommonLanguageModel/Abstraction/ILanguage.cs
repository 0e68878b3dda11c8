namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The language of a syntax tree ("C#", "C# Comments", "C# Preprocessor", "VB.NET"...).
    /// </summary>
    public interface ILanguage
    {
        string GetNameString();
    }
}
