/*
 * Assists typing in a language's editor. GetKeyHandler picks a handler for the typed character.
 * Each handler reads the editor through EditorService and tokenizes ContentSnapShot with the
 * subclass's token manager. ContentSnapShot is the text from before the keystroke, so a token
 * found at the SelectionSnapShot caret is the one that now follows the typed character. Opening
 * and closing characters share HandleOpeningHit and HandleClosingHit, and both quote kinds share
 * HandleQuoteHit. Every edit goes through InsertContentAndMoveCarret. Formatting sends the whole
 * current text to the engine, and FormatLines writes back only the changed lines.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Formatter;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.TypingAssistance.TokenManagers;

namespace Telerik.JustCode.TypingAssistance
{
    /// <summary>
    /// The typing assistance of a language. A key handler runs after the editor has inserted the typed character
    /// where the selection snapshot was (the content snapshot is the text from before): an opening parenthesis,
    /// bracket, brace or quote gets its closing one after the caret when the text before was balanced and the
    /// caret is not in a literal or comment; a closing one typed before the same closing character steps over it;
    /// a brace typed before code on its line asks the engine to move the closing brace after the statement there;
    /// the engine formats the block on a closing brace and the line on a semicolon when the settings say so.
    /// Backspace between an empty pair removes its closing half, and Enter between braces opens an indented
    /// line between them, with the opening brace on a line of its own when the code style puts it there.
    /// </summary>
    public abstract class TypingAssistantBase : ITypingAssistant
    {
        protected const string SingleQuotePair = "''";
        private const string DoubleQuotePair = "\"\"";
        /// <summary>
        /// Backspace removes the closing half of these pairs when the caret stands between them.
        /// </summary>
        private static readonly string[] bracketPairs = { "()", "[]", "{}" };
        /// <summary>
        /// FreeAfterCaret accepts these as the next character, so typing "(" before ")" or ";"
        /// still adds the closing partner.
        /// </summary>
        private const string ClosingCharacters = ")]};,";

        [Import]
        public IEditorService EditorService { get; set; }

        [Import]
        public ISettingsProvider SettingsProvider { get; set; }

        /// <summary>
        /// May be null. FormatLines and the closing-brace move then do nothing.
        /// </summary>
        [Import(AllowDefault = true)]
        public IToolEngine Engine { get; set; }

        public abstract string LanguageName { get; }

        /// <summary>
        /// Its start is the column where the typed character now stands; handlers add one to get
        /// the column after it.
        /// </summary>
        public CodeSpan SelectionSnapShot { get; set; }

        /// <summary>
        /// Tokenized by CreateTokenManagerForSnapshot; HandleEnterHit also takes the line break it
        /// inserts from this text.
        /// </summary>
        public string ContentSnapShot { get; set; }

        protected abstract VsFormatterLanguage FormatterLanguage { get; }

        public abstract bool IsTypingAssistanceEnabled();

        protected abstract TokenManager CreateTokenManagerForFile(FilePath file, string content);

        /// <summary>
        /// HandleEnterHit passes the index of the opening brace in the snapshot tokens; true moves
        /// that brace onto a line of its own.
        /// </summary>
        protected abstract bool ShouldMoveOpeningBraceOnNewLine(TokenManager manager, int openingBraceIndex);

        protected abstract bool ShouldFormatOnClosingBrace();

        protected abstract bool ShouldFormatOnSemicolon();

        public virtual bool ShouldHandle(char c)
        {
            // A character is handled exactly when GetKeyHandler maps it to a handler.
            return this.GetKeyHandler(c) != null;
        }

        /// <summary>
        /// Any character other than these nine gets null.
        /// </summary>
        public virtual Func<bool> GetKeyHandler(char c)
        {
            switch (c)
            {
                case '(': return this.HandleLeftParanthesisHit;
                case ')': return this.HandleRightParanthesisHit;
                case '[': return this.HandleLeftBracketHit;
                case ']': return this.HandleRightBracketHit;
                case '{': return this.HandleLeftBraceHit;
                case '}': return this.HandleRightBraceHit;
                case '"': return this.HandleDoubleQuoteHit;
                case '\'': return this.HandleSingleQuoteHit;
                case ';': return this.HandleSemicolonHit;
                default: return null;
            }
        }

        /// <summary>
        /// Acts only with an empty selection and the caret between "{" and "}", that is with "{}"
        /// in the columns just before and at the caret; otherwise it returns false.
        /// </summary>
        public virtual bool HandleEnterHit(CodeSpan selection)
        {
            FilePath file = this.EditorService.GetCurrentFile();
            int line = selection.StartLine, column = selection.StartColumn;
            if (!selection.IsEmpty || this.EditorService.GetEditorFileContent(file, new CodeSpan(line, column - 1, line, column + 1)) != "{}")
            {
                return false;
            }

            // The new lines take the brace line's leading whitespace, plus one unit of indent: a
            // tab when that whitespace holds a tab, else four spaces.
            string lineText = this.EditorService.GetEditorFileContent(file, new CodeSpan(line, 1, line, int.MaxValue));
            string indent = new string(lineText.TakeWhile(char.IsWhiteSpace).ToArray());
            string unit = indent.Contains('\t') ? "\t" : "    ";
            // Uses CRLF when the snapshot has any, else LF; a null snapshot counts as empty.
            string newLine = (this.ContentSnapShot ?? string.Empty).Contains("\r\n") ? "\r\n" : "\n";
            string body = newLine + indent + unit + newLine + indent;
            // Walks left from the brace's column over the whitespace before it. For "if (x) {}"
            // with the caret at column 9, braceStart goes from 8 to 7, the space after ")".
            int braceStart = column - 1;
            while (braceStart > 1 && char.IsWhiteSpace(lineText[braceStart - 2]))
            {
                braceStart--;
            }

            bool braceOnItsLine = false;
            // braceStart still above 1 means code precedes the brace on its line; a brace that is
            // first on its line is never moved.
            if (braceStart > 1)
            {
                using (TokenManager manager = this.CreateTokenManagerForSnapshot())
                {
                    // The brace is looked up in the snapshot tokens, at the column left of the
                    // caret.
                    int braceIndex = manager.FindTokenIndexAt(new Location(line, column - 1));
                    braceOnItsLine = braceIndex >= 0 && manager.GetTokenAt(braceIndex) == manager.OpeningBraceToken && this.ShouldMoveOpeningBraceOnNewLine(manager, braceIndex);
                }
            }

            if (braceOnItsLine)
            {
                // Replaces the whitespace and the brace. "if (x) {}" becomes "if (x)", "{", "    "
                // and "}" on four lines, with the caret on the third line at column 5.
                this.InsertContentAndMoveCarret(new CodeSpan(line, braceStart, line, column), newLine + indent + "{" + body, new Location(line + 2, indent.Length + unit.Length + 1));
            }
            else
            {
                // Opens the lines at the caret. For "    {}" the caret goes to the next line at
                // column 9, and "}" drops to a third line with the four-space indent.
                this.InsertContentAndMoveCarret(new CodeSpan(line, column, line, column), body, new Location(line + 1, indent.Length + unit.Length + 1));
            }

            return true;
        }

        public virtual bool HandleShiftAndEnterHit(CodeSpan currentSelection)
        {
            return this.HandleEnterHit(currentSelection);
        }

        /// <summary>
        /// Acts only on an empty selection and returns whether it removed the character after the
        /// caret.
        /// </summary>
        public virtual bool HandleBackspaceHit(CodeSpan selection)
        {
            FilePath file = this.EditorService.GetCurrentFile();
            int line = selection.StartLine, column = selection.StartColumn;
            if (!selection.IsEmpty)
            {
                return false;
            }

            var pair = new CodeSpan(line, column - 1, line, column + 1);
            // Reads the two characters around the caret, e.g. "(" before it and ")" at it.
            bool emptyPair = bracketPairs.Contains(this.EditorService.GetEditorFileContent(file, pair));
            if (!emptyPair)
            {
                using (TokenManager manager = this.CreateTokenManagerForSnapshot())
                {
                    int tokenIndex = manager.FindTokenIndexAt(pair.StartLocation);
                    // For quotes, the snapshot must hold a string literal token that starts just
                    // left of the caret, spans exactly those two columns, and has no content.
                    emptyPair = tokenIndex >= 0 && manager.IsStringLiteral(tokenIndex) && manager.GetTokenCodeSpan(tokenIndex) == pair
                        && this.IsEmptySurroundingConstruction(pair);
                }
            }

            if (emptyPair)
            {
                // Removes only the character at the caret, the closing half.
                this.EditorService.ReplaceTextRegion(file, new CodeSpan(line, column, line, column + 1), string.Empty);
            }

            return emptyPair;
        }

        /// <summary>
        /// Tokens from this manager carry pre-keystroke locations; they are to be disposed by the
        /// caller, which the handlers do with using.
        /// </summary>
        protected TokenManager CreateTokenManagerForSnapshot()
        {
            return this.CreateTokenManagerForFile(this.EditorService.GetCurrentFile(), this.ContentSnapShot);
        }

        /// <summary>
        /// Replaces the span in the current file with the content and puts the caret at the location.
        /// </summary>
        protected void InsertContentAndMoveCarret(CodeSpan span, string content, Location caret)
        {
            // The caret is placed by highlighting an empty span at the given location.
            FilePath file = this.EditorService.GetCurrentFile();
            this.EditorService.ReplaceTextRegion(file, span, content);
            this.EditorService.HighlightRegion(file, new CodeSpan(caret, caret));
        }

        /// <summary>
        /// Whether a quote typed after the token opens a string (not after a name or a literal).
        /// </summary>
        protected virtual bool ShouldAddDoubleQuote(TokenManager manager, int tokenIndex)
        {
            // Any identifier or literal before the quote blocks the pair, so a quote typed after a
            // literal or a name is left alone.
            return !(manager.IsIdentifier(tokenIndex) || manager.IsNumberLiteral(tokenIndex) || manager.IsStringLiteral(tokenIndex)
                || manager.IsCharacterLiteral(tokenIndex) || manager.IsDateTimeLiteral(tokenIndex));
        }

        protected virtual bool IsBeforeClosingParanthesisToken(int tokenIndex, TokenManager manager)
        {
            // Runs on the snapshot, before the typed ")" existed, so balanced parentheses mean the
            // ")" at the caret already closes a pair and can be stepped over.
            return manager.GetTokenAt(tokenIndex) == manager.ClosingParanthesisToken && manager.AllParanthesisesMatch();
        }

        /// <summary>
        /// Whether the literal's span holds only its two delimiters.
        /// </summary>
        protected virtual bool IsEmptySurroundingConstruction(CodeSpan tokenSpan)
        {
            // For example, a literal spanning columns 5 to 7 holds just its two quote characters.
            return tokenSpan.StartLine == tokenSpan.EndLine && tokenSpan.EndColumn - tokenSpan.StartColumn == 2;
        }

        protected virtual bool HandleLeftParanthesisHit()
        {
            // The closing ")" is added only when parentheses were balanced before the "(" was
            // typed.
            return this.HandleOpeningHit(")", m => m.AllParanthesisesMatch());
        }

        protected virtual bool HandleRightParanthesisHit()
        {
            // Stepping over requires a ")" token at the caret and balanced parentheses.
            return this.HandleClosingHit((m, i) => this.IsBeforeClosingParanthesisToken(i, m));
        }

        protected virtual bool HandleLeftBracketHit()
        {
            return this.HandleOpeningHit("]", m => m.AllBracketsMatch());
        }

        protected virtual bool HandleRightBracketHit()
        {
            return this.HandleClosingHit((m, i) => m.GetTokenAt(i) == m.ClosingBracketToken && m.AllBracketsMatch());
        }

        protected virtual bool HandleLeftBraceHit()
        {
            // Both are read before HandleOpeningHit inserts "}", which would otherwise be the
            // first character of the text after the caret.
            CodeSpan selection = this.SelectionSnapShot;
            string after = this.TextAfterCaret();
            // The true argument skips FreeAfterCaret, so a brace typed before code still gets its
            // closing brace.
            if (!this.HandleOpeningHit("}", m => m.AllBracesMatch(), true))
            {
                return false;
            }

            // Only when code followed the brace does the engine move the inserted "}" after it;
            // the command's caret is the column after the typed brace.
            if (after.Trim().Length > 0 && this.Engine != null)
            {
                var caret = new CodeSpan(selection.StartLine, selection.StartColumn + 1, selection.StartLine, selection.StartColumn + 1);
                this.Engine.PerformCommand(MoveClosingBraceCommand.Identifier, new SelectionContext(this.EditorService.GetCurrentFile(), caret), null);
            }

            return true;
        }

        protected virtual bool HandleRightBraceHit()
        {
            // Formatting below runs whether or not the brace was stepped over.
            bool steppedOver = this.HandleClosingHit((m, i) => m.GetTokenAt(i) == m.ClosingBraceToken && m.AllBracesMatch());
            if (this.ShouldFormatOnClosingBrace())
            {
                FilePath file = this.EditorService.GetCurrentFile();
                int line = this.SelectionSnapShot.StartLine;
                var brace = new Location(line, this.SelectionSnapShot.StartColumn);
                // Tokenizes the current editor text, not the snapshot, so a "}" stands at the
                // caret location in both the step-over and the insert case.
                using (TokenManager manager = this.CreateTokenManagerForFile(file, this.EditorService.GetEditorFileContent(file)))
                {
                    int braceIndex = manager.FindTokenIndexAt(brace);
                    // A missing or unmatched brace gives -1, and nothing is formatted.
                    int openingIndex = braceIndex >= 0 && manager.GetTokenAt(braceIndex) == manager.ClosingBraceToken ? manager.GetMatchingBraceTokenIndex(braceIndex) : -1;
                    if (openingIndex >= 0)
                    {
                        // Formats from the line of the matching "{" through the typed brace.
                        this.FormatLines(manager.GetTokenCodeSpan(openingIndex).StartLine, brace);
                    }
                }
            }

            return steppedOver;
        }

        protected virtual bool HandleDoubleQuoteHit()
        {
            return this.HandleQuoteHit('"');
        }

        protected virtual bool HandleSingleQuoteHit()
        {
            return this.HandleQuoteHit('\'');
        }

        protected virtual bool HandleSemicolonHit()
        {
            // Returns false without formatting when the settings turn it off, when the language
            // lacks format-on-semicolon, or inside a literal or comment.
            if (!this.ShouldFormatOnSemicolon())
            {
                return false;
            }

            using (TokenManager manager = this.CreateTokenManagerForSnapshot())
            {
                if (!manager.SupportsFormatOnSemicolon || this.IsInLiteralOrComment(manager))
                {
                    return false;
                }
            }

            // Formats only the semicolon's own line.
            this.FormatLines(this.SelectionSnapShot.StartLine, this.SelectionSnapShot.StartLocation);
            return true;
        }

        private bool HandleQuoteHit(char quote)
        {
            CodeSpan selection = this.SelectionSnapShot;
            var afterTyped = new Location(selection.StartLine, selection.StartColumn + 1);
            using (TokenManager manager = this.CreateTokenManagerForSnapshot())
            {
                // A single quote is handled only in languages whose token manager supports single
                // quotes.
                if (!selection.IsEmpty || (quote == '\'' && !manager.SupportsSingleQuotes))
                {
                    return false;
                }

                int tokenIndex = manager.FindTokenIndexAt(selection.StartLocation);
                // The caret is on an existing literal in the snapshot, so this checks for stepping
                // over its closing quote.
                if (tokenIndex >= 0 && (manager.IsStringLiteral(tokenIndex) || manager.IsCharacterLiteral(tokenIndex)))
                {
                    CodeSpan literal = manager.GetTokenCodeSpan(tokenIndex);
                    // Steps over only if the literal ends right after the caret, the caret is not
                    // on its opening quote, and the character after the typed one is the same
                    // quote.
                    if (literal.EndLocation != afterTyped || literal.StartLocation == selection.StartLocation || this.TextAfterCaret().FirstOrDefault() != quote)
                    {
                        return false;
                    }

                    // Deletes the typed quote; the existing closing quote stays, and the caret
                    // ends after it.
                    this.InsertContentAndMoveCarret(new CodeSpan(selection.StartLocation, afterTyped), string.Empty, afterTyped);
                    return true;
                }

                // Otherwise a pair is added only outside literals and comments, and only before
                // whitespace, a closing character or the line end.
                if (this.IsInLiteralOrComment(manager) || !this.FreeAfterCaret())
                {
                    return false;
                }

                int previousIndex = manager.FindPreviousTokenIndexOnLine(selection.StartLocation);
                // A quote right after a name or literal on the same line stays single.
                if (previousIndex >= 0 && !this.ShouldAddDoubleQuote(manager, previousIndex))
                {
                    return false;
                }
            }

            // Inserts the partner quote after the typed one and keeps the caret between them.
            this.InsertContentAndMoveCarret(new CodeSpan(afterTyped, afterTyped), quote.ToString(), afterTyped);
            return true;
        }

        private bool HandleOpeningHit(string closing, Func<TokenManager, bool> balanced, bool beforeCode = false)
        {
            CodeSpan selection = this.SelectionSnapShot;
            using (TokenManager manager = this.CreateTokenManagerForSnapshot())
            {
                // All checks use the snapshot, so balance is judged before the typed opening
                // character existed.
                if (!selection.IsEmpty || this.IsInLiteralOrComment(manager) || !balanced(manager) || !(beforeCode || this.FreeAfterCaret()))
                {
                    return false;
                }
            }

            var afterTyped = new Location(selection.StartLine, selection.StartColumn + 1);
            // Inserts the closing text after the typed character, leaving the caret between the
            // two.
            this.InsertContentAndMoveCarret(new CodeSpan(afterTyped, afterTyped), closing, afterTyped);
            return true;
        }

        private bool HandleClosingHit(Func<TokenManager, int, bool> isClosingBefore)
        {
            CodeSpan selection = this.SelectionSnapShot;
            using (TokenManager manager = this.CreateTokenManagerForSnapshot())
            {
                int tokenIndex = manager.FindTokenIndexAt(selection.StartLocation);
                // The snapshot token must start exactly at the caret and be the expected closing
                // kind. For "f()" with the caret before ")", typing ")" gives "f())" and the typed
                // one is removed.
                if (!selection.IsEmpty || tokenIndex < 0 || manager.GetTokenCodeSpan(tokenIndex).StartLocation != selection.StartLocation || !isClosingBefore(manager, tokenIndex))
                {
                    return false;
                }
            }

            var afterTyped = new Location(selection.StartLine, selection.StartColumn + 1);
            this.InsertContentAndMoveCarret(new CodeSpan(selection.StartLocation, afterTyped), string.Empty, afterTyped);
            return true;
        }

        /// <summary>
        /// Whether the caret of the snapshot stands inside a string or character literal or a comment.
        /// </summary>
        private bool IsInLiteralOrComment(TokenManager manager)
        {
            Location caret = this.SelectionSnapShot.StartLocation;
            int tokenIndex = manager.FindTokenIndexAt(caret);
            // A literal that starts at the caret lies after it, so typing there is outside that
            // literal.
            if (tokenIndex >= 0 && (manager.IsStringLiteral(tokenIndex) || manager.IsCharacterLiteral(tokenIndex)) && manager.GetTokenCodeSpan(tokenIndex).StartLocation != caret)
            {
                return true;
            }

            // Also checks the column before the caret, so a comment ending right there counts too.
            return manager.FindCommentTokenIndexAt(caret) >= 0 || manager.FindCommentTokenIndexAt(new Location(caret.Line, caret.Column - 1)) >= 0;
        }

        /// <summary>
        /// The rest of the line after the typed character.
        /// </summary>
        private string TextAfterCaret()
        {
            // Reads the current editor line starting at the column after the typed character; a
            // null result becomes empty.
            int line = this.SelectionSnapShot.StartLine, column = this.SelectionSnapShot.StartColumn + 1;
            return this.EditorService.GetEditorFileContent(this.EditorService.GetCurrentFile(), new CodeSpan(line, column, line, int.MaxValue)) ?? string.Empty;
        }

        /// <summary>
        /// Whether nothing but whitespace or a closing character follows the typed one.
        /// </summary>
        private bool FreeAfterCaret()
        {
            // An empty rest of line gives '\0', which counts as free.
            char next = this.TextAfterCaret().FirstOrDefault();
            return next == '\0' || char.IsWhiteSpace(next) || ClosingCharacters.IndexOf(next) >= 0;
        }

        /// <summary>
        /// Has the engine format the current text as the language and puts its lines from the first line to the
        /// typed character's line in place, with the caret after the typed character. Nothing changes when the
        /// engine does not answer or its text has other lines.
        /// </summary>
        private void FormatLines(int firstLine, Location typed)
        {
            FilePath file = this.EditorService.GetCurrentFile();
            string content = this.EditorService.GetEditorFileContent(file);
            // Without an engine or editor content nothing changes.
            if (this.Engine == null || content == null)
            {
                return;
            }

            string formatted = this.Engine.PerformCommandAndWait(FormatCommand.Identifier, new SelectionContext(), new FormatData(content, this.FormatterLanguageName(), null)) as string;
            // Splitting on LF leaves any CR at line ends, and the joins below put it back inside
            // the block.
            string[] lines = content.Split('\n'), formattedLines = formatted == null ? null : formatted.Split('\n');
            if (formattedLines == null || formattedLines.Length != lines.Length || typed.Line > lines.Length)
            {
                return;
            }

            // Counts the non-whitespace characters up to and including the typed one, so the caret
            // can be found again after whitespace changes.
            int kept = lines[typed.Line - 1].Take(typed.Column).Count(c => !char.IsWhiteSpace(c));
            string newLine = formattedLines[typed.Line - 1];
            int caretColumn = 1;
            // Walks the formatted line until that many non-whitespace characters are passed. For "
            // x=1;" with ";" at column 6 there are four, and in "    x = 1;" the caret lands at
            // column 11, after ";".
            for (int seen = 0; caretColumn <= newLine.Length && seen < kept; caretColumn++)
            {
                seen += char.IsWhiteSpace(newLine[caretColumn - 1]) ? 0 : 1;
            }

            // TrimEnd drops only the last line's CR, which the replaced span does not cover.
            string block = string.Join("\n", formattedLines.Skip(firstLine - 1).Take(typed.Line - firstLine + 1)).TrimEnd('\r');
            string old = string.Join("\n", lines.Skip(firstLine - 1).Take(typed.Line - firstLine + 1)).TrimEnd('\r');
            if (block != old)
            {
                // The end column is the last line's length plus one. For "a\r\n  b;" that is 7 - 2
                // = 5.
                this.InsertContentAndMoveCarret(new CodeSpan(firstLine, 1, typed.Line, old.Length - old.LastIndexOf('\n')), block, new Location(typed.Line, caretColumn));
            }
        }

        private string FormatterLanguageName()
        {
            switch (this.FormatterLanguage)
            {
                case VsFormatterLanguage.CSharp: return LanguageNames.CSharp;
                case VsFormatterLanguage.VB: return LanguageNames.VisualBasic;
                case VsFormatterLanguage.JavaScript: return LanguageNames.JavaScript;
                // Any value other than these three formats as Less.
                default: return LanguageNames.Less;
            }
        }
    }
}
