/*
 * Adapts the generic token machinery to C#. It fills the token and comment lists by running the C#
 * scanner over the whole file content. It also exposes the fixed integer kinds that TokenManager's
 * queries compare scanner output against. The overridden kinds feed the base class's brace,
 * bracket, parenthesis, literal and semicolon checks. The extra keyword and punctuation kinds are
 * not used by the base class and serve callers that compare GetTokenAt results.
 */
using System.IO;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.TypingAssistance.TokenManagers
{
	public class CSTokenManager : TokenManager
	{
		public CSTokenManager(FilePath filePath, string editorFileContent) : base(filePath, editorFileContent)
		{
		}

		public int NamespaceToken
		{
			get { return 126; }
		}

		public int ClassToken
		{
			get { return 85; }
		}

		public int EnumToken
		{
			get { return 78; }
		}

		public int StructToken
		{
			get { return 100; }
		}

		public int IfToken
		{
			get { return 55; }
		}

		public int ElseToken
		{
			get { return 71; }
		}

		public int NewToken
		{
			get { return 63; }
		}

		public int DelegateToken
		{
			get { return 121; }
		}

		public int LambdaToken
		{
			get { return 53; }
		}

		public int ThisToken
		{
			get { return 75; }
		}

		public int ColonToken
		{
			get { return 26; }
		}

		public int SwitchToken
		{
			get { return 108; }
		}

		public int OperatorToken
		{
			get { return 118; }
		}

		public override int OpeningBraceToken
		{
			get { return 150; }
		}

		public override int ClosingBraceToken
		{
			get { return 151; }
		}

		public override int OpeningBracketToken
		{
			get { return 152; }
		}

		public override int ClosingBracketToken
		{
			get { return 153; }
		}

		public override int OpeningParanthesisToken
		{
			get { return 154; }
		}

		public override int ClosingParanthesisToken
		{
			get { return 155; }
		}

		public override void FillTokeList(TokenList tokenList, TokenList commentTokenList)
		{
			IdentifierSpace space = new IdentifierSpace();
			// A new identifier space and scanner are built on every fill, so nothing carries over
			// between managers. The scanner writes into the pooled lists that EnsureTokenList
			// hands in.
			CSScanner scanner = new CSScanner(space, null, null, null);
			using (StringReader stringReader = new StringReader(FileContent))
			{
				scanner.ReadTokens(null, stringReader, false, false, false, false, tokenList, commentTokenList);
			}
		}

		public override int StringLiteralToken
		{
			get { return 2; }
		}

		public override int CharacterLiteralToken
		{
			get { return 3; }
		}

		public override int IntLiteralToken
		{
			get { return 4; }
		}

		public override int? LongLiteralToken
		{
			// Null means there is no separate kind. IsNumberLiteral and IsDateTimeLiteral compare
			// an int against a null int?, which never matches, so these kinds simply drop out.
			get { return null; }
		}

		public override int FloatLiteralToken
		{
			get { return 6; }
		}

		public override int? DoubleLiteralToken
		{
			get { return null; }
		}

		public override int? DateTimeLiteralToken
		{
			get { return null; }
		}

		public override bool SupportsSingleQuotes
		{
			get { return true; }
		}

		public override bool SupportsFormatOnSemicolon
		{
			get { return true; }
		}

		public override int SemicolonToken
		{
			get { return 156; }
		}
	}
}
