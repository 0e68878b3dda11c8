/*
 * Adds string-style searching, comparison and hex appending to StringBuilder, reading characters
 * through its indexer instead of building a string, except in the substring searches.
 */
using System.Text;

namespace Telerik.JustCode.Utils
{
    public static class StringBuilderExtensions
    {
        private const string hex = "0123456789abcdef";

        public static int IndexOf(this StringBuilder sb, char ch) 
        {
            return IndexOf(sb, ch, 0);
        }

        public static int IndexOf(this StringBuilder sb, char ch, int startIndex)
        {
            int length = sb.Length;
            // Scans forward from startIndex; a startIndex at or past the end returns -1 without
            // reading, while a negative one makes the indexer throw.
            for (int i = startIndex; i < length; i++)
            {
                if (sb[i] == ch) 
                {
                    return i;
                }
            }
            return -1;
        }

        public static int IndexOf(this StringBuilder sb, string s) 
        {
            // Copies the whole builder with ToString, then uses string.IndexOf(string), which
            // compares using the current culture, unlike the ordinal char comparisons elsewhere
            // here.
            return sb.ToString().IndexOf(s);
        }
        
        public static int IndexOf(this StringBuilder sb, string s, int startIndex)
        {
            return sb.ToString().IndexOf(s,startIndex);
        }

        public static int LastIndexOf(this StringBuilder sb, char ch)
        {
            int length = sb.Length;
            for (int i = length - 1; i >= 0; i--)
            {
                if (sb[i] == ch)
                {
                    return i;
                }
            }
            return -1;
        }

        public static bool EndsWith(this StringBuilder sb, string suffix)
        {
            if (sb.Length < suffix.Length)
            {
                return false;
            }
            // Compares the suffix against the builder's last suffix.Length chars; an empty suffix
            // returns true.
            int offset = sb.Length - suffix.Length;

            for (int i = 0; i < suffix.Length; i++)
            {
                if (sb[offset + i] != suffix[i])
                {
                    return false;
                }
            }
            
            return true;
        }

        public static void Append(this StringBuilder sb, StringBuilder other, int start, int end) 
        {
            // Copies other[start] through other[end - 1]; an end not above start appends nothing.
            for (int i = start; i < end; i++) {
                sb.Append(other[i]);
            }
        }

        public static bool ContentEquals(this StringBuilder buf,string str) 
        {
            if (str.Length != buf.Length)
                return false;
            
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != buf[i])
                    return false;
            }
            
            return true;
        }
        
        public static void AppendHexByte(this StringBuilder buf, byte b)
        {
            // Writes two lowercase hex digits, high nibble first: b = 0xA7 appends 'a' then '7'.
            buf.Append(hex[b >> 4]);
            buf.Append(hex[b & 0x0F]);
        }

    }
}
