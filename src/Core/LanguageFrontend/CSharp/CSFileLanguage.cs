using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The file language of C# files: a file is parsed into its code, comments and preprocessor trees.
    /// </summary>
    public class CSFileLanguage : FileLanguage
    {
        public CSFileLanguage(Model model)
            : base(model, FileLanguageNames.CSharp, ".cs")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return CSTreeBuilder.Parse(this.Model ?? file.Model, file, content);
        }
    }
}
