/*
 * Supplies LESS typing assistance as an exported ITypingAssistant. It names the language, picks
 * the LESS formatter and token manager, and reads LESS settings to decide brace placement and when
 * to format. Each quote keystroke builds a fresh token manager from the editor snapshot and finds
 * the token at the caret. From that token it either inserts a matching closing quote, removes a
 * one-character token, or does nothing. Backspace defers to the base class first and only then
 * deletes the closing quote of an empty quote pair. Single characters are read straight from the
 * current editor file rather than from tokens.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.TypingAssistance.TokenManagers;

namespace Telerik.JustCode.TypingAssistance
{
	[PartMetadata("JustCodeCreationTimeMetadata", 2)]
	[Export(typeof(ITypingAssistant))]
	public class LessTypingAssistant : TypingAssistantBase
	{
		public override string LanguageName
		{
			get { return "LESS"; }
		}

		protected override VsFormatterLanguage FormatterLanguage
		{
			get { return VsFormatterLanguage.Less; }
		}

		protected override TokenManager CreateTokenManagerForFile(FilePath file, string content)
		{
			return new LessTokenManager(file, content);
		}

		[SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
		protected override bool ShouldMoveOpeningBraceOnNewLine(TokenManager manager, int openingBraceIndex)
		{
			// Only the blocks brace setting decides the answer; the token manager and brace index
			// are not consulted.
			LessFormatterBracePositionSettings bracePositionSettings = SettingsProvider.Get<LessCodeStyleSettings>().BracePositionSettings;

			return bracePositionSettings.BlocksBracePosition == BracePosition.OnNewLine;
		}

		public override bool HandleBackspaceHit(CodeSpan selection)
		{
			// Any case the base handler reports as handled skips the empty-quote check below.
			if (base.HandleBackspaceHit(selection))
			{
				return true;
			}

			using (TokenManager tokenManager = CreateTokenManagerForSnapshot())
			{
				// With an empty selection the start moves one column left, so the token looked up
				// is the character about to be deleted; a caret at column 5 inspects column 4. At
				// column 0 there is nothing to the left, so the span is kept as is.
				if (selection.IsEmpty && selection.StartColumn > 0)
				{
					selection = new CodeSpan(new Location(selection.StartLine, selection.StartColumn - 1), selection.EndLocation);
				}

				int tokenIndex = tokenManager.FindTokenIndexAt(selection.StartLocation);
				if (tokenIndex >= 0)
				{
					CodeSpan currentTokenCodeSpan = tokenManager.GetTokenCodeSpan(tokenIndex);
					// The token text comes from the editor, so the quote test below matches only a
					// token that is exactly one quote character.
					string tokenContent = EditorService.GetEditorFileContent(EditorService.GetCurrentFile(), currentTokenCodeSpan);
					// remove the closing quote if it is the next char
					if (IsQuote(tokenContent) && IsInEmptyStringEnclosedWithTheSameCharacter(tokenManager, currentTokenCodeSpan, tokenContent))
					{
						// Deletes the one character at the selection end, on the end line, which
						// the check above found equal to the quote; returning true reports the
						// keystroke handled.
						EditorService.ReplaceTextRegion(EditorService.GetCurrentFile(), new CodeSpan(selection.EndLine, selection.EndColumn, selection.EndLine, selection.EndColumn + 1), string.Empty);
						return true;
					}
				}
			}

			return false;
		}

		public override bool IsTypingAssistanceEnabled()
		{
			// This is the only settings reader in the class that tolerates a null provider; it
			// treats a null provider as assistance turned off.
			if (SettingsProvider == null)
			{
				return false;
			}

			return SettingsProvider.Get<TypingAssistanceSettings>().LessUseTypingAssistance;
		}

		protected override bool ShouldFormatOnClosingBrace()
		{
			return SettingsProvider.Get<TypingAssistanceSettings>().LessFormatOnClosingBrace;
		}

		protected override bool ShouldFormatOnSemicolon()
		{
			return SettingsProvider.Get<TypingAssistanceSettings>().LessFormatOnSemicolon;
		}

		protected override bool HandleSingleQuoteHit()
		{
			return HandleQuoteHit("'");
		}

		protected override bool HandleDoubleQuoteHit()
		{
			return HandleQuoteHit("\"");
		}

		private bool HandleQuoteHit(string quote)
		{
			using (TokenManager tokenManager = CreateTokenManagerForSnapshot())
			{
				// Stays null unless a branch below decides a closing quote is wanted; null makes
				// the method return false.
				string quoteToInsert = null;

				CodeSpan selection = SelectionSnapShot;
				int tokenIndex = tokenManager.FindTokenIndexAt(selection.StartLocation);
				// A zero-width span one column right of the caret; it is both where a closing
				// quote goes and where the caret ends up.
				CodeSpan codeSpanToMoveTo = new CodeSpan(selection.StartLine, selection.StartColumn + 1, selection.StartLine, selection.StartColumn + 1);

				// When the caret is on whitespace, the previous token on the same line is judged
				// instead. The cast requires the snapshot manager to be a LessTokenManager.
				if (tokenIndex >= 0 && ((LessTokenManager)tokenManager).IsWhitespaceToken(tokenIndex))
				{
					tokenIndex = tokenManager.FindPreviousTokenIndexOnLine(selection.StartLocation);
				}

				if (tokenIndex >= 0)
				{
					if (tokenManager.IsStringLiteral(tokenIndex))
					{
						CodeSpan tokenCodeSpan = tokenManager.GetTokenCodeSpan(tokenIndex);
						// Matches a one-column string token that ends one column past the caret
						// and is followed by the same quote. With the caret at column 7 and the
						// token at [7,8), that character is removed and the caret is set to column
						// 8. quoteToInsert stays null, so the method still returns false.
						if (IsInEmptyStringEnclosedWithTheSameCharacter(tokenManager, tokenCodeSpan, quote)
							&& tokenCodeSpan.EndLocation == codeSpanToMoveTo.StartLocation)
						{
							InsertContentAndMoveCarret(new CodeSpan(selection.StartLocation, new Location(selection.StartLine, selection.StartColumn + 1)), string.Empty, codeSpanToMoveTo.StartLocation);
						}
					}
					else if (ShouldAddDoubleQuote(tokenManager, tokenIndex))
					{
						// Outside a string literal, a closing quote is added only when
						// ShouldAddDoubleQuote accepts the token at the caret.
						quoteToInsert = quote;
					}
				}
				else
				{
					// at the beginning of the line - add the closing quote
					if (selection.StartColumn <= 1)
					{
						quoteToInsert = quote;
					}
					else
					{
						int previousTokenIndex = tokenManager.FindPreviousTokenIndexOnLine(selection.StartLocation);
						// do not add a quote after '\'
						if (previousTokenIndex < 0 || ShouldAddDoubleQuote(tokenManager, previousTokenIndex))
						{
							// Reads the one character in columns [StartColumn - 1, StartColumn) on
							// the caret line.
							string characterBefore = EditorService.GetEditorFileContent(EditorService.GetCurrentFile(), new CodeSpan(selection.StartLine, selection.StartColumn - 1, selection.StartLine, selection.StartColumn));
							if (characterBefore != "\\")
							{
								quoteToInsert = quote;
							}
						}
					}
				}

				if (!string.IsNullOrEmpty(quoteToInsert))
				{
					// Inserts the quote one column right of the caret and places the caret at that
					// same column.
					InsertContentAndMoveCarret(codeSpanToMoveTo, quoteToInsert, codeSpanToMoveTo.StartLocation);
					return true;
				}
			}

			return false;
		}

		protected override bool ShouldAddDoubleQuote(TokenManager manager, int tokenIndex)
		{
			// The LESS rule only narrows the base answer, so a base refusal is final.
			bool shouldAddQuote = base.ShouldAddDoubleQuote(manager, tokenIndex);
			if (!shouldAddQuote)
			{
				return false;
			}

			// A semicolon is also refused when the base refuses the token before it. If index 4 is
			// a semicolon and the base says no for index 3, the result is false. A semicolon at
			// index 0 has no predecessor and keeps the base answer.
			return !(manager.IsSemicolon(tokenIndex) && tokenIndex > 0 && !base.ShouldAddDoubleQuote(manager, tokenIndex - 1));
		}

		private bool IsInEmptyStringEnclosedWithTheSameCharacter(TokenManager manager, CodeSpan tokenCodeSpan, string quote)
		{
			// Width one, by columns only, means a single character; together with an equal next
			// character this detects a lone quote followed by the same quote.
			return tokenCodeSpan.EndColumn - tokenCodeSpan.StartColumn == 1 && IsNextCharSameAs(quote, tokenCodeSpan);
		}

		protected override bool IsBeforeClosingParanthesisToken(int tokenIndex, TokenManager manager)
		{
			LessTokenManager lessTokenManager = manager as LessTokenManager;
			int tokenAt = manager.GetTokenAt(tokenIndex);
			bool isInToken = false;
			// Inside a URI token the closing parenthesis is part of the token, so the character
			// after the selection end is checked instead.
			if (tokenAt == lessTokenManager.UriToken)
			{
				isInToken = IsBeforeClosingParanthesisInToken(SelectionSnapShot);
			}
			// Either case counts only when every parenthesis in the file is balanced.
			return (tokenAt == manager.ClosingParanthesisToken || isInToken) && manager.AllParanthesisesMatch();
		}

		private bool IsQuote(string token)
		{
			return string.Equals(token, "\"") || string.Equals(token, "'");
		}

		private bool IsBeforeClosingParanthesisInToken(CodeSpan selection)
		{
			return IsNextCharSameAs(")", selection);
		}

		private bool IsNextCharSameAs(string thisChar, CodeSpan selection)
		{
			// A one-character span starting at the selection end, so the check looks just past the
			// selection, not at its start.
			CodeSpan charToCheckSpan = new CodeSpan(selection.EndLine, selection.EndColumn, selection.EndLine, selection.EndColumn + 1);
			string possibleClosingQuote = EditorService.GetEditorFileContent(EditorService.GetCurrentFile(), charToCheckSpan);
			return possibleClosingQuote.Equals(thisChar, StringComparison.Ordinal);
		}

		protected override bool IsEmptySurroundingConstruction(CodeSpan tokenSpan)
		{
			// Adds to the base test that the first character, on the start line, equals the last
			// character, on the end line. A span reading '' passes; a span whose two ends differ
			// fails.
			if (base.IsEmptySurroundingConstruction(tokenSpan))
			{
				CodeSpan firstCharSpan = new CodeSpan(tokenSpan.StartLine, tokenSpan.StartColumn, tokenSpan.StartLine, tokenSpan.StartColumn + 1);
				CodeSpan lastCharSpan = new CodeSpan(tokenSpan.EndLine, tokenSpan.EndColumn - 1, tokenSpan.EndLine, tokenSpan.EndColumn);
				FilePath currentFile = EditorService.GetCurrentFile();
				string openingToken = EditorService.GetEditorFileContent(currentFile, firstCharSpan);
				string closingToken = EditorService.GetEditorFileContent(currentFile, lastCharSpan);
				return openingToken.Equals(closingToken, StringComparison.Ordinal);
			}

			return false;
		}
	}
}
