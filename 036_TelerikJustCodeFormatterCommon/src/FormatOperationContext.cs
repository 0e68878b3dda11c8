/*
 * Bundles the syntax tree, the format modifications maintainer, a settings object and an
 * indentation maintainer so that formatting operations can receive them as one argument. Every
 * value is set once in the constructor and can only be read afterwards. The constructor does no
 * checks, so any of them may be null; the conversion from LearnOperationContext, for one, passes
 * null for the indentation maintainer.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common
{
    public class FormatOperationContext<TSettings> where TSettings : ISharedSettingObject
    {
        public FormatOperationContext(
            SyntaxTree ast,
            FormatModificationsMaintainer modificationsMaintainer,
            TSettings settings, 
            IndentationMaintainer indentationsMaintainer)
        {
            this.IndentationsMaintainer = indentationsMaintainer;
            this.Ast = ast;
            this.ModificationsMaintainer = modificationsMaintainer;
            this.Settings = settings;
        }

        public TSettings Settings
        {
            get;
            private set;
        }

        public IndentationMaintainer IndentationsMaintainer
        {
            get;
            private set;
        }

        public FormatModificationsMaintainer ModificationsMaintainer
        {
            get;
            private set;
        }

        public SyntaxTree Ast
        {
            get;
            private set;
        }
    }
}
