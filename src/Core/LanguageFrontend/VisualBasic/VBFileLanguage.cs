using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// The file language of Visual Basic files: a file is parsed into its code, comments and preprocessor trees.
    /// </summary>
    public class VBFileLanguage : FileLanguage
    {
        public VBFileLanguage(Model model)
            : base(model, FileLanguageNames.VisualBasic, ".vb")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return VBTreeBuilder.Parse(this.Model ?? file.Model, file, content);
        }
    }
}
