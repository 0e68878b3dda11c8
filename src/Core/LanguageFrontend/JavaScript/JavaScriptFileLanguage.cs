using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.JavaScript
{
    /// <summary>
    /// The file language of JavaScript files: a file is parsed into its code and comments trees.
    /// </summary>
    public class JavaScriptFileLanguage : FileLanguage
    {
        public JavaScriptFileLanguage(Model model)
            : base(model, FileLanguageNames.JavaScript, ".js")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return JSTreeBuilder.Parse(this.Model ?? file.Model, file, content);
        }
    }
}
