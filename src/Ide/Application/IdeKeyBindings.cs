using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using Telerik.JustCode.CommonSettings;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// The key binding profile the user chose for the IDE version, and the commands' key bindings as
    /// the IDE's commands take them: "Text Editor::Ctrl+R, Ctrl+M", "Global::Shift+Alt+L".
    /// </summary>
    public static class IdeKeyBindings
    {
        /// <summary>
        /// The IDE's names of the keys whose name differs from the one a shortcut shows.
        /// </summary>
        private static readonly Dictionary<KeyboardKey, string> ideKeyNames = new Dictionary<KeyboardKey, string>
        {
            { KeyboardKey.Left, "Left Arrow" }, { KeyboardKey.Up, "Up Arrow" }, { KeyboardKey.Right, "Right Arrow" }, { KeyboardKey.Down, "Down Arrow" },
            { KeyboardKey.PageUp, "PgUp" }, { KeyboardKey.PageDown, "PgDn" }, { KeyboardKey.Insert, "Ins" }, { KeyboardKey.Delete, "Del" },
            { KeyboardKey.Back, "Bkspce" }, { KeyboardKey.Escape, "Esc" },
        };

        /// <summary>
        /// The modifiers in the IDE's order; the IDE has no Windows key modifier.
        /// </summary>
        private static readonly KeyValuePair<KeyboardModifierKeys, string>[] ideModifierNames =
        {
            new KeyValuePair<KeyboardModifierKeys, string>(KeyboardModifierKeys.Control, "Ctrl"),
            new KeyValuePair<KeyboardModifierKeys, string>(KeyboardModifierKeys.Shift, "Shift"),
            new KeyValuePair<KeyboardModifierKeys, string>(KeyboardModifierKeys.Alt, "Alt"),
        };

        /// <summary>
        /// False when the user applied no profile to the IDE version. Else the profile the user chose,
        /// or the default one while the stored name names no profile (none chosen yet).
        /// </summary>
        public static bool TryGetChosenProfile(KeyBindingProfilesSettings settings, int vsMajorVersion, out KeyBindingProfile profile)
        {
            if (!Enum.TryParse(settings.GetProfileName(vsMajorVersion), true, out profile))
            {
                profile = KeyBindingProfile.Default;
            }

            return !settings.GetUserHasAppliedNoneKeyboardProfile(vsMajorVersion);
        }

        public static object[] ToIdeBindings(IEnumerable<KeyBinding> bindings)
        {
            return bindings.Select(binding => (object)(ScopeName(binding.Scope) + "::" + ToIdeText(binding.First) + (binding.Second != null ? ", " + ToIdeText(binding.Second) : string.Empty))).ToArray();
        }

        private static string ScopeName(KeyBindingScope scope)
        {
            return scope == KeyBindingScope.TextEditor ? "Text Editor" : "Global";
        }

        private static string ToIdeText(KeyCombination keys)
        {
            string name;
            string modifiers = string.Concat(ideModifierNames.Where(modifier => (keys.ModifierKeys & modifier.Key) != 0).Select(modifier => modifier.Value + "+"));
            return modifiers + (ideKeyNames.TryGetValue(keys.Key, out name) ? name : KeyboardKeyExtensions.KeyToString(keys.Key));
        }
    }
}
