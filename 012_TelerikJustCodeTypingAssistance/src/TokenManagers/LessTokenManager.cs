/*
 * Provides the TokenManager for Less stylesheets. It reports the token codes the shared logic
 * needs for punctuation, literals and semicolons, plus a few Less keyword codes and a whitespace
 * check. Tokens come from LessFlexScanner, which needs an ILanguage. LessLanguageMock supplies one
 * by forwarding every member to a LessLanguage, except the syntax, which it creates itself.
 */
using System.IO;

using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core.LanguageSyntax;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.LanguageFrontend.Less;

namespace Telerik.JustCode.TypingAssistance.TokenManagers
{
    public class LessTokenManager : TokenManager
    {
        public LessTokenManager(FilePath filePath, string editorFileContent)
            : base(filePath, editorFileContent)
        {
        }

        /// <summary>
        /// Together with SemicolonToken, this lets the shared logic react to semicolons in Less
        /// files.
        /// </summary>
        public override bool SupportsFormatOnSemicolon
        {
            get
            {
                return true;
            }
        }

        public override int SemicolonToken
        {
            get
            {
                return 77;
            }
        }

        public override bool SupportsSingleQuotes
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The string and character literal codes are both 13. A token with that code therefore
        /// matches either literal kind.
        /// </summary>
        public override int StringLiteralToken
        {
            get
            {
                return 13;
            }
        }

        public override int CharacterLiteralToken
        {
            get
            {
                return 13;
            }
        }

        /// <summary>
        /// All four numeric literal kinds share code 33, so one Less number token matches each
        /// numeric check.
        /// </summary>
        public override int IntLiteralToken
        {
            get
            {
                return 33;
            }
        }

        public override int? LongLiteralToken
        {
            get
            {
                return 33;
            }
        }

        public override int FloatLiteralToken
        {
            get
            {
                return 33;
            }
        }

        public override int? DoubleLiteralToken
        {
            get
            {
                return 33;
            }
        }

        /// <summary>
        /// This returns -1 rather than null, unlike the JavaScript manager.
        /// </summary>
        public override int? DateTimeLiteralToken
        {
            get
            {
                return -1;
            }
        }

        #region Braces, Brakets and Paranthises

        /// <summary>
        /// The base class uses these four pairs of codes when it matches braces, brackets and
        /// parentheses in Less source.
        /// </summary>
        public override int OpeningBraceToken
        {
            get
            {
                return 76;
            }
        }

        public override int ClosingBraceToken
        {
            get
            {
                return 64;
            }
        }

        public override int OpeningBracketToken
        {
            get
            {
                return 65;
            }
        }

        public override int ClosingBracketToken
        {
            get
            {
                return 70;
            }
        }

        public override int OpeningParanthesisToken
        {
            get
            {
                return 78;
            }
        }

        public override int ClosingParanthesisToken
        {
            get
            {
                return 79;
            }
        }

        #endregion

        #region Keywords

        /// <summary>
        /// These keyword codes are not part of the base contract. They are public so that callers
        /// can compare tokens against them.
        /// </summary>
        public int UriToken
        {
            get
            {
                return 11;
            }
        }

        public int MixinToken
        {
            get
            {
                return 205;
            }
        }

        public int SelectorsToken
        {
            get
            {
                return 110;
            }
        }

        #endregion
        #region Other

        public int WhitespaceToken
        {
            get
            {
                return 5;
            }
        }

        #endregion
        /// <summary>
        /// The index is validated first, then the raw code at that position is compared with
        /// WhitespaceToken.
        /// </summary>
        public bool IsWhitespaceToken(int tokenIndex)
        {
            this.EnsureTokenIndex(tokenIndex);

            return this.currentTokenList.tokens[tokenIndex] == this.WhitespaceToken;
        }

        /// <summary>
        /// The scanner is built with the mock language, a LessLexer and the shared
        /// TokenManager.TokenListPool, and it reads FileContent from the start with regex and
        /// comment parsing off. Comment tokens go to commentTokenList.
        /// </summary>
        public override void FillTokeList(TokenList tokenList, TokenList commentTokenList)
        {
            var identifierSpace = new IdentifierSpace();

            var flexScanner = new LessFlexScanner(identifierSpace, null, new LessLanguageMock(), new LessLexer(null), TokenManager.TokenListPool);

            using (var reader = new StringReader(this.FileContent))
            {
                flexScanner.ReadTokens(
                    null,
                    reader,
                    false, // parseRegEx,
                    false, // parseComments,
                    tokenList,
                    commentTokenList);
            }
        }
    }

    /// <summary>
    /// Implements ILanguage for the scanner by forwarding each call to one LessLanguage built with
    /// null arguments. GetSyntax is the exception and returns a LessSyntax owned by the mock. Both
    /// objects are created once, in the constructor, and shared across all calls.
    /// </summary>
    internal class LessLanguageMock : ILanguage
    {
        private readonly LessSyntax syntax;
        private readonly LessLanguage lessLanguage;

        public LessLanguageMock()
        {
            this.lessLanguage = new LessLanguage(null, null);
            this.syntax = new LessSyntax();
        }

        public string GetNameString()
        {
            return this.lessLanguage.GetNameString();
        }

        public LanguageFamily GetFamily()
        {
            return this.lessLanguage.GetFamily();
        }

        public bool IsCaseSensitive()
        {
            return this.lessLanguage.IsCaseSensitive();
        }

        public ICodeMarkerGroupDefinition GetCodeMarkerGroupDefinition()
        {
            return this.lessLanguage.GetCodeMarkerGroupDefinition();
        }

        public ICodeAnalysisUtility GetCodeAnalysisUtility()
        {
            return this.lessLanguage.GetCodeAnalysisUtility();
        }

        public ICodeAnalyzer GetCodeAnalyzer()
        {
            return this.lessLanguage.GetCodeAnalyzer();
        }

        public ICodeRenderer GetRenderer()
        {
            return this.lessLanguage.GetRenderer();
        }

        public ISignatureAnalyzer GetSignatureAnalyzer()
        {
            return this.lessLanguage.GetSignatureAnalyzer();
        }

        public ITypeSystem GetTypeSystem()
        {
            return this.lessLanguage.GetTypeSystem();
        }

        public IConfigAnalyzer GetConfigAnalyzer()
        {
            return this.lessLanguage.GetConfigAnalyzer();
        }

        public System.Collections.Generic.IEnumerable<IMatchesAnalyzer> GetMatchesAnalyzers()
        {
            return this.lessLanguage.GetMatchesAnalyzers();
        }

        public void Shrink()
        {
            this.lessLanguage.Shrink();
        }

        /// <summary>
        /// This returns the mock's own LessSyntax instance instead of delegating to lessLanguage.
        /// </summary>
        public ISyntax GetSyntax()
        {
            return this.syntax;
        }
    }
}
