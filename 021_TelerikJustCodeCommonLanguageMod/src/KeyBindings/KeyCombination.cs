/*
 * Parses text such as "Ctrl+Shift+A" into a serializable pair of modifier flags and a key, and
 * turns such pairs back into text. CreateFromString splits the text on '+'. It joins every part
 * but the last with commas for the modifier parser and hands the last part to a key parser, which
 * callers may replace. The Try variants wrap it and return null on any failure. Equality and
 * hashing use only the two stored values, so parsed combinations can be matched against each other
 * or used as dictionary keys.
 */
using System;
using System.Linq;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    [System.Runtime.Serialization.DataContract]
    public sealed class KeyCombination
    {
        [System.Runtime.Serialization.DataMember]
        public KeyboardModifierKeys ModifierKeys { get; private set; }

        [System.Runtime.Serialization.DataMember]
        public KeyboardKey Key { get; private set; }

        public static KeyCombination CreateFromString(string keyCombination, Func<string, KeyboardKey> parseKey)
        {
            Argument.MustNotBeNullOrEmpty(keyCombination, "keyCombination");
            Argument.MustNotBeNull(parseKey, "parseKey");

            var trimedKeyString = keyCombination.Trim();
            // A trailing '+' means the plus key itself. "Ctrl++" is cut to "Ctrl+" and split into
            // ["Ctrl", ""], and the empty last part becomes "+" again at the key step. A lone "+"
            // splits into [""], which leaves no modifiers and the key "+".
            var hasPlusAsASeparateKey = trimedKeyString.EndsWith("+");

            var fixedKeyString = hasPlusAsASeparateKey ? trimedKeyString.Substring(0, trimedKeyString.Length - 1) : trimedKeyString;          //fixing - makes I+ ModifierKeys.Control + "+"
            var splittedString = fixedKeyString.Split('+');

            KeyboardModifierKeys modifiers;
            // Every part before the last is a modifier. With a single part the list is empty and
            // the result falls back to None.
            var modifiersList = splittedString.Take(splittedString.Length - 1);
            if (modifiersList.Any())
            {
                modifiers = KeyboardModifierKeysExtensions.ParseModifierKeys(String.Join(",", modifiersList.ToArray()));
            }
            else
            {
                modifiers = KeyboardModifierKeys.None;
            }

            string keyString = hasPlusAsASeparateKey ? splittedString.Last() + "+" : splittedString.Last();
            var parsedKey = parseKey(keyString);

            return new KeyCombination(modifiers, parsedKey);
        }

        public static KeyCombination CreateFromString(string keyCombination)
        {
            return CreateFromString(keyCombination, KeyboardKeyExtensions.ParseKey);
        }

        /// <summary>
        /// Catches every exception, including the null or empty argument check, and reports it as
        /// null.
        /// </summary>
        public static KeyCombination TryCreateFromString(string keyCombination)
        {
            try
            {
                return CreateFromString(keyCombination);
            }
            catch
            {
                return null;
            }
        }

        public static KeyCombination TryCreateFromString(string keyCombination, Func<string, KeyboardKey> parseKey)
        {
            try
            {
                return CreateFromString(keyCombination, parseKey);
            }
            catch
            {
                return null;
            }
        }

        public KeyCombination(KeyboardModifierKeys modifierKeys, KeyboardKey key)
        {
            this.ModifierKeys = modifierKeys;
            this.Key = key;
        }

        public KeyCombination(KeyboardKey key)
            : this(KeyboardModifierKeys.None, key)
        {

        }

        public override string ToString()
        {
            return ToString(KeyboardKeyExtensions.KeyToString);
        }

        public string ToString(Func<KeyboardKey, string> keyToString)
        {
            Argument.MustNotBeNull(keyToString, "keyToString");

            // With no modifiers the text is only the key, with no leading '+'.
            string modifiers = KeyboardModifierKeysExtensions.ModifierKeysToString(this.ModifierKeys);
            string res = String.Empty;
            if (!String.IsNullOrEmpty(modifiers))
            {
                res = modifiers + "+";
            }

            res += keyToString(this.Key);
            return res;
        }

        public override bool Equals(object obj)
        {
            KeyCombination k = obj as KeyCombination;

            if (k == null)
            {
                return false;
            }

            if (ReferenceEquals(this, k))
            {
                return true;
            }

            return this.Key == k.Key && this.ModifierKeys == k.ModifierKeys;
        }

        /// <summary>
        /// Combines the same two values that Equals compares, so equal combinations hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + ModifierKeys.GetHashCode();
            hash = hash * 23 + Key.GetHashCode();
            return hash;
        }
    }
}
