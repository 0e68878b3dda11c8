/*
 * Is the entry point a language formatter implements: it names the languages it handles and works
 * on a SyntaxTree through a FormatModificationsMaintainer and an IndentationMaintainer. Reorder
 * and FormatAndIndent take the code spans to work on and a list of overriding settings objects.
 * FormatAndIndent takes an int-keyed table of LineIndentation and returns another, while Learn
 * returns a settings object built from the tree.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common
{
    public interface IFormatter
    {
        IEnumerable<string> SupportedLanguages { get; }

        void Reorder(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer,
            List<CodeSpan> spans,
            List<IUserSettingsObject> overriddenSettings);

        HashtableOfInt<LineIndentation> FormatAndIndent(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer,
            HashtableOfInt<LineIndentation> indentations,
            List<CodeSpan> spans,
            List<IUserSettingsObject> overriddenSettings);

        IUserSettingsObject Learn(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            IndentationMaintainer indentationMaintainer);
    }
}
