/*
 * Tokenizes Visual Basic source for the shared TokenManager logic. Unlike the JavaScript and Less
 * managers, it initialises VBScanner and pulls tokens one at a time, appending each to the list
 * itself. It declares codes for parentheses and braces but -1 for square brackets. It also turns
 * off single-quote and semicolon-formatting support.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.VisualBasic;

using System.IO;

namespace Telerik.JustCode.TypingAssistance.TokenManagers
{
    public class VBTokenManager : TokenManager
    {
        public VBTokenManager(FilePath filePath, string editorFileContent)
            : base(filePath, editorFileContent)
        {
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
            get { return -1; }
        }

        public override int ClosingBracketToken
        {
            get { return -1; }
        }

        public override int OpeningParanthesisToken
        {
            get { return 154; }
        }

        public override int ClosingParanthesisToken
        {
            get { return 155; }
        }

        /// <summary>
        /// Init gets null for the token list because this loop appends every token itself. Comment
        /// tokens still go to commentsList.
        /// </summary>
        public override void FillTokeList(TokenList tokenList, TokenList commentsList)
        {
            var identifierSpace = new IdentifierSpace();

            var flexScanner = new VBScanner(identifierSpace, null, null, null);

            using (var reader = new StringReader(this.FileContent))
            {
                flexScanner.Init(
                    null,
                    reader,
                    false, // parseRegEx,
                    false, // parseComments,
                    false,
                    false,
                    null,
                    commentsList);

                // These locals receive each token's code and position through ref parameters, and
                // every ReadToken call overwrites them.
                var scannerToken = -1;
                var tokpos_line = 0;
                var tokpos_char = 0;
                var tokpos_wide_line = 0;
                var tokpos_wide_char = 0;
                var endToken = 0;

                // The initial -1 makes the loop run at least once. Because AppendToken comes after
                // ReadToken and the test is at the top, the final code-0 token is also appended
                // before the loop stops.
                while (scannerToken != 0)
                {
                    flexScanner.ReadToken(
                        VBScanner.ScannerMode.Normal,
                        ref scannerToken,
                        ref tokpos_line,
                        ref tokpos_char,
                        ref tokpos_wide_line,
                        ref tokpos_wide_char,
                        ref endToken);

                    tokenList.AppendToken(
                        scannerToken,
                        tokpos_line,
                        tokpos_char,
                        tokpos_wide_line,
                        tokpos_wide_char,
                        endToken);
                }
            }
        }

        public override int StringLiteralToken { get { return 2; } }

        public override int CharacterLiteralToken { get { return 3; } }

        public override int IntLiteralToken { get { return 4; } }

        public override int? LongLiteralToken { get { return null; } }

        public override int FloatLiteralToken { get { return 6; } }

        public override int? DoubleLiteralToken { get { return null; } }

        public override int? DateTimeLiteralToken { get { return 7; } }

        /// <summary>
        /// In Visual Basic an apostrophe starts a comment, not a string, so single quotes are not
        /// paired.
        /// </summary>
        public override bool SupportsSingleQuotes
        {
            get { return false; }
        }

        public override int SemicolonToken
        {
            get { return 156; }
        }

        /// <summary>
        /// A semicolon code is declared, but formatting on semicolon is reported as unsupported.
        /// </summary>
        public override bool SupportsFormatOnSemicolon
        {
            get { return false; }
        }
    }
}
