/*
 * Supplies the C# typing assistant, which the UI module picks by matching its language name. It
 * builds a CSTokenManager over a file's text and reads C#-specific switches from the settings
 * provider. Most of its logic decides, when an opening brace is typed, whether the brace belongs
 * on a new line. It does this by classifying the token just before the brace into a construct
 * kind, sometimes walking back over a matched parenthesis or bracket pair, and then consulting the
 * brace-position setting for that kind. It also narrows the base rule for auto-closing double
 * quotes and lets backspace remove an empty pair of single quotes.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Logging;
using Telerik.JustCode.Services;
using Telerik.JustCode.TypingAssistance.TokenManagers;

namespace Telerik.JustCode.TypingAssistance
{
    /// <summary>
    /// Exported through MEF as ITypingAssistant, so it is one of the instances TypingAssistanceUI
    /// collects with ImportMany and chooses among by LanguageName.
    /// </summary>
    [Export(typeof(ITypingAssistant))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class CSTypingAssistant : TypingAssistantBase
    {
        #region ITypingAssistant overrides

        /// <summary>
        /// Compared by exact string equality with the language name reported by the selection
        /// context, so this assistant is used only when that name is exactly "C#".
        /// </summary>
        public override string LanguageName
        {
            get { return "C#"; }
        }

        #endregion

        protected override VsFormatterLanguage FormatterLanguage
        {
            get
            {
                return VsFormatterLanguage.CSharp;
            }
        }

        /// <summary>
        /// Each call builds a fresh C# token manager from the given file path and text. The
        /// brace-classification helpers below rely on receiving this concrete CSTokenManager type.
        /// </summary>
        protected override TokenManager CreateTokenManagerForFile(FilePath file, string content)
        {
            return new CSTokenManager(file, content);
        }

        /// <summary>
        /// Keeps the base decision and only adds a veto. When the token at tokenIndex is a
        /// semicolon that has a token before it, the base check is repeated on that earlier token.
        /// Example: a semicolon at index 5, with the base check true at 5 but false at 4, yields
        /// false.
        /// </summary>
        protected override bool ShouldAddDoubleQuote(TokenManager manager, int tokenIndex)
        {
            var shouldAddDoubleQuote = base.ShouldAddDoubleQuote(manager, tokenIndex);
            if (!shouldAddDoubleQuote)
            {
                return false;
            }

            // Returns true when the token is not a semicolon, or when it is the first token (index
            // 0 or below). Otherwise the answer comes from the base rule applied to the token at
            // tokenIndex - 1.
            return !manager.IsSemicolon(tokenIndex) || tokenIndex <= 0 || base.ShouldAddDoubleQuote(manager, tokenIndex - 1);
        }

        /// <summary>
        /// The base handling runs first, and a true result from it ends the method. Otherwise the
        /// method reads the span from one column before the caret to one column after it, plus the
        /// single character that follows that span.
        /// </summary>
        public override bool HandleBackspaceHit(CodeSpan selection)
        {
            if (base.HandleBackspaceHit(selection))
            {
                return true;
            }

            var fileEditorContent = EditorService.GetEditorFileContent(EditorService.GetCurrentFile(), new CodeSpan(selection.StartLine, selection.StartColumn - 1, selection.StartLine, selection.StartColumn + 1));
            var nextStringText = EditorService.GetEditorFileContent(EditorService.GetCurrentFile(), new CodeSpan(selection.StartLine, selection.StartColumn + 1, selection.StartLine, selection.StartColumn + 2));

            // The pair is removed only when the two characters around the caret equal
            // SingleQuotePair and the following character is not another single quote.
            // TypingAssistanceUI does not use this result to mark the key as handled, so the
            // editor's own backspace still deletes the character before the caret.
            if (nextStringText != "'" && fileEditorContent == SingleQuotePair)
            {
                // Deletes the character at the caret column, which is the closing half of the
                // pair. The editor's backspace then removes the opening half.
                EditorService.ReplaceTextRegion(EditorService.GetCurrentFile(), new CodeSpan(selection.StartLine, selection.StartColumn, selection.StartLine, selection.StartColumn + 1), string.Empty);
                return true;
            }

            return false;
        }

        /// <summary>
        /// TypingAssistanceUI calls this before handling any key. A missing SettingsProvider
        /// therefore turns C# assistance off rather than failing.
        /// </summary>
        public override bool IsTypingAssistanceEnabled()
        {
            if (SettingsProvider == null)
            {
                return false;
            }

            return (bool)(SettingsProvider.Get<TypingAssistanceSettings>().CSharpUseTypingAssistance);
        }

        /// <summary>
        /// Unlike IsTypingAssistanceEnabled, this does not test SettingsProvider for null. It
        /// assumes the provider is present.
        /// </summary>
        protected override bool ShouldFormatOnClosingBrace()
        {
            return (bool)SettingsProvider.Get<TypingAssistanceSettings>().CSharpFormatOnClosingBrace;
        }

        protected override bool ShouldFormatOnSemicolon()
        {
            return (bool)SettingsProvider.Get<TypingAssistanceSettings>().CSharpFormatOnSemicolon;
        }

        /// <summary>
        /// Classifies the construct that the brace opens, then reads the brace-position setting for
        /// that construct. Both CurrentIndexOnBrokenLine and NewLine count as moving the brace; any
        /// other value leaves it in place. The cast to CSTokenManager assumes the manager came from
        /// CreateTokenManagerForFile.
        /// </summary>
        protected override bool ShouldMoveOpeningBraceOnNewLine(TokenManager manager, int openingBraceIndex)
        {
            var constructType = GetCurrentConstructType(manager as CSTokenManager, openingBraceIndex);
            var bracePositionSettings = this.SettingsProvider.Get<CSharpCodeStyleSettings>().BracePositionSettings;
          
            switch (constructType)
            {
                case CSConstructType.Accessor:
                   return bracePositionSettings.AccessorBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.AccessorBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.AnonymousClass:
                    return bracePositionSettings.AnonymousClassBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.AnonymousClassBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.AnonymousMethod:
                    return bracePositionSettings.AnonymousMethodBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.AnonymousMethodBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Block:
                    return bracePositionSettings.BlocksBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.BlocksBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Case:
                    return bracePositionSettings.CaseLabelBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.CaseLabelBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Indexer:
                    return bracePositionSettings.IndexerBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.IndexerBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Initializer:
                    return bracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Lambda:
                    return bracePositionSettings.LambdaExpressionBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.LambdaExpressionBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Method:
                    return bracePositionSettings.MethodBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.MethodBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Namespace:
                    return bracePositionSettings.NamespaceBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.NamespaceBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Property:
                    return bracePositionSettings.PropertyBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.PropertyBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Switch:
                    return bracePositionSettings.SwitchStatementBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.SwitchStatementBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                case CSConstructType.Type:
                    return bracePositionSettings.TypeBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.TypeBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;

                // Reached for CSConstructType.None, which covers unrecognised contexts such as
                // "while (x) {". These fall back to the block brace setting, as Block does.
                default:
                    return bracePositionSettings.BlocksBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.CurrentIndexOnBrokenLine || bracePositionSettings.BlocksBracePosition.Value == Telerik.JustCode.CodeStyleSettings.Common.BracePosition.NewLine;
            }
        }

        /// <summary>
        /// Decides the construct from the single token directly before the brace. For example,
        /// "else {" and a brace after ";", "{" or "}" count as a plain block; "=&gt; {" is a
        /// lambda; ": {" is a case label; "new {" is an anonymous class. An identifier, ")" or "]"
        /// needs a deeper look, and a brace with no previous token yields None.
        /// </summary>
        private CSConstructType GetCurrentConstructType(CSTokenManager manager, int openingBraceIndex)
        {
            var previousTokenIndex = openingBraceIndex - 1;
            if (!manager.Exists(previousTokenIndex))
            {
                return CSConstructType.None;
            }
            var previousTokenType = manager.GetTokenAt(previousTokenIndex);
            if (previousTokenType == manager.IdentifierToken)
            {
                return GetTypeIfPreviousTokenIsIdentifier(manager, previousTokenIndex);
            }
            if (previousTokenType == manager.ElseToken ||
                previousTokenType == manager.OpeningBraceToken ||
                previousTokenType == manager.ClosingBraceToken ||
                previousTokenType == manager.SemicolonToken)
            {
                return CSConstructType.Block;
            }
            if (previousTokenType == manager.ClosingParanthesisToken)
            {
                return GetTypeIfPreviousTokenIsClosingParanthesis(manager, previousTokenIndex);
            }
            if (previousTokenType == manager.LambdaToken)
            {
                return CSConstructType.Lambda;
            }
            if (previousTokenType == manager.ColonToken)
            {
                return CSConstructType.Case;
            }
            if (previousTokenType == manager.ClosingBracketToken)
            {
                return GetTypeIfPreviousTokenIsClosingBracket(manager, previousTokenIndex);
            }
            if (previousTokenType == manager.NewToken)
            {
                return CSConstructType.AnonymousClass;
            }
            return CSConstructType.None;
        }

        /// <summary>
        /// Looks at the token two places before the brace. For example, "namespace N {" gives
        /// Namespace; "class C {", "enum E {" and "struct S {" give Type; "new Foo {" gives
        /// Initializer. Any other token gives Property, as in "int Count {". None results when the
        /// identifier is the first token.
        /// </summary>
        private CSConstructType GetTypeIfPreviousTokenIsIdentifier(CSTokenManager manager, int previousTokenIndex)
        {
            if (!manager.Exists(previousTokenIndex - 1))
            {
                return CSConstructType.None;
            }
            var previousTokenType = manager.GetTokenAt(previousTokenIndex - 1);
            if (previousTokenType == manager.NamespaceToken)
            {
                return CSConstructType.Namespace;
            }
            if (previousTokenType == manager.ClassToken ||
                previousTokenType == manager.EnumToken ||
                previousTokenType == manager.StructToken)
            {
                return CSConstructType.Type;
            }
            if (previousTokenType == manager.OpeningBraceToken ||
                previousTokenType == manager.ClosingBraceToken)
            {
                // An identifier directly after a brace is treated as an accessor keyword, as in "{
                // get {" or "} set {".
                return CSConstructType.Accessor;
            }
            if (previousTokenType == manager.NewToken)
            {
                return CSConstructType.Initializer;
            }
            return CSConstructType.Property;
        }

        /// <summary>
        /// Jumps to the parenthesis that matches the one before the brace. The -1 means the
        /// variable holds the index of the token before that opening parenthesis, not the
        /// parenthesis itself. Traces: "void Run() {" gives Method, "new Foo() {" gives
        /// Initializer, "if (x) {" gives Block, "switch (x) {" gives Switch, "delegate (int a) {"
        /// gives AnonymousMethod.
        /// </summary>
        private CSConstructType GetTypeIfPreviousTokenIsClosingParanthesis(CSTokenManager manager, int previousTokenIndex)
        {
            var openingParanthesisTokenIndex = manager.GetMatchingOpeningParanthesisTokenIndex(previousTokenIndex) - 1;
            if (!manager.Exists(openingParanthesisTokenIndex))
            {
                return CSConstructType.None;
            }
            var tokenBeforeOpeningParanthesis = manager.GetTokenAt(openingParanthesisTokenIndex);
            if (tokenBeforeOpeningParanthesis == manager.IdentifierToken)
            {
                // An identifier with no token before it skips this branch and ends at None.
                if (manager.Exists(openingParanthesisTokenIndex - 1))
                {
                    var beforeMethodDecl = manager.GetTokenAt(openingParanthesisTokenIndex - 1);
                    if (beforeMethodDecl != manager.NewToken)
                    {
                        return CSConstructType.Method;
                    }
                    else
                    {
                        return CSConstructType.Initializer;
                    }
                }
            }
            else if (tokenBeforeOpeningParanthesis == manager.IfToken)
            {
                return CSConstructType.Block;
            }
            else if (tokenBeforeOpeningParanthesis == manager.SwitchToken)
            {
                return CSConstructType.Switch;
            }
            else if (tokenBeforeOpeningParanthesis == manager.DelegateToken)
            {
                return CSConstructType.AnonymousMethod;
            }
            else if (manager.Exists(openingParanthesisTokenIndex - 1) &&
                manager.GetTokenAt(openingParanthesisTokenIndex - 1) == manager.OperatorToken)
            {
                return CSConstructType.Method;
            }
            // Parenthesised forms that match none of the checks, such as "while (x) {", "for (...)
            // {" and "foreach (...) {", return None. They then use the block setting.
            return CSConstructType.None;
        }

        /// <summary>
        /// Finds the "[" that matches the "]" before the brace and inspects the token before it.
        /// "this[int i] {" gives Indexer; anything else, such as "new int[] {", gives Initializer.
        /// There is no token before "[", it yields None.
        /// </summary>
        private CSConstructType GetTypeIfPreviousTokenIsClosingBracket(CSTokenManager manager, int previousTokenIndex)
        {
            var openingBracketTokenIndex = manager.GetMatchingOpeningBracketTokenIndex(previousTokenIndex) - 1;
            if (manager.Exists(openingBracketTokenIndex))
            {
                if (manager.GetTokenAt(openingBracketTokenIndex) == manager.ThisToken)
                {
                    return CSConstructType.Indexer;
                }
                return CSConstructType.Initializer;
            }
            return CSConstructType.None;
        }

        /// <summary>
        /// Each member except None selects one brace-position setting in
        /// ShouldMoveOpeningBraceOnNewLine. None shares the block setting with Block.
        /// </summary>
        private enum CSConstructType
        {
            None,
            Initializer,
            Namespace,
            Type,
            Method,
            AnonymousMethod,
            Lambda,
            Property,
            Indexer,
            Accessor,
            Case,
            Switch,
            AnonymousClass,
            Block
        }
    }
}
