/*
 * Handles indentation for JavaScript labeled statements through the `LabelLeftIndent` option.
 * `LearnIndentaions` infers the option from the existing code. `Indent` applies it to the label's
 * own lines before the base class's indentation runs.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class LabeledStatementFormatter : Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatter
    {
        public LabeledStatementFormatter(CommonLanguageModel.Core.Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        /// <summary>
        /// Each recorded line after the statement's first line votes for `LabelLeftIndent` when it
        /// is indented deeper than that first line, and against it otherwise.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer,
            Node node,
            Action<CodeStyleSettings.General.LearnableBoolCodeStyleOption, bool> learnAction,
            Dictionary<int, int> lineIndentations)
        {
            var startLine = maintainer.GetStartLine(ast, node);
            var endLine = maintainer.GetEndLine(ast, node);
            for (var i = startLine + 1; i <= endLine; i++)
            {
                if (lineIndentations.ContainsKey(i))
                {
                    learnAction(CurrentSettings.Indentation.LabelLeftIndent,
                        lineIndentations[i] > lineIndentations[startLine]);
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node,
            Action<int, int, int> updateIndentation)
        {
            // With `LabelLeftIndent` on, the label identifier's lines (child 0) get the negative
            // of the identifier's current indentation, for example -8 for a label at 8. This
            // cancels that indentation and moves the label to column 0, while this call leaves the
            // rest of the statement unchanged.
            if (CurrentSettings.Indentation.LabelLeftIndent.Value)
            {
                var identifierNode = ast.GetChildNode(node, 0);
                var statrtLine = maintainer.GetStartLine(ast, identifierNode);
                var endLine = maintainer.GetEndLine(ast, identifierNode);
                var initialIndentation =
                    formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(statrtLine);
                updateIndentation(statrtLine, endLine, -initialIndentation);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
