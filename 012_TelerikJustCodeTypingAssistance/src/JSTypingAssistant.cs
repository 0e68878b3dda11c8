/*
 * Gives JavaScript files typing assistance on top of TypingAssistantBase, which drives the
 * keystroke handling while this class supplies the language-specific pieces: a
 * JavaScriptTokenManager for the current file, the JavaScript settings toggles, a stricter rule
 * for auto-closing quotes, extra backspace handling for single-quote pairs, and brace placement.
 * To place a brace, ShouldMoveOpeningBraceOnNewLine asks GetCurrentConstructType to classify the
 * construct from the tokens just before the brace. It then reads the matching brace-position entry
 * from JavaScriptCodeStyleSettings. Every setting is read through SettingsProvider, and only
 * IsTypingAssistanceEnabled checks it for null.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.TypingAssistance.TokenManagers;

namespace Telerik.JustCode.TypingAssistance
{
    /// <summary>
    /// The MEF export registers this class under the ITypingAssistant contract, so a composition
    /// container can supply it next to the other assistants, such as the VB one.
    /// </summary>
    [Export(typeof(ITypingAssistant))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class JSTypingAssistant : TypingAssistantBase
    {
        public override string LanguageName {  get { return "JavaScript"; } }

        protected override VsFormatterLanguage FormatterLanguage
        {
            get { return VsFormatterLanguage.JavaScript; }
        }

        /// <summary>
        /// The base class asks token questions of the manager built here, so the
        /// JavaScript-specific members used below (keyword tokens, the for-in check) are only
        /// reachable when the manager is this type.
        /// </summary>
        protected override TokenManager CreateTokenManagerForFile(FilePath file, string content)
        {
            return new JavaScriptTokenManager(file, content);
        }

        /// <summary>
        /// The result is true only when the base rule allows a pair at tokenIndex and, if that
        /// token is a semicolon past the first position, the base rule also allows a pair at the
        /// token before it. For example, when token 5 is ';', the result equals the base verdict
        /// for token 4. When token 0 is ';', the result is true, because there is no earlier token
        /// to check.
        /// </summary>
        protected override bool ShouldAddDoubleQuote(TokenManager manager, int tokenIndex)
        {
            var shouldAdd = base.ShouldAddDoubleQuote(manager, tokenIndex);

            if (!shouldAdd)
            {
                return false;
            }

            // don't add pairs after semicolon for regexes like in the following code
            // var reg = /^abc.\w*/; // abc matches
            return !manager.IsSemicolon(tokenIndex) || tokenIndex <= 0 || base.ShouldAddDoubleQuote(manager, tokenIndex - 1);
        }

        /// <summary>
        /// A missing SettingsProvider turns assistance off instead of throwing. The other setting
        /// reads in this class assume the provider is already set.
        /// </summary>
        public override bool IsTypingAssistanceEnabled()
        {
            if (this.SettingsProvider == null)
            {
                return false;
            }

            return this.SettingsProvider.Get<TypingAssistanceSettings>().JsUseTypingAssistance.Current;
        }

        /// <summary>
        /// The base handling runs first. The single-quote case below is tried only when the base
        /// reports that it did nothing.
        /// </summary>
        public override bool HandleBackspaceHit(CodeSpan selection)
        {
            if (base.HandleBackspaceHit(selection))
            {
                return true;
            }

            // This reads two characters on the caret's line, the one before StartColumn and the
            // one at it. These are the characters that would form an empty pair around the caret.
            var beforeText = this.EditorService.GetEditorFileContent(
                this.EditorService.GetCurrentFile(),
                new CodeSpan(selection.StartLine, selection.StartColumn - 1, selection.StartLine, selection.StartColumn + 1));

            // This reads the single character that follows that two-character window.
            var afterText = this.EditorService.GetEditorFileContent(
                this.EditorService.GetCurrentFile(),
                new CodeSpan(selection.StartLine, selection.StartColumn + 1, selection.StartLine, selection.StartColumn + 2));

            // Example with the caret at column 5: columns 4 to 6 must equal SingleQuotePair, and
            // column 6 must not be another quote. Only then does the code below remove columns 5
            // to 6, the character right after the caret.
            if (afterText != "\'" && beforeText == SingleQuotePair)
            {
                this.EditorService.ReplaceTextRegion(
                    this.EditorService.GetCurrentFile(),
                    new CodeSpan(selection.StartLine, selection.StartColumn, selection.StartLine, selection.StartColumn + 1),
                    string.Empty);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Both NewLine and PlaceLonely count as moving the brace to a new line. Any other
        /// BracePosition value keeps it on the current line.
        /// </summary>
        protected override bool ShouldMoveOpeningBraceOnNewLine(TokenManager manager, int openingBraceIndex)
        {
            var javaScriptTokenManager = manager as JavaScriptTokenManager;
            // The construct type decides which brace-position setting applies below.
            var currentType = this.GetCurrentConstructType(javaScriptTokenManager, openingBraceIndex);

            var jsBracePositioningSettings = this.SettingsProvider.Get<JavaScriptCodeStyleSettings>().BracePositionSettings;

            switch (currentType)
            {
                case JSConstructType.Case:
                    return jsBracePositioningSettings.CaseLabelBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.CaseLabelBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.Catch:
                    return jsBracePositioningSettings.CatchClauseBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.CatchClauseBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.DoWhile:
                    return jsBracePositioningSettings.DoWhileStatementBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.DoWhileStatementBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.Finally:
                    return jsBracePositioningSettings.FinallyClauseBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.FinallyClauseBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.For:
                    return jsBracePositioningSettings.ForStatementBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.ForStatementBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.Foreach:
                    return jsBracePositioningSettings.ForeachStatementBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.ForeachStatementBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.Function:
                    return jsBracePositioningSettings.FuntionBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.FuntionBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.If:
                    return jsBracePositioningSettings.IfElseBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.IfElseBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.Literal:
                    return jsBracePositioningSettings.ObjectLiteralBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.ObjectLiteralBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.Switch:
                    return jsBracePositioningSettings.SwitchStatementBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.SwitchStatementBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.Try:
                    return jsBracePositioningSettings.TryStatementBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.TryStatementBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.While:
                    return jsBracePositioningSettings.WhileStatementBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.WhileStatementBracePosition.Value == BracePosition.PlaceLonely;

                case JSConstructType.With:
                    return jsBracePositioningSettings.WithStatementBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.WithStatementBracePosition.Value == BracePosition.PlaceLonely;

                // When no pattern matched (None), the function brace setting is used. For example,
                // `else {` and `return {` fall here.
                default:
                    return jsBracePositioningSettings.FuntionBracePosition.Value == BracePosition.NewLine
                        || jsBracePositioningSettings.FuntionBracePosition.Value == BracePosition.PlaceLonely;
            }
        }

        /// <summary>
        /// This reads the JavaScript-specific toggle for formatting when a closing brace is typed.
        /// </summary>
        protected override bool ShouldFormatOnClosingBrace()
        {
            return this.SettingsProvider.Get<TypingAssistanceSettings>().JsFormatOnClosingBrace.Current;
        }

        /// <summary>
        /// This reads the JavaScript-specific toggle for formatting when a semicolon is typed.
        /// </summary>
        protected override bool ShouldFormatOnSemicolon()
        {
            return this.SettingsProvider.Get<TypingAssistanceSettings>().JsFormatOnSemicolon.Current;
        }

        /// <summary>
        /// The classification looks backwards from the brace. After a ')', it jumps to the matching
        /// '(' and tests the token before that. Otherwise it tests the token right before the
        /// brace. For `if (a) {`, the brace is token 5, ')' is 4, '(' is 1 and token 0 is `if`, so
        /// the result is If. For `var o = {`, the '=' gives Literal, and `case 1: {` gives Case
        /// through the colon.
        /// </summary>
        private JSConstructType GetCurrentConstructType(JavaScriptTokenManager manager, int openingBraceIndex)
        {
            var beforeOpeningBraceTokenIndex = openingBraceIndex - 1;
            if (manager.Exists(beforeOpeningBraceTokenIndex))
            {
                var beforeBraceToken = manager.GetTokenAt(beforeOpeningBraceTokenIndex);

                if (beforeBraceToken == manager.ClosingParanthesisToken)
                {
                    // Subtracting one points at the token that introduces the parenthesised part,
                    // such as `if`, `while` or a function name. Exists guards the case where '('
                    // is the first token.
                    var beforeOpeningBracketTokenIndex = manager.GetMatchingOpeningParanthesisTokenIndex(beforeOpeningBraceTokenIndex) - 1;

                    if (manager.Exists(beforeOpeningBracketTokenIndex))
                    {
                        var beforeOpeningBracketToken = manager.GetTokenAt(beforeOpeningBracketTokenIndex);

                        // Any identifier before the parentheses counts as a function, so both
                        // `function f(a) {` and a call-like `foo(x) {` classify as Function.
                        if (beforeOpeningBracketToken == manager.IdentifierToken
                            || beforeOpeningBracketToken == manager.FunctionToken)
                        {
                            return JSConstructType.Function;
                        }

                        if (beforeOpeningBracketToken == manager.IfToken)
                        {
                            return JSConstructType.If;
                        }

                        // This check must stay ahead of the ForToken test. A for-in loop also has
                        // `for` before its '(', and it would otherwise be classified as a plain
                        // For.
                        if (manager.IsClosingParanthesisOfForeachStatement(beforeOpeningBraceTokenIndex))
                        {
                            return JSConstructType.Foreach;
                        }

                        if (beforeOpeningBracketToken == manager.ForToken)
                        {
                            return JSConstructType.For;
                        }

                        if (beforeOpeningBracketToken == manager.WhileToken)
                        {
                            return JSConstructType.While;
                        }

                        if (beforeOpeningBracketToken == manager.SwitchToken)
                        {
                            return JSConstructType.Switch;
                        }

                        if (beforeOpeningBracketToken == manager.CatchToken)
                        {
                            return JSConstructType.Catch;
                        }

                        if (beforeOpeningBracketToken == manager.WithToken)
                        {
                            return JSConstructType.With;
                        }
                    }
                }
                else
                {
                    if (beforeBraceToken == manager.ColonToken)
                    {
                        return JSConstructType.Case;
                    }

                    if (beforeBraceToken == manager.DoToken)
                    {
                        return JSConstructType.DoWhile;
                    }

                    if (beforeBraceToken == manager.TryToken)
                    {
                        return JSConstructType.Try;
                    }

                    if (beforeBraceToken == manager.FinallyToken)
                    {
                        return JSConstructType.Finally;
                    }
                    if (beforeBraceToken == manager.AssignToken)
                    {
                        return JSConstructType.Literal;
                    }
                }
            }

            // The result is None when the brace is the first token or no pattern matched.
            return JSConstructType.None;
        }

        /// <summary>
        /// This enum is used only inside this class, to choose a brace-position setting.
        /// </summary>
        private enum JSConstructType
        {
            None = 0,
            Case = 1,
            Catch = 2,
            DoWhile = 3,
            Finally = 4,
            For = 5,
            Foreach = 6,
            Function = 7,
            If = 8,
            Literal = 9,
            Switch = 10,
            Try = 11,
            With = 12,
            While = 13
        }
    }
}
