using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.LanguageFrontend.Less
{
    /// <summary>
    /// The file language of LESS files: a file is parsed into its code tree in the LESS syntax.
    /// </summary>
    public class LessFileLanguage : FileLanguage
    {
        public LessFileLanguage(Model model)
            : base(model, FileLanguageNames.Less, ".less")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return CssTreeBuilder.Parse(this.Model ?? file.Model, file, this, content, true);
        }
    }
}
