/*
 * Turns an editor key binding string into a WPF KeyGesture. Convert uppercases the text and drops
 * any prefix up to the last "::". ReplaceCharWithCorespondingOemKey then swaps punctuation that
 * follows a "+" for the text that GetKey returns. KeyGestureConverter parses the result, and any
 * parse failure yields null instead of an exception.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.CodeNavigation
{
    /// <summary>
    /// A Key gesture is generated from a Visual Studio key binding.
    /// </summary>
    class VsBindingToKeyGestureHelper
    {
        // Not benefitial to look corresponding chars in KeyConverter
        private static readonly char[] charsNotInKeyEnum = new[] { '\\', '[', ']', ',', '.', '/', '`' };
        //problems come from the char and Key - e.g {'\\', Key.OemBackslash}

        private static string ReplaceCharWithCorespondingOemKey(string binding)
        {
            var result = binding;
            var joinSign = "+";
            foreach (var nonKeyChar in charsNotInKeyEnum)
            {
                // Only a character that follows '+' is swapped, so a punctuation key with no
                // modifier before it reaches KeyGestureConverter as written.
                if (result.Contains(joinSign+nonKeyChar))
                {
                    var corespondingOemKey = nonKeyChar.GetKey();
                    result = result.Replace(joinSign+nonKeyChar, joinSign+corespondingOemKey);
                }
            }

            return result;
        }

        public static KeyGesture Convert(string binding)
        {
            var commandStart = "::";
            var convertedBindings = binding.ToUpperInvariant();
            // Example: "Global::Ctrl+Shift+F" becomes "GLOBAL::CTRL+SHIFT+F", the last "::" is
            // found at 6, and only "CTRL+SHIFT+F" is kept.
            int commandEndIndex = convertedBindings.LastIndexOf(commandStart);
            if (commandEndIndex>=0)
            {
                convertedBindings = convertedBindings.Substring(commandEndIndex + commandStart.Length);
            }

            convertedBindings = ReplaceCharWithCorespondingOemKey(convertedBindings);
            try
            {
                var keyGesture = new KeyGestureConverter().ConvertFromInvariantString(convertedBindings) as KeyGesture;
                return keyGesture;
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}
