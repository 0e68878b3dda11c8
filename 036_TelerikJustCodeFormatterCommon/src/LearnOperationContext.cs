/*
 * Carries what a learning pass needs: the syntax tree, the modifications maintainer, the settings,
 * a map of per-line indentations and an indent size. All of these are public fields that anyone
 * can change. The context can stand in implicitly wherever a FormatOperationContext is expected.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common
{
    public class LearnOperationContext<TSettings> where TSettings : ISharedSettingObject
    {
        public LearnOperationContext(SyntaxTree ast, FormatModificationsMaintainer maintainer, TSettings settings, Dictionary<int, int> lineIndentations, int indentSize)
        {
            this.Ast = ast;
            this.Maintainer = maintainer;
            this.Settings = settings;
            this.LineIndentations = lineIndentations;
            this.IndentSize = indentSize;
        }

        public SyntaxTree Ast;

        public FormatModificationsMaintainer Maintainer;

        public TSettings Settings;

        public Dictionary<int, int> LineIndentations;

        public int IndentSize;

        /// <summary>
        /// Passes on only the tree, the maintainer and the settings. LineIndentations and
        /// IndentSize are dropped, and IndentationsMaintainer on the result is null.
        /// </summary>
        public static implicit operator FormatOperationContext<TSettings>(LearnOperationContext<TSettings> context)
        {
            return new FormatOperationContext<TSettings>(context.Ast, context.Maintainer, context.Settings, null);
        }
    }
}
