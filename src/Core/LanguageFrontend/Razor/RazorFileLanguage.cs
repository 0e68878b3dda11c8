using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Razor
{
    /// <summary>
    /// The file language of Razor files: a file is parsed into one tree of its markup and code blocks.
    /// </summary>
    public class RazorFileLanguage : FileLanguage
    {
        public RazorFileLanguage(Model model)
            : base(model, FileLanguageNames.Razor, ".cshtml", ".vbhtml")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return new List<SyntaxTree> { RazorTreeBuilder.Parse(this.Model ?? file.Model, file, content) };
        }
    }
}
