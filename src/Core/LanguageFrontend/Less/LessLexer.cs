namespace Telerik.JustCode.LanguageFrontend.Less
{
    /// <summary>
    /// Cuts LESS text into tokens as it stands while it is typed (an unclosed string or url ends with its line,
    /// an unclosed comment with the text), numbered as the LESS scanner's table has them: 1 name, 5 whitespace,
    /// 11 url(...), 13 string, 33 number (with its unit or %), 64 "}", 65 "[", 70 "]", 76 "{", 77 ";", 78 "(",
    /// 79 ")" (a name may start with "@" or "."), and 1000 plus the character for any other. Comments are number
    /// 1000 + '/'.
    /// </summary>
    public class LessLexer
    {
        public const int Comment = OtherToken + '/';
        private const int OtherToken = 1000;
        private const string Punctuators = "}[]{;()";
        private static readonly int[] punctuatorTokens = { 64, 65, 70, 76, 77, 78, 79 };

        private string text;
        private int position;

        /// <summary>
        /// The source of the text; not read, the text comes through Reset.
        /// </summary>
        public LessLexer(object source)
        {
        }

        public void Reset(string content)
        {
            this.text = content;
            this.position = 0;
        }

        /// <summary>
        /// Reads the next token: its number and its offsets (the end exclusive); false at the end of the text.
        /// </summary>
        public bool Next(out int token, out int start, out int end)
        {
            start = this.position;
            token = 0;
            end = start;
            if (start >= this.text.Length)
            {
                return false;
            }

            char c = this.text[start];
            int i = start + 1;
            if (char.IsWhiteSpace(c))
            {
                i = this.Skip(i, char.IsWhiteSpace);
                token = 5;
            }
            else if (c == '/' && i < this.text.Length && (this.text[i] == '*' || this.text[i] == '/'))
            {
                int close = this.text[i] == '*' ? this.text.IndexOf("*/", i + 1, System.StringComparison.Ordinal) : -1;
                i = this.text[i] == '*' ? (close < 0 ? this.text.Length : close + 2) : this.Skip(i, ch => ch != '\n' && ch != '\r');
                token = Comment;
            }
            else if (c == '"' || c == '\'')
            {
                i = this.EndOfString(i, c);
                token = 13;
            }
            else if (char.IsDigit(c) || (c == '.' && i < this.text.Length && char.IsDigit(this.text[i])))
            {
                i = this.Skip(i, ch => char.IsLetterOrDigit(ch) || ch == '.' || ch == '%');
                token = 33;
            }
            else if (IsNameStart(c) || ((c == '@' || c == '.') && i < this.text.Length && IsNameStart(this.text[i])))
            {
                i = this.Skip(i, ch => IsNameStart(ch) || char.IsDigit(ch));
                token = 1;
                if (i < this.text.Length && this.text[i] == '(' && string.Compare(this.text, start, "url", 0, 3, System.StringComparison.OrdinalIgnoreCase) == 0 && i - start == 3)
                {
                    i = this.Skip(i + 1, ch => ch != ')' && ch != '\n' && ch != '\r');
                    i = i < this.text.Length && this.text[i] == ')' ? i + 1 : i;
                    token = 11;
                }
            }
            else
            {
                int index = Punctuators.IndexOf(c);
                token = index >= 0 ? punctuatorTokens[index] : OtherToken + c;
            }

            this.position = end = i;
            return true;
        }

        private static bool IsNameStart(char c)
        {
            return char.IsLetter(c) || c == '_' || c == '-';
        }

        private int EndOfString(int i, char quote)
        {
            while (i < this.text.Length && this.text[i] != quote && this.text[i] != '\n' && this.text[i] != '\r')
            {
                i += this.text[i] == '\\' && i + 1 < this.text.Length ? 2 : 1;
            }

            return i < this.text.Length && this.text[i] == quote ? i + 1 : i;
        }

        private int Skip(int i, System.Func<char, bool> part)
        {
            while (i < this.text.Length && part(this.text[i]))
            {
                i++;
            }

            return i;
        }
    }
}
