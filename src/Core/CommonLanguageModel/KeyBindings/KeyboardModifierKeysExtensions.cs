/*
 * Both methods go through the names table. Parsing ORs in one flag for each comma-separated part,
 * and writing joins with "+" the short name of each flag present in the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// Reads a comma-separated list of modifier names ("Ctrl,Shift") and writes a modifier set as it is
    /// shown in a shortcut ("Ctrl+Shift").
    /// </summary>
    public static class KeyboardModifierKeysExtensions
    {
        /// <summary>
        /// The array order sets the order of the names in the written text, Ctrl before Alt before
        /// Shift before Win, whatever the flag values are.
        /// </summary>
        private static readonly KeyValuePair<KeyboardModifierKeys, string>[] names =
        {
            new KeyValuePair<KeyboardModifierKeys, string>(KeyboardModifierKeys.Control, "Ctrl"),
            new KeyValuePair<KeyboardModifierKeys, string>(KeyboardModifierKeys.Alt, "Alt"),
            new KeyValuePair<KeyboardModifierKeys, string>(KeyboardModifierKeys.Shift, "Shift"),
            new KeyValuePair<KeyboardModifierKeys, string>(KeyboardModifierKeys.Windows, "Win"),
        };

        public static KeyboardModifierKeys ParseModifierKeys(string modifiers)
        {
            var result = KeyboardModifierKeys.None;
            foreach (var part in modifiers.Split(',').Select(p => p.Trim()))
            {
                // A part matches either the short name ("Ctrl") or the enum name ("Control"),
                // ignoring case. A repeated part only sets the same bit again, and an empty part,
                // as from "" or "Ctrl,", matches nothing and throws.
                var known = names.Where(n => string.Equals(n.Value, part, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(n.Key.ToString(), part, StringComparison.OrdinalIgnoreCase)).ToArray();
                if (known.Length == 0)
                {
                    throw new FormatException("Unknown modifier key: " + part);
                }

                result |= known[0].Key;
            }

            return result;
        }

        public static string ModifierKeysToString(KeyboardModifierKeys modifiers)
        {
            // Bits other than the four named flags are dropped, and None gives an empty string;
            // Shift|Control (6) gives "Ctrl+Shift".
            return string.Join("+", names.Where(n => (modifiers & n.Key) != 0).Select(n => n.Value).ToArray());
        }
    }
}
