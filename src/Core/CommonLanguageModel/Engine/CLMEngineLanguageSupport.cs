using System;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Engine
{
    /// <summary>
    /// The engine's file languages; the first language in the given order that owns a file is the
    /// file's language.
    /// </summary>
    public class CLMEngineLanguageSupport : IEngineLanguageSupport
    {
        private readonly IFileLanguage[] fileLanguages;

        public CLMEngineLanguageSupport(IFileLanguage[] fileLanguages)
        {
            this.fileLanguages = fileLanguages;
        }

        public IFileLanguage GetFileLanguage(FilePath filePath)
        {
            return this.fileLanguages.FirstOrDefault(language => language.OwnsFile(filePath));
        }

        public IFileLanguage GetFileLanguageByName(string name)
        {
            return this.fileLanguages.FirstOrDefault(language => string.Equals(language.GetNameString(), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
