using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The language of a kind of file: the files it owns and the syntax trees it parses them into
    /// (a file can hold several languages, and its comments and preprocessor lines are trees of their own).
    /// </summary>
    public interface IFileLanguage : ILanguage
    {
        IEnumerable<string> FileExtensions { get; }

        bool OwnsFile(FilePath filePath);

        List<SyntaxTree> Parse(FileEntry file, string content);
    }
}
