using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Css
{
    /// <summary>
    /// The file language of CSS files: a file is parsed into its code tree.
    /// </summary>
    public class CssFileLanguage : FileLanguage
    {
        public CssFileLanguage(Model model)
            : base(model, FileLanguageNames.Css, ".css")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return CssTreeBuilder.Parse(this.Model ?? file.Model, file, this, content, false);
        }
    }
}
