/*
 * Wraps a scanned token list for one file snapshot and answers the position and matching queries
 * used by typing assistance. Scanning is lazy: the first query calls EnsureTokenList, which
 * borrows two lists from a static pool shared by all instances. The subclass then fills them with
 * code tokens and comment tokens, and Dispose hands them back; callers in this code wrap managers
 * in using blocks. Lookups turn a location into a token index by binary search over the sorted
 * token spans. Balance checks walk the token kinds with a stack, and subclasses supply the scanner
 * and the integer kind codes.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.TypingAssistance.TokenManagers
{
	public abstract class TokenManager : IDisposable
	{
		/// <summary>
		/// Static, so every manager borrows from and returns to the same pool.
		/// </summary>
		protected static TokenListPool TokenListPool = new TokenListPool();

		/// <summary>
		/// Null until the first query fills it; protected so subclasses can read the raw lists.
		/// </summary>
		protected TokenList currentTokenList;
		private TokenList currentCommentTokenList;

		public TokenManager(FilePath filePath, string fileContent)
		{
			FilePath = filePath;
			FileContent = fileContent;
		}

		public abstract bool SupportsFormatOnSemicolon { get; }
		public abstract int SemicolonToken { get; }

		public abstract bool SupportsSingleQuotes { get; }

		public abstract int StringLiteralToken { get; }

		public abstract int CharacterLiteralToken { get; }

		public abstract int IntLiteralToken { get; }

		public abstract int? LongLiteralToken { get; }

		public abstract int FloatLiteralToken { get; }

		public abstract int? DoubleLiteralToken { get; }

		public abstract int? DateTimeLiteralToken { get; }

		protected string FileContent { get; private set; }

		protected FilePath FilePath { get; private set; }

		/// <summary>
		/// The default identifier kind; virtual so a language whose scanner numbers identifiers
		/// differently can change it.
		/// </summary>
		public virtual int IdentifierToken
		{
			get { return 1; }
		}

		public abstract int OpeningBraceToken { get; }

		public abstract int ClosingBraceToken { get; }

		public abstract int OpeningBracketToken { get; }

		public abstract int ClosingBracketToken { get; }

		public abstract int OpeningParanthesisToken { get; }

		public abstract int ClosingParanthesisToken { get; }

		/// <summary>
		/// Returns the index of the token whose span holds the location, with spans treated as
		/// half-open [start, end). A location in a gap between tokens, or past the last token,
		/// gives -1. This relies on the tokens being stored in source order.
		/// </summary>
		public int FindTokenIndexAt(Location location)
		{
			EnsureTokenList();

			if (currentTokenList.count == 0)
			{
				return -1;
			}

			int minTokenIndex = 0;
			int maxTokenIndex = currentTokenList.count - 1;

			// binary search
			while (minTokenIndex < maxTokenIndex)
			{
				int midTokenIndex = (maxTokenIndex + minTokenIndex) / 2;
				CodeSpan currentCodeSpan = GetTokenCodeSpanImpl(midTokenIndex);

				// Trace on one line with spans [1,3), [3,4) and [5,8). Column 6 moves min to 2 on
				// the first probe, the loop ends with min = max = 2, and the final check returns
				// 2. Column 4 also ends at index 2 but fails the containment test and gives -1.
				if (currentCodeSpan.EndLocation <= location)
				{
					minTokenIndex = midTokenIndex + 1;
				}
				else if (currentCodeSpan.StartLocation > location)
				{
					maxTokenIndex = midTokenIndex - 1;
				}
				else
				{
					return midTokenIndex;
				}
			}

			// The loop can stop without an exact hit, so the remaining candidate is checked
			// explicitly.
			CodeSpan lastCodeSpan = GetTokenCodeSpanImpl(minTokenIndex);
			if (location >= lastCodeSpan.StartLocation && location < lastCodeSpan.EndLocation)
			{
				return minTokenIndex;
			}

			return -1;
		}

		/// <summary>
		/// The same search run over the comment list; its final check uses CodeSpan.Contains
		/// instead of the explicit half-open comparison.
		/// </summary>
		public int FindCommentTokenIndexAt(Location location)
		{
			EnsureTokenList();

			if (currentCommentTokenList.count == 0)
			{
				return -1;
			}

			int minTokenIndex = 0;
			int maxTokenIndex = currentCommentTokenList.count - 1;

			// binary search
			while (minTokenIndex < maxTokenIndex)
			{
				int midTokenIndex = (maxTokenIndex + minTokenIndex) / 2;
				CodeSpan currentCodeSpan = GetCommentTokenCodeSpanImpl(midTokenIndex);

				if (currentCodeSpan.EndLocation <= location)
				{
					minTokenIndex = midTokenIndex + 1;
				}
				else if (currentCodeSpan.StartLocation > location)
				{
					maxTokenIndex = midTokenIndex - 1;
				}
				else
				{
					return midTokenIndex;
				}
			}

			if (GetCommentTokenCodeSpanImpl(minTokenIndex).Contains(location))
			{
				return minTokenIndex;
			}

			return -1;
		}

		private void EnsureTokenList()
		{
			// Both lists are acquired together. Dispose releases lists without clearing them, so
			// each one is cleared before the subclass fills it.
			if (currentTokenList == null || currentCommentTokenList == null)
			{
				currentTokenList = TokenListPool.Acquire();
				currentTokenList.Clear();
				currentCommentTokenList = TokenListPool.Acquire();
				currentCommentTokenList.Clear();
				FillTokeList(currentTokenList, currentCommentTokenList);
			}
		}

		/// <summary>
		/// Checks balance with a stack of opener indices. A closer met with an empty stack fails at
		/// once, and any leftover openers fail at the end: ( ) ) fails on the third token, and ( (
		/// ) fails with one opener left. The token at indexToSkip is ignored, so a caller can ask
		/// whether balance holds without it; -1 skips nothing.
		/// </summary>
		private bool AllTokensMatch(int openingToken, int closingToken, int indexToSkip)
		{
			EnsureTokenList();
			Stack<int> paranthesisStartLocations = new Stack<int>();
			for (int i = 0; i < currentTokenList.count; i++)
			{
				if (i == indexToSkip)
				{
					continue;
				}
				int currentToken = currentTokenList.tokens[i];
				if (currentToken == openingToken)
				{
					paranthesisStartLocations.Push(i);
				}
				else if (currentToken == closingToken)
				{
					if (paranthesisStartLocations.Count == 0)
					{
						return false;
					}
					paranthesisStartLocations.Pop();
				}
			}
			return paranthesisStartLocations.Count == 0;
		}

		public bool AllBracesMatch()
		{
			return AllBracesMatchSkippingBraceWithIndex(-1);
		}

		public bool AllBracesMatchSkippingBraceWithIndex(int tokenIndex)
		{
			// A negative kind code makes the answer false without scanning.
			return OpeningBraceToken >= 0 && ClosingBraceToken >= 0 && AllTokensMatch(OpeningBraceToken, ClosingBraceToken, tokenIndex);
		}

		public bool AllBracketsMatch()
		{
			return AllBracketsMatchSkippingBracketWithIndex(-1);
		}

		public bool AllBracketsMatchSkippingBracketWithIndex(int tokenIndex)
		{
			return OpeningBracketToken >= 0 && ClosingBracketToken >= 0 && AllTokensMatch(OpeningBracketToken, ClosingBracketToken, tokenIndex);
		}

		public bool AllParanthesisesMatch()
		{
			return AllParanthesisesMatchSkippingParanthesisWithIndex(-1);
		}

		public bool AllParanthesisesMatchSkippingParanthesisWithIndex(int tokenIndex)
		{
			return OpeningParanthesisToken >= 0 && ClosingParanthesisToken >= 0 && AllTokensMatch(OpeningParanthesisToken, ClosingParanthesisToken, tokenIndex);
		}

		public CodeSpan GetTokenCodeSpan(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			return GetTokenCodeSpanImpl(tokenIndex);
		}

		protected void EnsureTokenIndex(int tokenIndex)
		{
			EnsureTokenList();

			if (tokenIndex < 0 || tokenIndex >= currentTokenList.count)
			{
				// Out-of-range indices throw, unlike the search methods, which return -1.
				throw new ArgumentException("Token index is not within expected range");
			}
		}

		private CodeSpan GetTokenCodeSpanImpl(int tokenIndex)
		{
			return new CodeSpan(currentTokenList.startlines[tokenIndex], currentTokenList.startcolumns[tokenIndex], currentTokenList.endlines[tokenIndex], currentTokenList.endcolumns[tokenIndex]);
		}

		private CodeSpan GetCommentTokenCodeSpanImpl(int tokenIndex)
		{
			return new CodeSpan(currentCommentTokenList.startlines[tokenIndex], currentCommentTokenList.startcolumns[tokenIndex], currentCommentTokenList.endlines[tokenIndex], currentCommentTokenList.endcolumns[tokenIndex]);
		}

		public bool IsCharacterLiteral(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			return currentTokenList.tokens[tokenIndex] == CharacterLiteralToken;
		}

		public bool IsStringLiteral(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			return currentTokenList.tokens[tokenIndex] == StringLiteralToken;
		}

		public bool IsNumberLiteral(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			int tokenKind = currentTokenList.tokens[tokenIndex];
			// A nullable kind that is null never equals an int kind, so it drops out of the test.
			return tokenKind == IntLiteralToken || tokenKind == LongLiteralToken || tokenKind == FloatLiteralToken || tokenKind == DoubleLiteralToken;
		}

		public bool IsDateTimeLiteral(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			int tokenKind = currentTokenList.tokens[tokenIndex];
			return tokenKind == DateTimeLiteralToken;
		}

		public bool IsIdentifier(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			return currentTokenList.tokens[tokenIndex] == IdentifierToken;
		}

		public bool IsSemicolon(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			return currentTokenList.tokens[tokenIndex] == SemicolonToken;
		}

		public int GetTokenAt(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);
			return currentTokenList.tokens[tokenIndex];
		}

		public void Dispose()
		{
			// Only lists that were actually acquired are released; a manager that was never
			// queried holds none.
			if (currentTokenList != null)
			{
				TokenListPool.Release(currentTokenList);
			}
			if (currentCommentTokenList != null)
			{
				TokenListPool.Release(currentCommentTokenList);
			}
		}

		/// <summary>
		/// Pairs braces in one forward pass from the start of the file and returns the partner of
		/// tokenIndex, whether that token is the opener or the closer. A closer with no open brace
		/// before it ends the search with -1, and so does reaching the end without pairing
		/// tokenIndex.
		/// </summary>
		public int GetMatchingBraceTokenIndex(int tokenIndex)
		{
			EnsureTokenIndex(tokenIndex);

			int tokenAt = GetTokenAt(tokenIndex);
			if (tokenAt != ClosingBraceToken && tokenAt != OpeningBraceToken)
			{
				throw new ArgumentException("The passed token index does not correspond to a opening or closing brace");
			}

			Stack<int> braceLocations = new Stack<int>();
			int closingBraceLocation = -1;
			for (int i = 0; i < currentTokenList.count; i++)
			{
				if (currentTokenList.tokens[i] == OpeningBraceToken)
				{
					braceLocations.Push(i);
				}
				else if (currentTokenList.tokens[i] == ClosingBraceToken)
				{
					if (braceLocations.Count == 0)
					{
						return -1;
					}
					int openBraceLocation = braceLocations.Pop();

					if (i == tokenIndex)
					{
						return openBraceLocation;
					}
					else if (openBraceLocation == tokenIndex)
					{
						return i;
					}
				}
			}

			return closingBraceLocation;
		}

		public int GetMatchingClosingBraceTokenIndex(int openingBraceTokenIndex)
		{
			EnsureTokenIndex(openingBraceTokenIndex);

			int tokenAt = GetTokenAt(openingBraceTokenIndex);
			if (tokenAt != OpeningBraceToken)
			{
				throw new ArgumentException("The passed token index does not correspond to a opening brace");
			}

			Stack<int> braceLocations = new Stack<int>();
			int closingBraceLocation = -1;
			// Scanning starts at the opening brace itself, so the stack is never empty when a
			// closer is met, and the depth returns to zero exactly at the match. For { { } }
			// starting at index 0 the answer is 3; with no match the result is -1.
			for (int i = openingBraceTokenIndex; i < currentTokenList.count; i++)
			{
				if (currentTokenList.tokens[i] == OpeningBraceToken)
				{
					braceLocations.Push(i);
				}
				else if (currentTokenList.tokens[i] == ClosingBraceToken)
				{
					braceLocations.Pop();
					if (braceLocations.Count == 0)
					{
						closingBraceLocation = i;
						break;
					}
				}
			}

			return closingBraceLocation;
		}

		public int GetMatchingOpeningBraceTokenIndex(int closingBraceTokenIndex)
		{
			EnsureTokenIndex(closingBraceTokenIndex);

			int tokenAt = GetTokenAt(closingBraceTokenIndex);
			if (tokenAt != ClosingBraceToken)
			{
				throw new ArgumentException("The passed token index does not correspond to a closing brace");
			}

			return GetMatchingOpeningTokenIndex(closingBraceTokenIndex, OpeningBraceToken, ClosingBraceToken);
		}

		public int GetMatchingOpeningParanthesisTokenIndex(int closingParanthesisTokenIndex)
		{
			EnsureTokenIndex(closingParanthesisTokenIndex);

			int tokenAt = GetTokenAt(closingParanthesisTokenIndex);
			if (tokenAt != ClosingParanthesisToken)
			{
				throw new ArgumentException("The passed token index does not correspond to a closing paranthesis");
			}

			return GetMatchingOpeningTokenIndex(closingParanthesisTokenIndex, OpeningParanthesisToken, ClosingParanthesisToken);
		}

		public int GetMatchingOpeningBracketTokenIndex(int closingBracketTokenIndex)
		{
			EnsureTokenIndex(closingBracketTokenIndex);

			int tokenAt = GetTokenAt(closingBracketTokenIndex);
			if (tokenAt != ClosingBracketToken)
			{
				throw new ArgumentException("The passed token index does not correspond to a closing bracket");
			}

			return GetMatchingOpeningTokenIndex(closingBracketTokenIndex, OpeningBracketToken, ClosingBracketToken);
		}

		/// <summary>
		/// Walks backward from the closer, pushing each closer and popping on each opener; the
		/// first step pushes the closer itself. The opener that empties the stack is the match, and
		/// passing index 0 without finding it gives -1.
		/// </summary>
		private int GetMatchingOpeningTokenIndex(int closingTokenIndex, int openingToken, int closingToken)
		{
			Stack<int> tokenLocations = new Stack<int>();
			for (int tokenIndex = closingTokenIndex; tokenIndex >= 0; tokenIndex--)
			{
				int currentToken = currentTokenList.tokens[tokenIndex];
				if (currentToken == openingToken)
				{
					tokenLocations.Pop();
					if (tokenLocations.Count == 0)
					{
						return tokenIndex;
					}
				}
				else if (currentToken == closingToken)
				{
					tokenLocations.Push(tokenIndex);
				}
			}

			return -1;
		}

		/// <summary>
		/// When a token other than the first covers the location, only the token right before it
		/// counts, and only if it starts on the same line; otherwise the result is -1. When no
		/// token covers the location, or it is token 0, columns are probed leftward down to 0 for
		/// the nearest covering token.
		/// </summary>
		public int FindPreviousTokenIndexOnLine(Location startLocation)
		{
			int currentTokenIndex = FindTokenIndexAt(startLocation);
			if (currentTokenIndex > 0)
			{
				if (GetTokenCodeSpan(currentTokenIndex - 1).StartLine == startLocation.Line)
				{
					return currentTokenIndex - 1;
				}
			}
			else
			{
				Location prevLocation = new Location(startLocation.Line, startLocation.Column - 1);
				while (prevLocation.Column >= 0)
				{
					int prevTokenIndex = FindTokenIndexAt(prevLocation);
					if (prevTokenIndex >= 0)
					{
						return prevTokenIndex;
					}

					prevLocation = new Location(prevLocation.Line, prevLocation.Column - 1);
				}
			}

			return -1;
		}

		/// <summary>
		/// Starts from the first token found on the line at or before the location column. It then
		/// walks forward through every token that starts on this line, including tokens past the
		/// location, and keeps the last one of the requested kind; -1 means none was found.
		/// </summary>
		public int FindLastTokenIndexOnLine(int tokenToLookFor, Location location)
		{
			int lastIndex = -1;
			int firstLocation = FindFirstTokenIndexOnLineBeforeLocationColumn(location);
			if (firstLocation >= 0)
			{
				int currentIndex = firstLocation;
				while (currentIndex >= 0 && currentIndex < currentTokenList.count && GetTokenCodeSpan(currentIndex).StartLine == location.Line)
				{
					if (GetTokenAt(currentIndex) == tokenToLookFor)
					{
						lastIndex = currentIndex;
					}
					++currentIndex;
				}
			}

			return lastIndex;
		}

		public bool IsTokenOnLine(int tokenIndex, Location location)
		{
			EnsureTokenIndex(tokenIndex);
			return currentTokenList.startlines[tokenIndex] == location.Line;
		}

		private int FindFirstTokenIndexOnLineBeforeLocationColumn(Location location)
		{
			// Probes each column from 1 up to location.Column, running one binary search per
			// column, and returns the first hit.
			Location currentLocation = new Location(location.Line, 1);
			while (currentLocation.Column <= location.Column)
			{
				int locationIndex = FindTokenIndexAt(currentLocation);
				if (locationIndex >= 0)
				{
					return locationIndex;
				}

				currentLocation = new Location(currentLocation.Line, currentLocation.Column + 1);
			}

			return -1;
		}

		public abstract void FillTokeList(TokenList tokenList, TokenList commentTokenList);

		/// <summary>
		/// The default returns an empty list; subclasses can override it to supply settings.
		/// </summary>
		public virtual List<IUserSettingsObject> GetOverriddenFormatterSettings(ISettingsProvider sharedSettingsProvider)
		{
			return new List<IUserSettingsObject>();
		}

		/// <summary>
		/// Checks only the range of a list already filled by an earlier query; this method does not
		/// call EnsureTokenList itself.
		/// </summary>
		public bool Exists(int tokenIndex)
		{
			return tokenIndex < currentTokenList.count && tokenIndex >= 0;
		}
	}
}
