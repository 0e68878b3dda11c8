/*
 * Converts between KeyboardKey values and their shortcut text. ParseKey and KeyToString both look
 * in the same symbols table first, so each key in it goes to its character and back; any other key
 * goes through its enum name, which also reads back to the same key. Text that names no key makes
 * ParseKey throw a FormatException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// Reads and writes a key as it is shown in a shortcut: letters and names as they are ("A", "F5",
    /// "Home"), digits and punctuation as the character they type ("1", ".", "+").
    /// </summary>
    public static class KeyboardKeyExtensions
    {
        private static readonly Dictionary<KeyboardKey, string> symbols = new Dictionary<KeyboardKey, string>
        {
            { KeyboardKey.D0, "0" }, { KeyboardKey.D1, "1" }, { KeyboardKey.D2, "2" }, { KeyboardKey.D3, "3" }, { KeyboardKey.D4, "4" },
            { KeyboardKey.D5, "5" }, { KeyboardKey.D6, "6" }, { KeyboardKey.D7, "7" }, { KeyboardKey.D8, "8" }, { KeyboardKey.D9, "9" },
            { KeyboardKey.Period, "." }, { KeyboardKey.Comma, "," }, { KeyboardKey.Plus, "+" }, { KeyboardKey.Minus, "-" },
        };

        public static KeyboardKey ParseKey(string key)
        {
            var text = key.Trim();
            // With no match, FirstOrDefault gives a default pair whose Value is null, and the next
            // line uses that to tell a miss from a hit; "+" gives Plus.
            var symbol = symbols.FirstOrDefault(pair => pair.Value == text);
            if (symbol.Value != null)
            {
                return symbol.Key;
            }

            KeyboardKey result;
            // Enum.TryParse also accepts numbers, so text that starts with a digit is refused here
            // ("12" would otherwise give the twelfth value, L). Names match whatever their case
            // ("home" gives Home), and IsDefined refuses values outside the enum.
            if (text.Length == 0 || char.IsDigit(text[0]) || !Enum.TryParse(text, true, out result) || !Enum.IsDefined(typeof(KeyboardKey), result))
            {
                throw new FormatException("Unknown key: " + key);
            }

            return result;
        }

        public static string KeyToString(KeyboardKey key)
        {
            string symbol;
            // Keys missing from the table are written by their enum name, so PageUp gives "PageUp"
            // while D5 gives "5".
            return symbols.TryGetValue(key, out symbol) ? symbol : key.ToString();
        }
    }
}
